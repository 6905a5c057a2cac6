/*
 * Command that binds a button to a TabViewModel. CanExecute returns the view model's
 * canTabInitialDownloadCommand flag, and Execute runs TabInitialDownloadCommandMethod, so all
 * state lives in the view model.
 */
using System;
using System.Windows.Input;
using RenbeTix.ViewModels;

namespace RenbeTix.Commands
{
    public class TabInitialDownloadCommand : ICommand
    {
        private readonly TabViewModel _ViewModel;

        public TabInitialDownloadCommand(TabViewModel viewModel)
        {
            _ViewModel = viewModel;
        }

        /// <summary>
        /// The event is forwarded to CommandManager.RequerySuggested, so WPF asks CanExecute again
        /// whenever it requeries, without the view model raising anything itself.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return _ViewModel.canTabInitialDownloadCommand;
        }

        public void Execute(object parameter)
        {
            _ViewModel.TabInitialDownloadCommandMethod();
        }
    }
}
