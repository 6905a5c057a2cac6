/*
 * Adapts the main window view model to WPF's ICommand, reading availability from canInstallCommand
 * and forwarding execution to InstallCommandMethod.
 */
using System;
using System.Windows.Input;
using ZenlaZa.ViewModels;

namespace ZenlaZa.Commands
{
    /// <summary>
    /// Runs the Setup/Update of the main window
    /// </summary>
    public class InstallCommand : ICommand
    {
        private MainWindowViewModel _ViewModel;

        public InstallCommand(MainWindowViewModel viewModel)
        {
            _ViewModel = viewModel;
        }

        /// <summary>
        /// Tying into CommandManager.RequerySuggested makes WPF re-check CanExecute after input or
        /// focus changes, so the view model needs no event of its own.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return _ViewModel.canInstallCommand;
        }

        public void Execute(object parameter)
        {
            _ViewModel.InstallCommandMethod();
        }
    }
}
