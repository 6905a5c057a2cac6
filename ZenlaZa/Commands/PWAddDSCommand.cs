/*
 * Binds a WPF button to PWTabViewModel: Execute calls AddDS and CanExecute reads canAddDS.
 * CanExecuteChanged forwards to CommandManager.RequerySuggested, so WPF re-polls CanExecute on its
 * own input and focus changes and the view model never has to raise the event.
 */
using System;
using System.Windows.Input;
using ZenlaZa.ViewModels;

namespace ZenlaZa.Commands
{
    /// <summary>
    /// Logs in to a ProjectWise datasource and adds it to the ProjectWise tab
    /// </summary>
    public class PWAddDSCommand : ICommand
    {
        private PWTabViewModel _ViewModel;

        public PWAddDSCommand(PWTabViewModel viewModel)
        {
            _ViewModel = viewModel;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return _ViewModel.canAddDS;
        }

        public void Execute(object parameter)
        {
            _ViewModel.AddDS();
        }
    }
}
