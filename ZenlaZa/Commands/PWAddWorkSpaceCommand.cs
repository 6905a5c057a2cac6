/*
 * Lets a datasource row's button add a new workspace directory: Execute calls
 * PWWorkSpace.AddWorkSpace, and since canAddWorkSpace is always true the button stays enabled.
 * Re-query notifications come from CommandManager.RequerySuggested rather than from the model.
 */
using System;
using System.Windows.Input;
using ZenlaZa.Models;

namespace ZenlaZa.Commands
{
    /// <summary>
    /// Adds a workspace directory to a ProjectWise datasource
    /// </summary>
    public class PWAddWorkSpaceCommand : ICommand
    {
        private PWWorkSpace _ViewModel;

        public PWAddWorkSpaceCommand(PWWorkSpace viewModel)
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
            return _ViewModel.canAddWorkSpace;
        }

        public void Execute(object parameter)
        {
            _ViewModel.AddWorkSpace();
        }
    }
}
