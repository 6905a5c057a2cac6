using System;
using System.Windows.Input;
using VelvoDor.ViewModels;

namespace VelvoDor.Commands
{
    public class UpdateCommand : ICommand
    {
        private readonly MainWindowViewModel viewModel;

        public UpdateCommand(MainWindowViewModel viewModel)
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
            return viewModel.canUpdateCommand;
        }

        public void Execute(object parameter)
        {
            viewModel.UpdateCommandMethod();
        }
    }
}
