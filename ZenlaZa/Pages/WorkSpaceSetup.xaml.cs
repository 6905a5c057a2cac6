/*
 * Builds the workspace setup page and hands its markup-created view model the shared main-window
 * view model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ZenlaZa.Globals;
using Microsoft.VisualBasic.ApplicationServices;


using System.Windows.Controls.Primitives;
using ZenlaZa.Commands;
using ZenlaZa.ViewModels;

namespace ZenlaZa.Pages
{
    /// <summary>
    /// Interaction logic for WorkSpaceSetup.xaml
    /// </summary>
    public partial class WorkSpaceSetup : Page
    {
        WorkSpaceSetupViewModel _WorkSpaceSetupViewModel;

        public WorkSpaceSetup(MainWindowViewModel mwVM)
        {
            InitializeComponent();
            // The markup sets this DataContext during InitializeComponent; a different type makes
            // the cast throw.
            _WorkSpaceSetupViewModel = (WorkSpaceSetupViewModel)this.DataContext;
            _WorkSpaceSetupViewModel.mwVM = mwVM;
        }

        private void Page_Initialized(object sender, EventArgs e)
        {
        }
    }
}
