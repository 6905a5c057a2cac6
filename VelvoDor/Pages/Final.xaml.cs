/*
 * Last page of every mode. It wires the shared MainWindowViewModel into its FinalViewModel and has
 * a button handler that launches RenbeTix.exe from the install folder. A failed launch adds an
 * error entry to GlobalVars.Log, which the page already lists through Results.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using VelvoDor.Globals;
using VelvoDor.Models;
using VelvoDor.ViewModels;

namespace VelvoDor.Pages
{
    /// <summary>
    /// Interaction logic for Final.xaml
    /// </summary>
    public partial class Final : Page
    {
        FinalViewModel _FinalViewModel;

        public Final(MainWindowViewModel mwVM)
        {
            InitializeComponent();
            _FinalViewModel = (FinalViewModel)this.DataContext;
            _FinalViewModel.mwVM = mwVM;
        }

        /// <summary>
        /// Start RenbeTix from the install folder
        /// </summary>
        private void btnSync_Click(object sender, RoutedEventArgs e)
        {
            // A fresh InstallDirViewModel re-reads installDir from the product registry key or
            // falls back to the default folder. The exe name is appended directly, so that path
            // must end in a backslash.
            string installDir = new InstallDirViewModel().strInstallDir;
            try
            {
                Process proc = new Process();
                proc.StartInfo.FileName = installDir + "RenbeTix.exe";
                proc.StartInfo.WorkingDirectory = installDir;
                proc.StartInfo.UseShellExecute = true;
                proc.Start();
            }
            catch (Exception ex)
            {
                GlobalVars.Log.Add(new Logger { Type = LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to start, " + installDir + "RenbeTix.exe\n    " + ex.Message.ToString() });
            }
        }
    }
}
