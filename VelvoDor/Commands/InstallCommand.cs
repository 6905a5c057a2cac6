using System;
using System.Windows.Input;
using VelvoDor.ViewModels;

namespace VelvoDor.Commands
{
    public class InstallCommand : ICommand
    {
        private readonly MainWindowViewModel viewModel;

        public InstallCommand(MainWindowViewModel viewModel)
        {
            this.viewModel = viewModel;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return viewModel.canInstallCommand;
        }

        public void Execute(object parameter)
        {
            viewModel.InstallCommandMethod();
        }
    }
}
