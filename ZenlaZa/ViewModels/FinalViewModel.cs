/*
 * Backs the last page of the wizard. It shows the progress log, shows a sync button whose
 * visibility the install step decides, and offers a command that launches the sync executable from
 * the program's own folder. A launch failure is not thrown to the caller. It is added to the same
 * log as a red error entry, so it appears among the install messages.
 */
using ZenlaZa.Commands;
using ZenlaZa.Globals;
using ZenlaZa.Models;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace ZenlaZa.ViewModels
{
    /// <summary>
    /// The Final page, shows the log of the Setup/Update and starts the sync tool
    /// </summary>
    public class FinalViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called by every setter below. It raises PropertyChanged only when a handler is attached,
        /// so setting a property before the view binds does nothing visible.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        // --- fields

        private MainWindowViewModel _mwVM;
        /// <summary>
        /// Starts from GlobalVars.Log. InstallCommandMethod assigns it again through the Results
        /// property just before it navigates here, which raises the change notification for the
        /// binding.
        /// </summary>
        private ObservableCollection<Logger> _Results = GlobalVars.Log;
        /// <summary>
        /// Hidden until InstallCommandMethod finds that neither setup step reported a failed
        /// template download.
        /// </summary>
        private Visibility _visSyncButton = Visibility.Collapsed;

        // -- constructors
        public FinalViewModel()
        {
            SyncCommand = new ActionCommand(p => StartSync());
        }

        // --- properties
        public MainWindowViewModel mwVM
        {
            get { return _mwVM; }
            set
            {
                _mwVM = value;
                this.OnPropertyChanged("mwVM");
            }
        }

        public ObservableCollection<Logger> Results
        {
            get { return _Results; }
            set
            {
                _Results = value;
                this.OnPropertyChanged("Results");
            }
        }

        public Visibility visSyncButton
        {
            get { return _visSyncButton; }
            set
            {
                _visSyncButton = value;
                this.OnPropertyChanged("visSyncButton");
            }
        }

        public ICommand SyncCommand { get; private set; }

        // --- methods

        /// <summary>
        /// Starts the sync tool RenbeTix.exe, installed in the same folder as this program
        /// </summary>
        public void StartSync()
        {
            // BaseDirectory normally ends with a separator, so the executable name is appended
            // directly.
            string strSyncExe = AppDomain.CurrentDomain.BaseDirectory + "RenbeTix.exe";
            try
            {
                ProcessStartInfo _startinfo = new ProcessStartInfo();
                _startinfo.FileName = strSyncExe;
                Process.Start(_startinfo);
            }
            catch (Exception ex)
            {
                // If the executable is missing or will not start, Process.Start throws. The
                // message is added to the shared log instead of reaching the UI as an exception.
                GlobalVars.Log.Add(new Logger() { Type = LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to start the sync tool, " + strSyncExe + "\n    " + ex.Message.ToString() });
            }
        }
    }
}
