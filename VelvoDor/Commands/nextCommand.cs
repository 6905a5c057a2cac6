using System;
using System.Windows.Input;
using VelvoDor.ViewModels;

namespace VelvoDor.Commands
{
    public class nextCommand : ICommand
    {
        private readonly MainWindowViewModel viewModel;

        public nextCommand(MainWindowViewModel viewModel)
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
            return viewModel.cannextCommand;
        }

        public void Execute(object parameter)
        {
            viewModel.nextCommandMethod();
        }
    }
}
