/*
 * Connects a workspace row's browse button to PWWorkSpaceDir.SetWorkSpace, which opens the
 * ProjectWise folder picker. canSetWorkSpace is always true, and CanExecuteChanged is routed
 * through CommandManager.RequerySuggested, so WPF decides when to re-check.
 */
using System;
using System.Windows.Input;
using ZenlaZa.Models;

namespace ZenlaZa.Commands
{
    /// <summary>
    /// Picks the ProjectWise folder of a workspace directory
    /// </summary>
    public class PWSetWorkSpaceDirCommand : ICommand
    {
        private PWWorkSpaceDir _ViewModel;

        public PWSetWorkSpaceDirCommand(PWWorkSpaceDir viewModel)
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
            return _ViewModel.canSetWorkSpace;
        }

        public void Execute(object parameter)
        {
            _ViewModel.SetWorkSpace();
        }
    }
}
