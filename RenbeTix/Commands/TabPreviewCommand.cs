/*
 * ICommand for a tab's preview action. Enabled state comes from TabViewModel.canTabPreviewCommand,
 * and execution calls TabPreviewCommandMethod, so the command holds only the view model reference.
 */
using System;
using System.Windows.Input;
using RenbeTix.ViewModels;

namespace RenbeTix.Commands
{
    public class TabPreviewCommand : ICommand
    {
        private readonly TabViewModel _ViewModel;

        public TabPreviewCommand(TabViewModel viewModel)
        {
            _ViewModel = viewModel;
        }

        /// <summary>
        /// Handlers attach to CommandManager.RequerySuggested, so WPF re-evaluates the flag on its
        /// own requery triggers, such as input and focus changes.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return _ViewModel.canTabPreviewCommand;
        }

        public void Execute(object parameter)
        {
            _ViewModel.TabPreviewCommandMethod();
        }
    }
}
