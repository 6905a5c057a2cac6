/*
 * Runs one workspace tab's three workflows, initial download, preview and sync, against either a
 * local folder or a ProjectWise folder tree, and holds the state the view binds to. Each run*Task
 * method starts on the UI thread: it disables the buttons, clears tabLog, builds a TabData, awaits
 * a worker method on the thread pool, and then stores the results back into bound properties. The
 * workers compare four path-keyed dictionaries, the saved and current server metadata and the
 * saved and current workspace contents, producing Added, Changed and Removed lists. Sync reverts
 * workspace edits first, then applies server changes filtered by version control, can roll files
 * back to an older version, and rewrites both metadata files. Worker threads report only through
 * AddEntrytoLog and UpdateProgressBar, which marshal onto the UI dispatcher.
 */
using RenbeTix.Commands;
using RenbeTix.Globals;
using RenbeTix.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;

namespace RenbeTix.ViewModels
{
    public class TabViewModel: Interfaces.Tab, INotifyPropertyChanged
    {
        /// <summary>
        /// The owning main view model: the tab writes progress text, the busy indicator and every
        /// log entry to it, and reads the program-data folder and the server version list from it
        /// when a run starts.
        /// </summary>
        private MainWindowViewModel _MWVM;

        private TabTypes _TabType;
        private string _Desc = "";

        private string _WorkSpaceName = "";
        private string _WorkSpaceDirectory = "";
        /// <summary>
        /// ProjectWise folder of the workspace; -1 until the main view model resolves it, and local
        /// tabs keep -1.
        /// </summary>
        private int _WorkSpacePWFolderID = -1;

        /// <summary>
        /// Local tabs only: path ending in a backslash that holds SetUpInfo.xml, both metadata
        /// files and SyncLog.txt.
        /// </summary>
        private string _WorkSpaceSyncDirectory = "";
        /// <summary>
        /// ProjectWise counterpart of the sync directory; every lookup of the metadata, setup and
        /// log documents selects the documents of this folder.
        /// </summary>
        private int _WorkSpaceSyncPWFolderID = -1;
        
        /// <summary>
        /// Version read from SetUpInfo.xml at load. Sync compares its DisplayVersion with
        /// CivilVersionControl's, and only a difference starts the version roll pass.
        /// </summary>
        private Models.Version _prevCivilVersionControl = new Models.Version();
        /// <summary>
        /// Version the user chose; it caps which server files sync applies, and its DisplayVersion
        /// names the zip and extracted folder the initial download uses.
        /// </summary>
        private Models.Version _CivilVersionControl = new Models.Version();
        private ObservableCollection<Models.Version> _TabAvailableVersions = new ObservableCollection<Models.Version>();

        private string _strPWDSName = "";
        private string _strPWDSDisplayName = "";
        /// <summary>
        /// Session handle captured after a successful login dialog, 0 until then; workers make it
        /// current again before each series of ProjectWise calls.
        /// </summary>
        private uint _DSsession = 0;
        /// <summary>
        /// Set by callers from PWLogin's result; while true, PWLogin and the workers reuse
        /// DSsession instead of showing the login dialog.
        /// </summary>
        private bool _isPWDSLoggedIn = false;

        private Visibility _showPWElements = Visibility.Collapsed;

        /// <summary>
        /// Exactly one of these two is made visible at load, depending on whether workspace
        /// metadata already exists; a successful initial download swaps them.
        /// </summary>
        private Visibility _showInitialElements = Visibility.Collapsed;
        private Visibility _showSyncElements = Visibility.Collapsed;

        private bool _EnableTabButtons = true;

        /// <summary>
        /// Previous and current dictionaries are keyed by relative path with backslashes, e.g.
        /// Standards\Cell\a.cel, so a server entry and a workspace entry for the same file share a
        /// key.
        /// </summary>
        private Dictionary<string, Item> _PrevItems = new Dictionary<string, Item>();
        private Dictionary<string, Item> _PrevFTPItems = new Dictionary<string, Item>();

        private Dictionary<string, Item> _CurItems = new Dictionary<string, Item>();
        private Dictionary<string, Item> _CurFTPItems = new Dictionary<string, Item>();

        /// <summary>
        /// Change lists from the last preview or sync; each run replaces them with new collections
        /// instead of editing them in place.
        /// </summary>
        private ObservableCollection<Item> _ChangedItems = new ObservableCollection<Item>();
        private ObservableCollection<Item> _ChangedFTPItems = new ObservableCollection<Item>();

        /// <summary>
        /// Entries of the current run only: cleared when a run starts and appended to SyncLog.txt
        /// when it ends, while the main log keeps every run.
        /// </summary>
        private List<Logger> _tabLog = new List<Logger>();


        /// <summary>
        /// The main view model is required because logging and progress go through it, even for the
        /// throwaway instance used only to read a server listing.
        /// </summary>
        public TabViewModel(MainWindowViewModel passedMWVM)
        {
            _MWVM = passedMWVM;

            TabOpenLogCommand = new TabOpenLogCommand(this);

            TabInitialDownloadCommand = new TabInitialDownloadCommand(this);
            TabPreviewCommand = new TabPreviewCommand(this);
            TabSyncCommand = new TabSyncCommand(this);
        }

        //inotify
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public TabTypes TabType
        {
            get
            {
                return _TabType;
            }
            set
            {
                _TabType = value;
                OnPropertyChanged("TabType");
            }
        }

        public string Desc
        {
            get
            {
                return _Desc;
            }
            set
            {
                _Desc = value;
                OnPropertyChanged("Desc");
            }
        }

        public string WorkSpaceName
        {
            get
            {
                return _WorkSpaceName;
            }
            set
            {
                _WorkSpaceName = value;
                OnPropertyChanged("WorkSpaceName");
            }
        }

        public string WorkSpaceDirectory
        {
            get
            {
                return _WorkSpaceDirectory;
            }
            set
            {
                _WorkSpaceDirectory = value;
                OnPropertyChanged("WorkSpaceDirectory");
            }
        }

        public int WorkSpacePWFolderID
        {
            get
            {
                return _WorkSpacePWFolderID;
            }
            set
            {
                _WorkSpacePWFolderID = value;
                OnPropertyChanged("WorkSpacePWFolderID");
            }
        }

        public string WorkSpaceSyncDirectory
        {
            get
            {
                return _WorkSpaceSyncDirectory;
            }
            set
            {
                _WorkSpaceSyncDirectory = value;
                OnPropertyChanged("WorkSpaceSyncDirectory");
            }
        }

        public int WorkSpaceSyncPWFolderID
        {
            get
            {
                return _WorkSpaceSyncPWFolderID;
            }
            set
            {
                _WorkSpaceSyncPWFolderID = value;
                OnPropertyChanged("WorkSpaceSyncPWFolderID");
            }
        }

        public Models.Version prevCivilVersionControl
        {
            get
            {
                return _prevCivilVersionControl;
            }
            set
            {
                _prevCivilVersionControl = value;
                OnPropertyChanged("prevCivilVersionControl");
            }
        }

        public Models.Version CivilVersionControl
        {
            get
            {
                return _CivilVersionControl;
            }
            set
            {
                _CivilVersionControl = value;
                OnPropertyChanged("CivilVersionControl");
            }
        }


        public ObservableCollection<Models.Version> TabAvailableVersions
        {
            get
            {
                return _TabAvailableVersions;
            }
            set
            {
                _TabAvailableVersions = value;
                OnPropertyChanged("TabAvailableVersions");
            }
        }

        public string strPWDSName
        {
            get
            {
                return _strPWDSName;
            }
            set
            {
                _strPWDSName = value;
                OnPropertyChanged("strPWDSName");
            }
        }

        /// <summary>
        /// Also raises a change for strPWDSLabel so a binding on that name refreshes when the
        /// display name arrives after login.
        /// </summary>
        public string strPWDSDisplayName
        {
            get
            {
                return _strPWDSDisplayName;
            }
            set
            {
                _strPWDSDisplayName = value;
                OnPropertyChanged("strPWDSDisplayName");
                OnPropertyChanged("strPWDSLabel");
            }
        }

        public uint DSsession
        {
            get
            {
                return _DSsession;
            }
            set
            {
                _DSsession = value;
                OnPropertyChanged("DSsession");
            }
        }

        public bool isPWDSLoggedIn
        {
            get
            {
                return _isPWDSLoggedIn;
            }
            set
            {
                _isPWDSLoggedIn = value;
                OnPropertyChanged("isPWDSLoggedIn");
            }
        }

        public Visibility showPWElements
        {
            get
            {
                return _showPWElements;
            }
            set
            {
                _showPWElements = value;
                OnPropertyChanged("showPWElements");
            }
        }

        public Visibility showInitialElements
        {
            get
            {
                return _showInitialElements;
            }
            set
            {
                _showInitialElements = value;
                OnPropertyChanged("showInitialElements");
            }
        }

        public Visibility showSyncElements
        {
            get
            {
                return _showSyncElements;
            }
            set
            {
                _showSyncElements = value;
                OnPropertyChanged("showSyncElements");
            }
        }

        

        /// <summary>
        /// False for the whole of a run; each run*Task sets it back to true once its worker has
        /// returned.
        /// </summary>
        public bool EnableTabButtons
        {
            get
            {
                return _EnableTabButtons;
            }
            set
            {
                _EnableTabButtons = value;
                OnPropertyChanged("EnableTabButtons");
            }
        }

        /// <summary>
        /// Replaced, not merged, with the worker's dictionaries after each preview or sync.
        /// </summary>
        public Dictionary<string, Item> PrevItems
        {
            get
            {
                return _PrevItems;
            }
            set
            {
                _PrevItems = value;
                OnPropertyChanged("PrevItems");
            }
        }

        public Dictionary<string, Item> PrevFTPItems
        {
            get
            {
                return _PrevFTPItems;
            }
            set
            {
                _PrevFTPItems = value;
                OnPropertyChanged("PrevFTPItems");
            }
        }

        public Dictionary<string, Item> CurItems
        {
            get
            {
                return _CurItems;
            }
            set
            {
                _CurItems = value;
                OnPropertyChanged("CurItems");
            }
        }

        public Dictionary<string, Item> CurFTPItems
        {
            get
            {
                return _CurFTPItems;
            }
            set
            {
                _CurFTPItems = value;
                OnPropertyChanged("CurFTPItems");
            }
        }

        public ObservableCollection<Item> ChangedItems
        {
            get
            {
                return _ChangedItems;
            }
            set
            {
                _ChangedItems = value;
                OnPropertyChanged("ChangedItems");
            }
        }
         
        public ObservableCollection<Item> ChangedFTPItems
        {
            get
            {
                return _ChangedFTPItems;
            }
            set
            {
                _ChangedFTPItems = value;
                OnPropertyChanged("ChangedFTPItems");
            }
        }

        /// <summary>
        /// A plain list rather than an observable one; AddEntrytoLog adds to it on the UI thread,
        /// and the log savers read it at the end of a run.
        /// </summary>
        public List<Logger> tabLog
        {
            get
            {
                return _tabLog;
            }
            set
            {
                _tabLog = value;
                OnPropertyChanged("tabLog");
            }
        }

        public ICommand TabOpenLogCommand
        {
            get;
            private set;
        }

        public bool canTabOpenLogCommand
        {
            get { return true; }
        }

        /// <summary>
        /// Opens SyncLog.txt with the shell's default program. A ProjectWise tab copies the
        /// document out of the sync folder first and opens that local copy; a local tab opens the
        /// file in the sync directory directly, and when it is missing Process.Start throws and the
        /// catch logs the failure.
        /// </summary>
        public void TabOpenLogCommandMethod()
        {
            try
            {
                if(TabType == TabTypes.PWExplorer)
                {
                    bool _logFound = false;
                    // A count of zero or less is reported the same way as a log that is not found.
                    int _projectDocCount = ODOTPWWrappers.PWWrappers.aaApi_SelectDocumentsByProjectId(WorkSpaceSyncPWFolderID);
                    if (_projectDocCount > 0)
                    {
                        for (int _curDocIndex = 0; _curDocIndex <= _projectDocCount - 1; _curDocIndex++)
                        {
                            // Documents whose numeric property 18 is non-zero are passed over, the
                            // same test every document scan in this class applies.
                            int _isDocDeleted = ODOTPWWrappers.PWWrappers.aaApi_GetDocumentNumericProperty(18, _curDocIndex);

                            if (_isDocDeleted == 0)
                            {
                                var curDocFileName = ODOTPWWrappers.PWWrappers.aaApi_GetDocumentStringProperty((int)ODOTPWWrappers.PWDocProperty.WSDM_VERSIONED_FILE_NAME, _curDocIndex);
                                if (curDocFileName.ToUpper() == "SyncLog.txt".ToUpper())
                                {
                                    int _curDocID = ODOTPWWrappers.PWWrappers.aaApi_GetDocumentNumericProperty((int)ODOTPWWrappers.PWDocProperty.DM_DOCNUM, _curDocIndex);
                                    _logFound = true;
                                    StringBuilder _flName = new StringBuilder(1024);
                                    // Copy-out writes the local file path into the 1024-character
                                    // buffer; only that copy is opened, and nothing here checks it
                                    // back in.
                                    bool _co = ODOTPWWrappers.PWWrappers.aaApi_CopyOutDocument(WorkSpaceSyncPWFolderID, _curDocID, null, _flName, 1024);
                                    if (_co)
                                    {
                                        ProcessStartInfo _startinfo = new ProcessStartInfo();
                                        _startinfo.FileName = _flName.ToString();
                                        _startinfo.UseShellExecute = true;
                                        Process.Start(_startinfo);
                                        AddEntrytoLog(new Logger()
                                        {
                                            Type = LogTypes.Message,
                                            BrushColor = Brushes.White,
                                            message = "Opened Log File for " + WorkSpaceDirectory
                                        });
                                    }
                                    else
                                    {
                                        // The API's last error message and detail are read
                                        // straight after the failed copy-out and joined into the
                                        // log text.
                                        string _detailmsg = ODOTPWWrappers.PWWrappers.aaApi_GetLastErrorMessage() + "; " + ODOTPWWrappers.PWWrappers.aaApi_GetLastErrorDetail();
                                        AddEntrytoLog(new Logger()
                                        {
                                            Type = LogTypes.Error,
                                            BrushColor = Brushes.Red,
                                            message = "Failed to open Log file for " + WorkSpaceDirectory + ", Failed to check out file, " + _detailmsg
                                        });
                                    }
                                    
                                    
                                }
                                
                            }
                            else
                            {
                                //file is deleted skip
                            }
                        }
                        // Checked only after the whole scan; the loop does not stop at a match, so
                        // a log name that matches more than once is opened each time.
                        if (!_logFound)
                        {
                            AddEntrytoLog(new Logger()
                            {
                                Type = LogTypes.Error,
                                BrushColor = Brushes.Red,
                                message = "    Failed to open Log file for " + WorkSpaceDirectory + ", File not found in ProjectWise!"
                            });

                        }


                    }
                    else
                    {
                        AddEntrytoLog(new Logger()
                        {
                            Type = LogTypes.Error,
                            BrushColor = Brushes.Red,
                            message = "    Failed to open Log file for " + WorkSpaceDirectory + ", File not found in ProjectWise!"
                        });
                    }
                }
                else if(TabType == TabTypes.Local_Network)
                {
                    ProcessStartInfo _startinfo = new ProcessStartInfo();
                    // The sync directory already ends in a backslash, so the file name is appended
                    // directly.
                    _startinfo.FileName = WorkSpaceSyncDirectory + "SyncLog.txt";
                    _startinfo.UseShellExecute = true;
                    Process.Start(_startinfo);
                    AddEntrytoLog(new Logger()
                    {
                        Type = LogTypes.Message,
                        BrushColor = Brushes.White,
                        message = "Opened Log File for " + WorkSpaceDirectory
                    });
                }
                
                
            }
            catch(Exception _ex)
            {
                AddEntrytoLog(new Logger()
                {
                    Type = LogTypes.Error,
                    BrushColor = Brushes.Red,
                    message = "Failed to open Log File for " + WorkSpaceDirectory + " " + _ex.Message.ToString()
                });
            }
        }

        public ICommand TabInitialDownloadCommand
        {
            get;
            private set;
        }

        public bool canTabInitialDownloadCommand
        {
            get { return true; }
        }

        /// <summary>
        /// The task is started and not awaited, so the command returns at once; progress and
        /// results reach the view through bound properties and the log.
        /// </summary>
        public void TabInitialDownloadCommandMethod()
        {
            Task<bool> myTask = runInitialDownloadTask();
        }

        public ICommand TabPreviewCommand
        {
            get;
            private set;
        }

        public bool canTabPreviewCommand
        {
            get { return true; }
        }

        public void TabPreviewCommandMethod()
        {
            // Started without awaiting, like the other commands; runPreviewTask stores the results
            // itself when the worker finishes.
            Task<bool> myTask = runPreviewTask();
        }

        public ICommand TabSyncCommand
        {
            get;
            private set;
        }

        public bool canTabSyncCommand
        {
            get { return true; }
        }

        public void TabSyncCommandMethod()
        {
            // Started without awaiting; runSyncTask re-enables the buttons and stores the results
            // when the worker finishes.
            Task<bool> myTask = runSyncTask();
        }

        /// <summary>
        /// Makes this tab's data source the current ProjectWise session and returns true on
        /// success. The API is initialised once per process through GlobalVars.isPWInitialized; an
        /// exception while initialising is swallowed and leaves the flag false. A tab already
        /// marked as logged in only makes DSsession current again; otherwise a login dialog fixed
        /// to strPWDSName is shown, and on OK the now-current session is stored in DSsession along
        /// with the data source's display name. isPWDSLoggedIn is never changed here; callers store
        /// the result.
        /// </summary>
        public bool PWLogin()
        {
            if (GlobalVars.isPWInitialized)
            {
                //already Initialized
            }
            else
            {
                try
                {
                    // Stays false when this throws or fails, so the next call tries to initialise
                    // again.
                    GlobalVars.isPWInitialized = ODOTPWWrappers.PWWrappers.aaApi_Initialize(0);
                }
                catch
                {
                    //dont throw 
                }

            }

            if (GlobalVars.isPWInitialized)
            {
                if (isPWDSLoggedIn)
                {
                    bool _setsession = ODOTPWWrappers.PWWrappers.aaApi_SetCurrentSession(DSsession);
                    if (_setsession)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {

                    //show login dialog

                    StringBuilder _sbPWDSName = new StringBuilder(1024);
                    // The buffer is pre-filled with the data source name and the FIXED_DATASERVER
                    // flag is passed, so the dialog logs in to that data source.
                    _sbPWDSName.Append(strPWDSName);

                    IntPtr _loginret = ODOTPWWrappers.PWWrappers.aaApi_LoginDlgExt((IntPtr)0, new StringBuilder(), ODOTPWWrappers.PWConstants.LoginFlags.FIXED_DATASERVER, _sbPWDSName, 1024, new StringBuilder(), new StringBuilder(), new StringBuilder());
                    // Only IDOK counts as a login; a cancelled or failed dialog returns false and
                    // leaves DSsession unchanged.
                    if (_loginret == ODOTPWWrappers.PWConstants.IDOK)
                    {
                        //must use the currnet session , use aaapi_setcurrentsession
                        uint _cursession = 0;
                        // The login leaves its session current, so reading the current session
                        // here is how the handle is captured for later SetCurrentSession calls; if
                        // the read fails the login is reported as failed.
                        bool _getsession = ODOTPWWrappers.PWWrappers.aaApi_GetCurrentSession(ref _cursession);
                        if (_getsession)
                        {
                            DSsession = _cursession;
                        }
                        else
                        {
                            return false;
                        }

                        //GET DISPLAY NAME OF DATASOURCE
                        IntPtr _hds = ODOTPWWrappers.PWWrappers.aaApi_GetActiveDatasource();
                        IntPtr _hpodb = IntPtr.Zero;
                        // The display name comes from a data buffer for the active data source,
                        // read at property 3 of row 0; the buffer is freed right after the read.
                        _hpodb = ODOTPWWrappers.PWWrappers.aaApi_SelectDataSourceDataBufferByHandle(_hds);

                        strPWDSDisplayName = ODOTPWWrappers.PWWrappers.aaApi_DmsDataBufferGetStringProperty(_hpodb, 3, 0);

                        ODOTPWWrappers.PWWrappers.aaApi_DmsDataBufferFree(_hpodb);

                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }
            
        }

        /// <summary>
        /// UI-thread half of the initial download: shows the busy indicator, logs a start line,
        /// builds a TabData, then awaits InitialDownloadThread on the thread pool. The returned
        /// task always yields true; the worker's result only picks the final progress text and
        /// decides whether the controls switch from initial download to sync.
        /// </summary>
        public async Task<bool> runInitialDownloadTask()
        {
            EnableTabButtons = false;
            _MWVM.isIndeterminate = true;
            _MWVM.ProgressVis = Visibility.Visible;

            // Cleared first so SyncLog.txt receives only this run's entries.
            tabLog.Clear();

            // Start time is passed to the worker too, so its completion entries report the same
            // elapsed time base as the progress text here.
            DateTime _starttime = DateTime.Now;

            if (TabType == TabTypes.PWExplorer)
            {
                Logger _startlog = new Logger();
                {
                    _startlog.Type = LogTypes.Message;
                    _startlog.BrushColor = Brushes.White;
                    _startlog.message = "Initial Download Process started - " + strPWDSDisplayName + " (" + strPWDSName + ") : " + WorkSpaceDirectory;
                }
                AddEntrytoLog(_startlog);
                UpdateProgressBar("Initial Download Process Started for " + strPWDSName + ": " + WorkSpaceDirectory + "...");
            }
            else if (TabType == TabTypes.Local_Network)
            {
                AddEntrytoLog(new Logger()
                {
                    Type = LogTypes.Message,
                    BrushColor = Brushes.White,
                    message = "Initial Download Process started - " + WorkSpaceDirectory
                });
                UpdateProgressBar("Initial Download Process Started for " + WorkSpaceDirectory + "...");
            }


            


            // TabData is given this tab plus the main view model's program-data folder and version
            // list; the worker reads all its settings through it.
            TabData _passedData = new TabData(this, _MWVM.ProgramDataLocation, _MWVM.AvailableVersions);

            // The code after await resumes on the UI thread, so the property updates below need no
            // dispatcher.
            bool _bret = await Task.Run(() => InitialDownloadThread(_passedData, _starttime));

            // Measured from before the worker started; TotalMinutes is fractional, so 90 seconds
            // shows as 1.5 mins.
            TimeSpan _elapsedtime = DateTime.Now - _starttime;

            if (_bret)
            {
                UpdateProgressBar("Initial Download Process complete (" + _elapsedtime.TotalMinutes.ToString() + " mins)");
            }
            else
            {
                UpdateProgressBar("Initial Download Process complete but with errors (" + _elapsedtime.TotalMinutes.ToString() + " mins)");
            }
            _MWVM.isIndeterminate = false;
            _MWVM.ProgressVis = Visibility.Collapsed;
            // Only a fully successful download swaps the controls; after a failure the
            // initial-download controls stay so the user can run it again.
            if (_bret)
            {
                showInitialElements = Visibility.Collapsed;
                showSyncElements = Visibility.Visible;

            }

            EnableTabButtons = true;
            return true;
        }

        /// <summary>
        /// Same UI-thread wrapper as the initial download but around PreviewThread. It stores the
        /// six results only when the worker returns a list and returns false on null, leaving the
        /// earlier preview's data in place; the completion entry and progress text are written
        /// either way.
        /// </summary>
        public async Task<bool> runPreviewTask()
        {
            EnableTabButtons = false;
            _MWVM.isIndeterminate = true;
            _MWVM.ProgressVis = Visibility.Visible;

            tabLog.Clear();

            DateTime _starttime = DateTime.Now;

            if (TabType == TabTypes.PWExplorer)
            {
                Logger _startlog = new Logger();
                {
                    _startlog.Type = LogTypes.Message;
                    _startlog.BrushColor = Brushes.White;
                    _startlog.message = "Preview Process started - " + strPWDSDisplayName + " (" + strPWDSName + ") : " + WorkSpaceDirectory;
                }
                AddEntrytoLog(_startlog);
                UpdateProgressBar("Preview Process Started for " + strPWDSName + ": " + WorkSpaceDirectory + "...");
            }
            else if (TabType == TabTypes.Local_Network)
            {
                AddEntrytoLog(new Logger()
                {
                    Type = LogTypes.Message,
                    BrushColor = Brushes.White,
                    message = "Preview Process started - " + WorkSpaceDirectory
                });
                UpdateProgressBar("Preview Process Started for " + WorkSpaceDirectory + "...");
            }
            TabData _passedData = new TabData(this, _MWVM.ProgramDataLocation, _MWVM.AvailableVersions);

            // PreviewThread returns null only for a ProjectWise tab that cannot be initialised,
            // logged in or given its session, or for a tab type it does not handle.
            List<object> _retobj = await Task.Run(() => PreviewThread(_passedData));
            
            TimeSpan _elapsedtime = DateTime.Now - _starttime;
            Logger _previewfin = new Logger()
            {
                Type = LogTypes.Message,
                BrushColor = Brushes.White,
                message = "Preview Process Complete - " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + "(" + _elapsedtime.TotalMinutes.ToString() + " mins)"
            };
            AddEntrytoLog(_previewfin);
            UpdateProgressBar("Preview Process complete (" + _elapsedtime.TotalMinutes.ToString() + " mins)");
            EnableTabButtons = true;
            _MWVM.isIndeterminate = false;
            _MWVM.ProgressVis = Visibility.Collapsed;

            // The button state and progress are reset before this check, so a failed preview still
            // releases the buttons.
            if (_retobj != null)
            {
                // Index order is fixed by the workers: 0 previous server, 1 current server, 2
                // previous workspace, 3 current workspace, 4 server changes, 5 workspace changes.
                PrevFTPItems = (Dictionary<string, Item>)_retobj[0];
                CurFTPItems = (Dictionary<string, Item>)_retobj[1];

                PrevItems = (Dictionary<string, Item>)_retobj[2];
                CurItems = (Dictionary<string, Item>)_retobj[3];

                ChangedFTPItems = (ObservableCollection<Item>)_retobj[4];
                ChangedItems = (ObservableCollection<Item>)_retobj[5];
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Wraps SyncThread the same way as the other runs; the final progress text does not depend
        /// on the outcome, so errors show only in the log.
        /// </summary>
        public async Task<bool> runSyncTask()
        {
            EnableTabButtons = false;
            _MWVM.isIndeterminate = true;
            _MWVM.ProgressVis = Visibility.Visible;

            tabLog.Clear();

            DateTime _starttime = DateTime.Now;
            
            if (TabType == TabTypes.PWExplorer)
            {
                Logger _startlog = new Logger();
                {
                    _startlog.Type = LogTypes.Message;
                    _startlog.BrushColor = Brushes.White;
                    _startlog.message = "Sync Process started - " + strPWDSDisplayName + " (" + strPWDSName + ") : " + WorkSpaceDirectory;
                }
                AddEntrytoLog(_startlog);
                UpdateProgressBar("Sync Process Started for " + strPWDSName + ": " + WorkSpaceDirectory + "...");
            }
            else if (TabType == TabTypes.Local_Network)
            {
                AddEntrytoLog(new Logger()
                {
                    Type = LogTypes.Message,
                    BrushColor = Brushes.White,
                    message = "Sync Process started - " + WorkSpaceDirectory
                });
                UpdateProgressBar("Sync Process Started for " + WorkSpaceDirectory + "...");
            }
            
            TabData _passedData = new TabData(this, _MWVM.ProgramDataLocation, _MWVM.AvailableVersions);

            // SyncThread builds its own preview first, so the results of an earlier preview are
            // not used by the sync.
            List<object> _retobj = await Task.Run(() => SyncThread(_passedData, _starttime));


            // Set before the results are stored; the log already holds the detailed outcome.
            UpdateProgressBar("Sync Process complete, review log for any errors");
            EnableTabButtons = true;
            _MWVM.isIndeterminate = false;
            _MWVM.ProgressVis = Visibility.Collapsed;

            if (_retobj != null)
            {
                
                // These dictionaries hold the metadata as the sync updated it, so PrevItems and
                // PrevFTPItems match the files just saved.
                PrevFTPItems = (Dictionary<string, Item>)_retobj[0];
                CurFTPItems = (Dictionary<string, Item>)_retobj[1];

                PrevItems = (Dictionary<string, Item>)_retobj[2];
                CurItems = (Dictionary<string, Item>)_retobj[3];

                ChangedFTPItems = (ObservableCollection<Item>)_retobj[4];
                ChangedItems = (ObservableCollection<Item>)_retobj[5];
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Worker for the initial download, run on a thread-pool thread. It downloads and unzips
        /// the chosen version's standards once, then seeds the workspace: a local tab copies the
        /// extracted tree into WorkSpaceDirectory\Standards and writes both metadata files, while a
        /// ProjectWise tab imports the server metadata into the sync folder and imports every
        /// listed file into a Standards folder, recording what it created. It returns true only
        /// when the workspace metadata was written; every branch adds a completion entry first.
        /// </summary>
        public bool InitialDownloadThread(TabData passedData, DateTime passedStartTime)
        {
            UpdateProgressBar("Downloading Standards zip file...");

            // The extracted copy lives in ProgramDataLocation\Standards<version>, e.g.
            // Standards10.12.1, and both branches read from there.
            if (downloadZIP(passedData.CivilVersionControl.DisplayVersion, passedData.ProgramDataLocation))
            {

                // Type is read from the TabData here, while the ProjectWise branch below also
                // reads isPWDSLoggedIn from this tab directly.
                if (passedData.TabType == TabTypes.Local_Network)
                {
                    UpdateProgressBar("Copying Standards to WorkSpace...");

                    List<string> copyzipErrors = new List<string>();
                    try
                    {
                        
                        // Copies the whole extracted tree into the workspace's Standards folder,
                        // overwriting files that already exist.
                        Microsoft.VisualBasic.FileIO.FileSystem.CopyDirectory(passedData.ProgramDataLocation + "Standards" + passedData.CivilVersionControl.DisplayVersion, passedData.WorkSpaceDirectory + "Standards", true);
                        AddEntrytoLog(new Logger()
                        {
                            Type = LogTypes.Message,
                            BrushColor = Brushes.White,
                            message = "    Successfully copied standards to WorkSpace"
                        });
                    }
                    catch (Exception _ex)
                    {
                        //create copy erorrs list
                        copyzipErrors = new List<string>();
                        // When the copy throws, each key of the exception's Data is kept as a
                        // failed path; setupInitialLocalMetadata treats any file whose relative
                        // path appears inside one of these keys as not copied.
                        foreach (System.Collections.DictionaryEntry _errEntry in _ex.Data)
                        {
                            copyzipErrors.Add(_errEntry.Key.ToString());
                        }
                        AddEntrytoLog(new Logger()
                        {
                            Type = LogTypes.Warning,
                            BrushColor = Brushes.Orange,
                            message = "    Copied standards to WorkSpace but with errors!"
                        });
                    }

                    try
                    {
                        // The extracted tree carries the server metadata file at its root, so the
                        // copy placed it inside the workspace's Standards folder; it is removed
                        // there because the next step puts it in the sync directory, and a scan of
                        // Standards would otherwise list it as a workspace file.
                        System.IO.File.Delete(passedData.WorkSpaceDirectory + "Standards\\FTPFileSyncMetaData.txt");
                    }
                    catch
                    {
                        // ignore for now
                    }

                    // Both metadata steps must succeed in this order because the workspace
                    // metadata is built from the server metadata copied in the first step.
                    UpdateProgressBar("Setting up Initial FTP MetaData...");

                    // Copies the server metadata into the sync directory;
                    // setupInitialLocalMetadata reads it back from there.
                    if (setupInitialFTPMetadata(passedData))
                    {
                    }
                    else
                    {
                        TimeSpan _elapsedtime1 = DateTime.Now - passedStartTime;
                        Logger _previewfin = new Logger()
                        {
                            Type = LogTypes.Message,
                            BrushColor = Brushes.White,
                            message = "Initial Download Process Complete - " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + "(" + _elapsedtime1.TotalMinutes.ToString() + " mins)"
                        };
                        AddEntrytoLog(_previewfin);
                        // Every exit of the local branch appends the run's log to SyncLog.txt,
                        // including both failures.
                        updateSaveLogFile(passedData);
                        return false;
                    }

                    UpdateProgressBar("Setting up Initial MetaData...");
                    // copyzipErrors is empty when the copy threw nothing, so every listed file is
                    // then checked on disk.
                    if (setupInitialLocalMetadata(passedData, copyzipErrors))
                    {
                    }
                    else
                    {
                        TimeSpan _elapsedtime1 = DateTime.Now - passedStartTime;
                        Logger _previewfin = new Logger()
                        {
                            Type = LogTypes.Message,
                            BrushColor = Brushes.White,
                            message = "Initial Download Process Complete - " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + "(" + _elapsedtime1.TotalMinutes.ToString() + " mins)"
                        };
                        AddEntrytoLog(_previewfin);
                        updateSaveLogFile(passedData);
                        return false;
                    }
                    
                    // Both metadata files now exist, so the tab will load with sync controls next
                    // time.
                    TimeSpan _elapsedtime = DateTime.Now - passedStartTime;
                    Logger _previewfin1 = new Logger()
                    {
                        Type = LogTypes.Message,
                        BrushColor = Brushes.White,
                        message = "Initial Download Process Complete - " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + "(" + _elapsedtime.TotalMinutes.ToString() + " mins)"
                    };
                    AddEntrytoLog(_previewfin1);
                    updateSaveLogFile(passedData);
                    return true;
                }
                else if(passedData.TabType == TabTypes.PWExplorer)
                {
                    UpdateProgressBar("Getting ProjectWise Session...");

                    // The ProjectWise branch repeats PWLogin's initialise check because it runs on
                    // a worker thread, but it never opens the login dialog: a tab not already
                    // logged in fails below.
                    if (GlobalVars.isPWInitialized)
                    {
                        //already Initialized
                    }
                    else
                    {
                        try
                        {
                            GlobalVars.isPWInitialized = ODOTPWWrappers.PWWrappers.aaApi_Initialize(0);
                        }
                        catch
                        {
                            //dont throw 
                        }
                    }
                    // Every failure in this branch logs its reason and a completion entry and
                    // returns false; only some of these exits also save the log to ProjectWise.
                    if (GlobalVars.isPWInitialized)
                    {
                        if (isPWDSLoggedIn)
                        {
                            //log in already set active datasource
                            bool _setsession = ODOTPWWrappers.PWWrappers.aaApi_SetCurrentSession(passedData.DSsession);
                            // Makes the session stored at login current; all ProjectWise calls
                            // below act on whichever session is current.
                            if(_setsession)
                            {
                                // Collects every folder and document placed in the Standards tree,
                                // keyed by relative path, and becomes the workspace metadata at
                                // the end.
                                Dictionary<string, Item> _passedPWItems = new Dictionary<string, Item>();

                                UpdateProgressBar("Setting up Initial FTP MetaData...");

                                // The server metadata is imported into the sync folder first and
                                // read back by getprevFTPItemsPW, so the versions given to
                                // imported files come from the same file later previews compare
                                // against.
                                if (setupInitialFTPMetadataPW(passedData))
                                {
                                }
                                else
                                {
                                    TimeSpan _elapsedtime1 = DateTime.Now - passedStartTime;
                                    Logger _previewfin = new Logger()
                                    {
                                        Type = LogTypes.Message,
                                        BrushColor = Brushes.White,
                                        message = "Initial Download Process Complete - " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + "(" + _elapsedtime1.TotalMinutes.ToString() + " mins)"
                                    };
                                    AddEntrytoLog(_previewfin);
                                    updateSaveLogFilePW(passedData);
                                    return false;
                                }

                                // Read from the imported copy in ProjectWise, not from the
                                // extracted folder, so a failed copy-out leaves this empty and
                                // every file then falls into the skip below.
                                Dictionary<string, Item> prevFTPData = getprevFTPItemsPW(passedData);

                                UpdateProgressBar("Importing Standards into ProjectWise...");

                                //make folder for standards
                                Logger _standardsFolderlog;
                                // A non-positive ID for the Standards root ends the run with false
                                // and no log saved, after logging the folder result.
                                int _standardsFolderID = GlobalMethods.createMissingPWFolder(passedData.WorkSpaceDirectory + "Standards\\", true, out _standardsFolderlog);
                                AddEntrytoLog(_standardsFolderlog);
                                // Only the root folder must succeed; folders and files beneath it
                                // are recorded even when their own creation fails.
                                if (_standardsFolderID > 0)
                                {
                                    //copy over directory, keep track of all folders, files created [upload]

                                    string[] entries = Directory.GetFileSystemEntries(passedData.ProgramDataLocation + "Standards" + passedData.CivilVersionControl.DisplayVersion, "*", SearchOption.AllDirectories);
                                    // Walks every file and folder at every depth under the
                                    // extracted tree.
                                    foreach (string item in entries)
                                    {
                                        // Maps an extracted path to its workspace path and to its
                                        // key: <ProgramData>\Standards10.12\Cell\a.cel becomes
                                        // <WorkSpace>\Standards\Cell\a.cel and
                                        // Standards\Cell\a.cel.
                                        string _subpath = item.Replace(passedData.ProgramDataLocation + "Standards" + passedData.CivilVersionControl.DisplayVersion, passedData.WorkSpaceDirectory + "Standards");
                                        string _Rel_SubPath = item.Replace(passedData.ProgramDataLocation + "Standards" + passedData.CivilVersionControl.DisplayVersion, "Standards");

                                        // Attributes decide between folder and file, since the
                                        // listing mixes both.
                                        FileAttributes atts = File.GetAttributes(item);
                                        if (atts.HasFlag(FileAttributes.Directory))
                                        {
                                            //make pw folder, 
                                            Logger _curPWMakelog;
                                            int _curPWFolderID = GlobalMethods.createMissingPWFolder(_subpath, false, out _curPWMakelog);
                                            AddEntrytoLog(_curPWMakelog);
                                            // A non-positive result still records the folder, only
                                            // with FolderID -1, so the saved metadata keeps the
                                            // full folder list.
                                            if (_curPWFolderID > 0)
                                            {
                                                Item _newFolder = new Item();
                                                _newFolder.isProjectWise = true;
                                                _newFolder.FolderID = _curPWFolderID;
                                                _newFolder.DocID = -1;
                                                _newFolder.ItemType = ItemTypes.Folder;
                                                _newFolder.FullPath = _subpath;
                                                // The relative key is normalised to backslashes to
                                                // match the keys the server metadata reader
                                                // produces.
                                                _newFolder.RelativePath = _Rel_SubPath.Replace('/', '\\');
                                                _newFolder.FileName = "";
                                                _newFolder.ModDate = "";
                                                _newFolder.fileSize = "";
                                                _newFolder.CivilVersion = new Models.Version();
                                                //add to dictionary
                                                _passedPWItems.Add(_newFolder.RelativePath, _newFolder);
                                            }
                                            else
                                            {
                                                // assume already exists
                                                Item _newFolder = new Item();
                                                _newFolder.isProjectWise = true;
                                                _newFolder.FolderID = -1;
                                                _newFolder.DocID = -1;
                                                _newFolder.ItemType = ItemTypes.Folder;
                                                _newFolder.FullPath = _subpath;
                                                _newFolder.RelativePath = _Rel_SubPath.Replace('/', '\\');
                                                _newFolder.FileName = "";
                                                _newFolder.ModDate = "";
                                                _newFolder.fileSize = "";
                                                _newFolder.CivilVersion = new Models.Version();
                                                //add to dictionary
                                                _passedPWItems.Add(_newFolder.RelativePath, _newFolder);
                                            }

                                        }
                                        else
                                        {
                                            // The server metadata file at the root of the
                                            // extracted tree already went into the sync folder, so
                                            // it is left out of the workspace tree.
                                            if (_Rel_SubPath.ToUpper() == "Standards\\FTPFileSyncMetaData.txt".ToUpper())
                                            {
                                                // already done
                                            }
                                            else
                                            {
                                                // The dictionary indexer throws for a path absent
                                                // from the server metadata, and the catch turns that
                                                // into a logged skip; so only files the server
                                                // metadata lists are imported, each taking its
                                                // version from there.
                                                try
                                                {
                                                    //before importing get civil version
                                                    Item _curItem = prevFTPData[_Rel_SubPath];
                                                    Models.Version _curItemVersion;
                                                    if (_curItem == null)
                                                    {
                                                        _curItemVersion = new Models.Version();
                                                    }
                                                    else
                                                    {
                                                        _curItemVersion = _curItem.CivilVersion;
                                                    }


                                                    //make PW doc
                                                    int _curDocFolderID;
                                                    int _curDocID;
                                                    string _curDocModDate;
                                                    string _curDocfileSize;
                                                    Logger _curPWMakelog;
                                                    // Creates the document at the workspace path from
                                                    // the extracted file and returns its folder,
                                                    // document ID, date and size through out parameters,
                                                    // plus a log entry that is always added.
                                                    bool _createdoc = GlobalMethods.importdoctoPW(_subpath, item, out _curDocFolderID, out _curDocID, out _curDocModDate, out _curDocfileSize, out _curPWMakelog);
                                                    AddEntrytoLog(_curPWMakelog);
                                                    // The file name is taken from the extracted path,
                                                    // which matches the document name since the import
                                                    // uses that file.
                                                    string _curDocFileName = Path.GetFileName(item);
                                                    // A failed import is still recorded, with IDs -1 and
                                                    // empty date and size; the document is then missing
                                                    // from the next workspace scan, so preview lists it
                                                    // as Removed and sync restores it from the server.
                                                    if (_createdoc)
                                                    {
                                                        Item _newFile = new Item();
                                                        _newFile.isProjectWise = true;
                                                        _newFile.FolderID = _curDocFolderID;
                                                        _newFile.DocID = _curDocID;
                                                        _newFile.ItemType = ItemTypes.File;
                                                        _newFile.FullPath = _subpath;
                                                        _newFile.RelativePath = _Rel_SubPath.Replace('/', '\\');
                                                        _newFile.FileName = _curDocFileName;
                                                        _newFile.ModDate = _curDocModDate;
                                                        _newFile.fileSize = _curDocfileSize;
                                                        _newFile.CivilVersion = _curItemVersion;
                                                        //add to dictionary
                                                        _passedPWItems.Add(_newFile.RelativePath, _newFile);
                                                    }
                                                    else
                                                    {
                                                        //errors added to log in sub function
                                                        Item _newFile = new Item();
                                                        _newFile.isProjectWise = true;
                                                        _newFile.FolderID = -1;
                                                        _newFile.DocID = -1;
                                                        _newFile.ItemType = ItemTypes.File;
                                                        _newFile.FullPath = _subpath;
                                                        _newFile.RelativePath = _Rel_SubPath.Replace('/', '\\');
                                                        _newFile.FileName = _curDocFileName;
                                                        _newFile.ModDate = "";
                                                        _newFile.fileSize = "";
                                                        _newFile.CivilVersion = _curItemVersion;
                                                        //add to dictionary
                                                        _passedPWItems.Add(_newFile.RelativePath, _newFile);
                                                    }
                                                }
                                                catch
                                                {
                                                    // Logged as a plain message rather than an error,
                                                    // since files outside the server metadata are
                                                    // expected to be skipped.
                                                    AddEntrytoLog(new Logger()
                                                    {
                                                        Type = LogTypes.Message,
                                                        BrushColor = Brushes.White,
                                                        message = "    Extra file found in zip that is not in released standards, skipping PW: " + _subpath
                                                    });
                                                }
                                            }
                                        }
                                    }

                                    //add application dependencies before saving to metadata
                                    UpdateProgressBar("Adding App Dependencies...");
                                    // Dependency links are added before the metadata is saved,
                                    // whether or not individual imports failed.
                                    AddAppDependencies(passedData);
                                    
                                    UpdateProgressBar("Setting up initial MetaData...");
                                    // Writes _passedPWItems with '|' separators into the sync
                                    // folder; its result decides the run's result.
                                    if (savePrevDataPW(_passedPWItems, passedData))
                                    {
                                        // Success path: completion entry, log appended to
                                        // SyncLog.txt in ProjectWise, true.
                                        TimeSpan _elapsedtime2 = DateTime.Now - passedStartTime;
                                        Logger _previewfin2 = new Logger()
                                        {
                                            Type = LogTypes.Message,
                                            BrushColor = Brushes.White,
                                            message = "Initial Download Process Complete - " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + "(" + _elapsedtime2.TotalMinutes.ToString() + " mins)"
                                        };
                                        AddEntrytoLog(_previewfin2);
                                        updateSaveLogFilePW(passedData);
                                        return true;
                                    }
                                    else
                                    {
                                        //metadata already makes a log message
                                        TimeSpan _elapsedtime1 = DateTime.Now - passedStartTime;
                                        Logger _previewfin1 = new Logger()
                                        {
                                            Type = LogTypes.Message,
                                            BrushColor = Brushes.White,
                                            message = "Initial Download Process Complete - " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + "(" + _elapsedtime1.TotalMinutes.ToString() + " mins)"
                                        };
                                        AddEntrytoLog(_previewfin1);
                                        updateSaveLogFilePW(passedData);
                                        return false;
                                    }

                                }
                                else
                                {
                                    // Reached when the Standards root folder could not be created.
                                    TimeSpan _elapsedtime = DateTime.Now - passedStartTime;
                                    Logger _previewfin = new Logger()
                                    {
                                        Type = LogTypes.Message,
                                        BrushColor = Brushes.White,
                                        message = "Initial Download Process Complete - " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + "(" + _elapsedtime.TotalMinutes.ToString() + " mins)"
                                    };
                                    AddEntrytoLog(_previewfin);
                                    // Returns without saving the log to ProjectWise.
                                    return false;
                                }

                            }
                            else
                            {
                                //cant set the session
                                AddEntrytoLog(new Logger()
                                {
                                    Type = LogTypes.Error,
                                    BrushColor = Brushes.Red,
                                    message = "    Failed to get session of ProjecWise!"
                                });
                                // The stored session could not be made current, so nothing was
                                // imported; the log is still saved.
                                TimeSpan _elapsedtime = DateTime.Now - passedStartTime;
                                Logger _previewfin = new Logger()
                                {
                                    Type = LogTypes.Message,
                                    BrushColor = Brushes.White,
                                    message = "Initial Download Process Complete - " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + "(" + _elapsedtime.TotalMinutes.ToString() + " mins)"
                                };
                                AddEntrytoLog(_previewfin);
                                updateSaveLogFilePW(passedData);
                                return false;
                            }
                        }
                        else
                        {
                            //datasource not selected
                            AddEntrytoLog(new Logger()
                            {
                                Type = LogTypes.Error,
                                BrushColor = Brushes.Red,
                                message = "    Failed to log in to ProjecWise!"
                            });
                            // A tab that never logged in ends here without the login dialog being
                            // shown.
                            TimeSpan _elapsedtime = DateTime.Now - passedStartTime;
                            Logger _previewfin = new Logger()
                            {
                                Type = LogTypes.Message,
                                BrushColor = Brushes.White,
                                message = "Initial Download Process Complete - " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + "(" + _elapsedtime.TotalMinutes.ToString() + " mins)"
                            };
                            AddEntrytoLog(_previewfin);
                            return false;
                        }
                    }
                    else
                    {
                        // cant do anything
                        AddEntrytoLog(new Logger()
                        {
                            Type = LogTypes.Error,
                            BrushColor = Brushes.Red,
                            message = "    Failed to initialize ProjecWise!"
                        });
                        // Initialising failed, so no ProjectWise call is possible, not even to
                        // save the log.
                        TimeSpan _elapsedtime = DateTime.Now - passedStartTime;
                        Logger _previewfin = new Logger()
                        {
                            Type = LogTypes.Message,
                            BrushColor = Brushes.White,
                            message = "Initial Download Process Complete - " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + "(" + _elapsedtime.TotalMinutes.ToString() + " mins)"
                        };
                        AddEntrytoLog(_previewfin);
                        return false;
                    }
                }
                else
                {
                    //not local or pw , should never hit
                    AddEntrytoLog(new Logger()
                    {
                        Type = LogTypes.Error,
                        BrushColor = Brushes.Red,
                        message = "    Unsupported Tab Type!"
                    });
                    // Only reachable for a tab type other than the two handled ones.
                    TimeSpan _elapsedtime = DateTime.Now - passedStartTime;
                    Logger _previewfin = new Logger()
                    {
                        Type = LogTypes.Message,
                        BrushColor = Brushes.White,
                        message = "Initial Download Process Complete - " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + "(" + _elapsedtime.TotalMinutes.ToString() + " mins)"
                    };
                    AddEntrytoLog(_previewfin);
                    return false;
                }
            }
            else
            {
                // Download or extraction failed: returns false without writing any log file;
                // downloadZIP already logged the reason.
                TimeSpan _elapsedtime = DateTime.Now - passedStartTime;
                Logger _previewfin = new Logger()
                {
                    Type = LogTypes.Message,
                    BrushColor = Brushes.White,
                    message = "Initial Download Process Complete - " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + "(" + _elapsedtime.TotalMinutes.ToString() + " mins)"
                };
                AddEntrytoLog(_previewfin);
                return false;
            }  
            
        }

        /// <summary>
        /// Gathers the four metadata dictionaries and computes both change lists without changing
        /// anything. A local tab reads both saved metadata files from the sync directory and scans
        /// the workspace's Standards folder; a ProjectWise tab copies the saved files out of the
        /// sync folder and walks its Standards folder tree. The current server metadata is
        /// downloaded the same way for both. ProjectWise failures return null, and SyncThread
        /// relies on that null to stop before changing anything.
        /// </summary>
        public List<object> PreviewThread(TabData passedData)
        {
            // Filled in the fixed order both runs index by: previous server, current server,
            // previous workspace, current workspace, server changes, workspace changes.
            List<object> returnobj = new List<object>();

            if (passedData.TabType == TabTypes.Local_Network)
            {
                UpdateProgressBar("Getting Previous FTP MetaData...");
                // The name's casing differs from the one the savers write; Windows file names
                // ignore case, so both refer to the same file.
                Dictionary<string, Item> prevFTPData = getprevFTPItems(passedData.WorkSpaceSyncDirectory + "FTPFileSyncMetaData.txt", passedData, "Previous");
                UpdateProgressBar("Getting Previous MetaData...");
                Dictionary<string, Item> prevLocalData = getPrevLocalItems(passedData.WorkSpaceSyncDirectory + "FileSyncMetaData.txt", passedData);
                UpdateProgressBar("Getting Current FTP MetaData...");
                // If the download fails this dictionary is empty, and getFTPChanges then reports
                // every previously synced server entry as Removed.
                Dictionary<string, Item> curFTPData = getCurFTPItems(passedData);
                UpdateProgressBar("Getting Current MetaData...");
                Dictionary<string, Item> curLocalData = getCurLocalItems(passedData);
                UpdateProgressBar("Finding FTP changes...");
                ObservableCollection<Item> changedFTPItems = getFTPChanges(prevFTPData, curFTPData);
                UpdateProgressBar("Finding workspace changes...");
                // Failures inside these getters are logged and give empty or partial dictionaries,
                // so the local branch always returns a list.
                ObservableCollection<Item> changedLocalItems = getLocalChanges(prevLocalData, curLocalData);

                returnobj.Add(prevFTPData);
                returnobj.Add(curFTPData);

                returnobj.Add(prevLocalData);
                returnobj.Add(curLocalData);

                returnobj.Add(changedFTPItems);
                returnobj.Add(changedLocalItems);
                return returnobj;
            }
            else if(passedData.TabType == TabTypes.PWExplorer)
            {
                // The initialise check repeats PWLogin's because the worker may be the first
                // caller in the process.
                UpdateProgressBar("Getting ProjectWise Session...");

                if (GlobalVars.isPWInitialized)
                {
                    //already Initialized
                }
                else
                {
                    try
                    {
                        GlobalVars.isPWInitialized = ODOTPWWrappers.PWWrappers.aaApi_Initialize(0);
                    }
                    catch
                    {
                        //dont throw 
                    }
                }
                if (GlobalVars.isPWInitialized)
                {
                    // Read from the tab itself; a tab that never logged in gets no dialog here and
                    // returns null.
                    if (isPWDSLoggedIn)
                    {
                        //log in already set active datasource
                        bool _setsession = ODOTPWWrappers.PWWrappers.aaApi_SetCurrentSession(passedData.DSsession);
                        // The session is made current again because the current session is shared:
                        // selecting another ProjectWise tab makes that tab's session current.
                        if (_setsession)
                        {
                            // Copies the saved server metadata out of the sync folder; failures
                            // give an empty dictionary rather than null.
                            UpdateProgressBar("Getting Previous FTP MetaData...");
                            Dictionary<string, Item> prevFTPData = getprevFTPItemsPW(passedData);
                            UpdateProgressBar("Getting Previous MetaData...");
                            // Copies out the saved workspace metadata; an empty result makes every
                            // workspace entry look Added.
                            Dictionary<string, Item> prevLocalData = getprevLocalItemsPW(passedData);
                            UpdateProgressBar("Getting Current FTP MetaData...");
                            Dictionary<string, Item> curFTPData = getCurFTPItems(passedData);
                            UpdateProgressBar("Getting Current MetaData...");
                            // Walks the ProjectWise Standards tree instead of the disk; current
                            // entries carry document and folder IDs used by later deletes.
                            Dictionary<string, Item> curLocalData = getCurLocalItemsPW(passedData);
                            UpdateProgressBar("Finding FTP changes...");
                            // Same comparison as the local branch; only how the dictionaries were
                            // gathered differs.
                            ObservableCollection<Item> changedFTPItems = getFTPChanges(prevFTPData, curFTPData);
                            UpdateProgressBar("Finding workspace changes...");
                            // Workspace changes compare size and date only, since the ProjectWise
                            // scan gives entries no version.
                            ObservableCollection<Item> changedLocalItems = getLocalChanges(prevLocalData, curLocalData);

                            returnobj.Add(prevFTPData);
                            returnobj.Add(curFTPData);

                            returnobj.Add(prevLocalData);
                            returnobj.Add(curLocalData);

                            returnobj.Add(changedFTPItems);
                            returnobj.Add(changedLocalItems);

                            return returnobj;
                        }
                        else
                        {
                            //cant set the session
                            AddEntrytoLog(new Logger()
                            {
                                Type = LogTypes.Error,
                                BrushColor = Brushes.Red,
                                message = "    Failed to get session of ProjecWise!"
                            });
                        }
                    }
                    else
                    {
                        //datasource not selected
                        AddEntrytoLog(new Logger()
                        {
                            Type = LogTypes.Error,
                            BrushColor = Brushes.Red,
                            message = "    Failed to log in to ProjecWise!"
                        });
                    }
                }
                else
                {
                    // cant do anything
                    AddEntrytoLog(new Logger()
                    {
                        Type = LogTypes.Error,
                        BrushColor = Brushes.Red,
                        message = "    Failed to initialize ProjecWise!"
                    });
                }
                // Every ProjectWise failure above falls through to here after logging.
                return null;
            }
            // Reached only for a tab type outside the two handled ones.
            return null;
        }

        /// <summary>
        /// Applies a fresh preview: PreviewThread runs again here instead of reusing the tab's
        /// stored results, so sync acts on the state at this moment. Workspace edits are reverted
        /// first and server changes applied second, so where both touched a file the server's copy
        /// is what remains. It returns the six collections in preview order on every path; when the
        /// preview fails they are the empty collections created at the top.
        /// </summary>
        public List<object> SyncThread(TabData passedData, DateTime passedStartTime)
        {
            // Each path below fills this list in the same order as PreviewThread, so runSyncTask
            // can read it with the same indexes.
            List<object> returnobj = new List<object>();

            Dictionary<string, Item> prevFTPData = new Dictionary<string, Item>();
            Dictionary<string, Item> curFTPData = new Dictionary<string, Item>();

            Dictionary<string, Item> prevLocalData = new Dictionary<string, Item>();
            Dictionary<string, Item> curLocalData = new Dictionary<string, Item>();

            ObservableCollection<Item> changedFTPItems = new ObservableCollection<Item>();
            ObservableCollection<Item> changedLocalItems = new ObservableCollection<Item>();

            List<object> _previewsret = PreviewThread(passedData);
            
            // On success the empty defaults are replaced with the preview's collections, which the
            // processing steps then update in place.
            if(_previewsret != null)
            {
                prevFTPData = (Dictionary<string, Item>)_previewsret[0];
                curFTPData = (Dictionary<string, Item>)_previewsret[1];

                prevLocalData = (Dictionary<string, Item>)_previewsret[2];
                curLocalData = (Dictionary<string, Item>)_previewsret[3];

                changedFTPItems = (ObservableCollection<Item>)_previewsret[4];
                changedLocalItems = (ObservableCollection<Item>)_previewsret[5];
            }
            else
            {
                // Preview failed: the empty collections are returned, so the tab's stored data is
                // replaced with empty data.
                returnobj.Add(prevFTPData);
                returnobj.Add(curFTPData);

                returnobj.Add(prevLocalData);
                returnobj.Add(curLocalData);

                returnobj.Add(changedFTPItems);
                returnobj.Add(changedLocalItems);

                TimeSpan _elapsedtime = DateTime.Now - passedStartTime;
                Logger _previewfin = new Logger()
                {
                    Type = LogTypes.Message,
                    BrushColor = Brushes.White,
                    message = "Sync Process Complete - " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + "(" + _elapsedtime.TotalMinutes.ToString() + " mins)"
                };
                AddEntrytoLog(_previewfin);
                return returnobj;

            }
            
            // Checked again on the TabData because the preview already branched on it; only the
            // two handled types reach processing.
            if (passedData.TabType == TabTypes.Local_Network)
            {
                UpdateProgressBar("Processing WorkSpace changes (" + changedLocalItems.Count.ToString() + ")...");
                //FTPChanges with higher priority than the local changes
                AddEntrytoLog(new Logger()
                {
                    Type = LogTypes.Message,
                    BrushColor = Brushes.White,
                    message = "    ---Process started for applying (reverting) WorkSpace changes---"
                });
                // ProcessLocalChanges updates prevLocalData in place, so ProcessFTPChanges
                // receives the metadata as it stands after the revert.
                ProcessLocalChanges(changedLocalItems, prevLocalData, curLocalData, curFTPData, passedData);
                UpdateProgressBar("Processing FTP changes (" + changedFTPItems.Count.ToString() + ")...");
                AddEntrytoLog(new Logger()
                {
                    Type = LogTypes.Message,
                    BrushColor = Brushes.White,
                    message = "    ---Process started for applying FTP changes---"
                });
                // The server step also applies a version-control change and saves both metadata
                // files at its end.
                ProcessFTPChanges(changedFTPItems, prevLocalData, curLocalData, prevFTPData, curFTPData, passedData);
                
                returnobj.Add(prevFTPData);
                returnobj.Add(curFTPData);

                returnobj.Add(prevLocalData);
                returnobj.Add(curLocalData);

                returnobj.Add(changedFTPItems);
                returnobj.Add(changedLocalItems);
                
                TimeSpan _elapsedtime = DateTime.Now - passedStartTime;
                Logger _previewfin = new Logger()
                {
                    Type = LogTypes.Message,
                    BrushColor = Brushes.White,
                    message = "Sync Process Complete - " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + "(" + _elapsedtime.TotalMinutes.ToString() + " mins)"
                };
                AddEntrytoLog(_previewfin);
                // Appends SyncLog.txt in the sync directory only after both steps have run.
                updateSaveLogFile(passedData);
                return returnobj;
            }
            else if (passedData.TabType == TabTypes.PWExplorer)
            {
                
                // Repeats the initialise and session checks PreviewThread made a moment earlier;
                // they normally pass again.
                UpdateProgressBar("Getting ProjectWise Session...");

                if (GlobalVars.isPWInitialized)
                {
                    //already Initialized
                }
                else
                {
                    try
                    {
                        GlobalVars.isPWInitialized = ODOTPWWrappers.PWWrappers.aaApi_Initialize(0);
                    }
                    catch
                    {
                        //dont throw 
                    }

                }

                if (GlobalVars.isPWInitialized)
                {
                    // Read from the tab, not the TabData, as in the other workers.
                    if (isPWDSLoggedIn)
                    {
                        //log in already set active datasource
                        bool _setsession = ODOTPWWrappers.PWWrappers.aaApi_SetCurrentSession(passedData.DSsession);
                        // A failure here returns the preview's collections without a completion
                        // entry or a saved log.
                        if (_setsession)
                        {
                            
                            UpdateProgressBar("Processing WorkSpace changes (" + changedLocalItems.Count.ToString() + ")...");
                            //FTPChanges with higher priority than the local changes
                            AddEntrytoLog(new Logger()
                            {
                                Type = LogTypes.Message,
                                BrushColor = Brushes.White,
                                message = "    ---Process started for applying (reverting) WorkSpace changes---"
                            });
                            // Reverts workspace edits by ProjectWise IDs and saves the workspace
                            // metadata itself if it restored any file.
                            ProcessLocalChangesPW(changedLocalItems, prevLocalData, curLocalData, curFTPData, passedData);
                            UpdateProgressBar("Processing FTP changes (" + changedFTPItems.Count.ToString() + ")...");
                            AddEntrytoLog(new Logger()
                            {
                                Type = LogTypes.Message,
                                BrushColor = Brushes.White,
                                message = "    ---Process started for applying FTP changes---"
                            });
                            // Applies server changes and any version change, then saves both
                            // metadata files to ProjectWise.
                            ProcessFTPChangesPW(changedFTPItems, prevLocalData, curLocalData, prevFTPData, curFTPData, passedData);

                            returnobj.Add(prevFTPData);
                            returnobj.Add(curFTPData);

                            returnobj.Add(prevLocalData);
                            returnobj.Add(curLocalData);

                            returnobj.Add(changedFTPItems);
                            returnobj.Add(changedLocalItems);

                            UpdateProgressBar("Adding App Dependencies...");
                            // Dependency links are rebuilt after every ProjectWise sync, once the
                            // metadata files have been saved.
                            AddAppDependencies(passedData);

                            TimeSpan _elapsedtime = DateTime.Now - passedStartTime;
                            Logger _previewfin = new Logger()
                            {
                                Type = LogTypes.Message,
                                BrushColor = Brushes.White,
                                message = "Sync Process Complete - " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + "(" + _elapsedtime.TotalMinutes.ToString() + " mins)"
                            };
                            AddEntrytoLog(_previewfin);
                            updateSaveLogFilePW(passedData);


                            return returnobj;

                        }
                        else
                        {
                            //cant set the session
                            AddEntrytoLog(new Logger()
                            {
                                Type = LogTypes.Error,
                                BrushColor = Brushes.Red,
                                message = "    Failed to get session of ProjecWise!"
                            });
                            // Returns without a completion entry or a saved log.
                            return returnobj;
                        }
                    }
                    else
                    {
                        //datasource not selected
                        AddEntrytoLog(new Logger()
                        {
                            Type = LogTypes.Error,
                            BrushColor = Brushes.Red,
                            message = "    Failed to log in to ProjecWise!"
                        });
                        // A tab that never logged in ends here; the login dialog is not shown from
                        // a worker.
                        TimeSpan _elapsedtime = DateTime.Now - passedStartTime;
                        Logger _previewfin = new Logger()
                        {
                            Type = LogTypes.Message,
                            BrushColor = Brushes.White,
                            message = "Sync Process Complete - " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + "(" + _elapsedtime.TotalMinutes.ToString() + " mins)"
                        };
                        AddEntrytoLog(_previewfin);
                        return returnobj;
                    }
                }
                else
                {
                    // cant do anything
                    AddEntrytoLog(new Logger()
                    {
                        Type = LogTypes.Error,
                        BrushColor = Brushes.Red,
                        message = "    Failed to initialize ProjecWise!"
                    });
                    TimeSpan _elapsedtime = DateTime.Now - passedStartTime;
                    Logger _previewfin = new Logger()
                    {
                        Type = LogTypes.Message,
                        BrushColor = Brushes.White,
                        message = "Sync Process Complete - " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + "(" + _elapsedtime.TotalMinutes.ToString() + " mins)"
                    };
                    AddEntrytoLog(_previewfin);
                    return returnobj;
                }
            }
            else
            {
                //not local or pw , should never hit
                returnobj.Add(prevFTPData);
                returnobj.Add(curFTPData);

                returnobj.Add(prevLocalData);
                returnobj.Add(curLocalData);

                returnobj.Add(changedFTPItems);
                returnobj.Add(changedLocalItems);

                AddEntrytoLog(new Logger()
                {
                    Type = LogTypes.Error,
                    BrushColor = Brushes.Red,
                    message = "    Unsupported Tab Type!"
                });
                TimeSpan _elapsedtime = DateTime.Now - passedStartTime;
                Logger _previewfin = new Logger()
                {
                    Type = LogTypes.Message,
                    BrushColor = Brushes.White,
                    message = "Sync Process Complete - " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + "(" + _elapsedtime.TotalMinutes.ToString() + " mins)"
                };
                AddEntrytoLog(_previewfin);
                return returnobj;
            }
        }

        /// <summary>
        /// Downloads Standards&lt;version&gt;.zip from the server's workspace folder into localPath
        /// and extracts it to localPath\Standards&lt;version&gt;, returning true when that folder
        /// is ready. A zip already handled in this process, tracked by full path in
        /// GlobalVars.downloadedzips, is not fetched again, so several tabs on the same version
        /// share one download. When GlobalVars.useHTTPS is off it returns false without logging
        /// anything.
        /// </summary>
        public bool downloadZIP(string strVersion, string localPath)
        {
            //will only run if not already downloaded
            try
            {
                // Normalised before building the cache key, so the same folder written with either
                // separator maps to one entry.
                localPath = localPath.Replace('/', '\\');
                //already down loaded
                if (GlobalVars.downloadedzips.Contains(localPath + "Standards" + strVersion + ".zip"))
                {
                    // Cache hit: nothing is checked on disk, so the extracted folder is assumed to
                    // still be there from earlier in this process.
                    AddEntrytoLog(new Logger()
                    {
                        Type = LogTypes.Message,
                        BrushColor = Brushes.White,
                        message = "    Standards" + strVersion + ".zip file already downloaded"
                    });
                    UpdateProgressBar("Standards" + strVersion + ".zip file was previously downloaded and unzipped...");
                    return true;
                }

                // Every download below depends on this flag; with it off the method falls through
                // to return false.
                if (GlobalVars.useHTTPS)
                {
                    // Creation errors are ignored here; if the folder is still missing, the
                    // download fails and is logged below.
                    if (!Directory.Exists(localPath))
                    {
                        try
                        {
                            Directory.CreateDirectory(localPath);
                        }
                        catch
                        { }
                    }
                    // Any older zip with this name is removed first; a failed delete is ignored.
                    if (System.IO.File.Exists(localPath + "Standards" + strVersion + ".zip"))
                    {
                        try
                        {
                            System.IO.File.Delete(localPath + "Standards" + strVersion + ".zip");
                        }
                        catch
                        { }
                    }
                    // One try covers both download and extraction, so either failure is reported
                    // as a failed download.
                    try
                    {
                        using (var client = new WebClient())
                        {
                            // The URL is FTPWebPrefix + FTPDomain + FTPWorkSpaceLoc +
                            // Standards<version>.zip, the same name getAvailableVersions parsed
                            // from the listing.
                            client.DownloadFile(GlobalVars.FTPWebPrefix + GlobalVars.FTPDomain + GlobalVars.FTPWorkSpaceLoc + "Standards" + strVersion + ".zip", localPath + "Standards" + strVersion + ".zip");
                        }

                        AddEntrytoLog(new Logger()
                        {
                            Type = LogTypes.Message,
                            BrushColor = Brushes.White,
                            message = "    Standards" + strVersion + ".zip file downloaded successfully"
                        });
                        UpdateProgressBar("Unzipping Standards" + strVersion + ".zip file...");
                        
                        // ExtractToDirectory throws when a file it would write already exists, so
                        // an earlier extraction is deleted first; if that delete fails, extraction
                        // throws and the catch reports a failed download.
                        if (Directory.Exists(localPath + "Standards" + strVersion))
                        {
                            try
                            {
                                Directory.Delete(localPath + "Standards" + strVersion, true);
                            }
                            catch
                            {

                            }
                        }
                        // Only after this extraction succeeds is the zip added to the shared
                        // cache, so any failure is retried on the next run.
                        ZipFile.ExtractToDirectory(localPath + "Standards" + strVersion + ".zip", localPath + "Standards" + strVersion);
                        AddEntrytoLog(new Logger()
                        {
                            Type = LogTypes.Message,
                            BrushColor = Brushes.White,
                            message = "    Standards" + strVersion + ".zip file unzipped"
                        });

                        //add to global variable list if downloaded and unzipped
                        GlobalVars.downloadedzips.Add(localPath + "Standards" + strVersion + ".zip");
                        return true;
                    }
                    catch (Exception _ex)
                    {

                        // The progress text is set as well as the log, since the caller shows only
                        // the progress line until the run ends.
                        AddEntrytoLog(new Logger()
                        {
                            Type = LogTypes.Error,
                            BrushColor = Brushes.Red,
                            message = "    Failed to download Standards" + strVersion + ".zip file, " + _ex.Message.ToString()
                        });
                        UpdateProgressBar("Failed to download Standards" + strVersion + ".zip file...");
                        return false;
                    }
                }
                // Reached only when useHTTPS is off.
                return false;
            }
            catch (Exception _ex)
            {

                // Catches anything outside the download block, such as a null argument when
                // building paths.
                AddEntrytoLog(new Logger()
                {
                    Type = LogTypes.Error,
                    BrushColor = Brushes.Red,
                    message = "    Failed to download Standards" + strVersion + ".zip file, UnForeseen Error:" + _ex.Message.ToString()
                });
                UpdateProgressBar("Failed to download Standards" + strVersion + ".zip file...");
                return false;
            }
        }

        /// <summary>
        /// Parses a server directory-listing page into Items, optionally descending into folders.
        /// Each entry line must contain " AM " or " PM " and splits into a date-time, which is
        /// everything up to and including AM or PM, then a size or a DIR marker before the first
        /// &lt;A, then the link target between the first two quotes after it. Only RelativePath,
        /// ItemType, CurModDate, CurSize and FileName are set. Any exception, including one from a
        /// failed sub-listing, makes the whole call return null, which callers check.
        /// </summary>
        public List<Item> getHtmlItems(string url, bool includeSubDIRs)
        {
            try
            {
                // Items are appended in page order, a folder's contents directly after the folder
                // when recursing.
                List<Item> extractedItems = new List<Item>();

                WebClient _client = new WebClient();
                // The page is read as one string; a network error lands in the outer catch and
                // gives null.
                string downloadString = _client.DownloadString(url);
                _client.Dispose();

                // Entries may be separated by <br> tags or any newline form, so all are used as
                // separators; empty pieces are kept and fail the AM/PM test.
                string[] lines = downloadString.Split(new[] { "<br>", Environment.NewLine, "\r", "\n" }, StringSplitOptions.None);

                foreach (string cur in lines)
                {

                    // Case-sensitive: a listing that prints lower-case am or pm produces no items.
                    if (cur.Contains(" AM ") || cur.Contains(" PM "))
                    {
                        //must contain the values AM or PM date format returned in html is like 4/5/2019 4:50 PM
                        //must contain the valyes in capital case

                        //<DIR> = folder , blank = file

                        bool _hasParsingErrors = false;

                        // Defaults for one entry; a parse failure in any part sets
                        // _hasParsingErrors and the entry is dropped.
                        string _modifiedDate = "";
                        string _fileSize = "";
                        string _relPath = "";
                        ItemTypes _itemType = ItemTypes.File;
                        string _filename = "";

                        // Trimmed so the date text starts at the first character of the line.
                        string curLine = cur.Trim();
                        // AM is searched first, so a line containing both markers is cut at the AM
                        // one.
                        int _iampmstart = curLine.IndexOf(" AM ");
                        if (_iampmstart == -1)
                        {
                            _iampmstart = curLine.IndexOf(" PM ");
                        }

                        if (!(_iampmstart == -1))
                        {

                            // The date text ends three characters past the space before AM or PM,
                            // so it keeps " AM" or " PM"; it must parse as a DateTime in the
                            // current culture and is stored in that culture's ToString form.
                            string _modDateStr = curLine.Substring(0, _iampmstart + 3);
                            DateTime _datetest;
                            if (DateTime.TryParse(_modDateStr, out _datetest))
                            {
                                _modifiedDate = _datetest.ToString();
                            }
                            else
                            {
                                _hasParsingErrors = true;
                            }

                            // The rest of the line after the date holds the size or folder marker,
                            // then the link.
                            string _leftoverLine = curLine.Remove(0, _iampmstart + 3).Trim();
                            // Upper-cased for the search only, so both <a and <A are found while
                            // the original text keeps its case.
                            int _na = _leftoverLine.ToUpper().IndexOf("<A");
                            if (!(_na == -1))
                            {
                                string _filesizedOrFolderStr = _leftoverLine.Substring(0, _na).Trim();
                                // Any text containing DIR, in any case, marks a folder; otherwise
                                // the text must parse as a number and is kept as the size string
                                // unchanged.
                                if (_filesizedOrFolderStr.ToUpper().Contains("DIR"))
                                {
                                    _itemType = ItemTypes.Folder;
                                }
                                else
                                {
                                    double _fsize = 0;
                                    if (double.TryParse(_filesizedOrFolderStr, out _fsize))
                                    {
                                        _fileSize = _filesizedOrFolderStr;
                                    }
                                    else
                                    {
                                        _hasParsingErrors = true;
                                    }
                                    _itemType = ItemTypes.File;
                                }

                                // The link part starts at <A, so a quoted value before the tag is
                                // never taken.
                                string _HREFStr = _leftoverLine.Remove(0, _na);
                                // The target is taken between the first two double quotes after
                                // <A, so it is the tag's first quoted attribute; it is then
                                // URL-decoded and &amp; turned back into &.
                                int _qa = _HREFStr.IndexOf("\"");
                                if (!(_qa == -1))
                                {
                                    string _hrefstrmaybe = _HREFStr.Remove(0, _qa + 1);//first quote removed if exists
                                    int _enda = _hrefstrmaybe.IndexOf("\"");
                                    if (!(_enda == -1))
                                    {
                                        _relPath = _hrefstrmaybe.Substring(0, _enda);
                                        // Decoded before the name is split off, so FileName holds
                                        // spaces and other characters as they appear on disk.
                                        _relPath = Uri.UnescapeDataString(_relPath);
                                        _relPath = _relPath.Replace("&amp;", "&");
                                        string _curRelPath = "";
                                        // A trailing slash is dropped only to find the last
                                        // segment: for a target /x/Sub%20Dir/ the RelativePath is
                                        // /x/Sub Dir/ and FileName is Sub Dir.
                                        if (_relPath.EndsWith("/"))
                                        {
                                            _curRelPath = _relPath.TrimEnd('/');
                                        }
                                        else
                                        {
                                            _curRelPath = _relPath;
                                        }
                                        // Split on forward slashes only, since link targets use
                                        // them.
                                        string[] _dr = _curRelPath.Split('/');
                                        if (_dr.Count() > 0)
                                        {
                                            _filename = _dr.Last();
                                        }


                                    }
                                    else
                                    {
                                        _hasParsingErrors = true;
                                    }
                                }
                                else
                                {
                                    _hasParsingErrors = true;
                                }
                            }
                            else
                            {
                                _hasParsingErrors = true;
                            }
                        }
                        else
                        {
                            _hasParsingErrors = true;
                        }

                        // Lines with any parsing problem are dropped silently, which also drops
                        // the listing's link to the parent folder.
                        if (!_hasParsingErrors)
                        {
                            // ModDate and fileSize stay unset; callers of this parser use the file
                            // name and item type.
                            Item newItem = new Item()
                            {
                                RelativePath = _relPath,
                                ItemType = _itemType,
                                CurModDate = _modifiedDate,
                                CurSize = _fileSize,
                                FileName = _filename,
                            };
                            extractedItems.Add(newItem);

                            if ((_itemType == ItemTypes.Folder) && includeSubDIRs)
                            {
                                // The folder's link target is appended straight to prefix and
                                // domain, so it must be a server-absolute path; a null sub-listing
                                // makes AddRange throw and the whole call returns null.
                                List<Item> subDirsItems = getHtmlItems(GlobalVars.FTPWebPrefix + GlobalVars.FTPDomain + _relPath, includeSubDIRs);
                                extractedItems.AddRange(subDirsItems);
                            }
                        }
                        else
                        {
                            //most probably the return link
                        }

                    }
                    else
                    {
                        //do nothin since its a blank line
                    }

                }

                // An empty list, not null, when the page had no entry lines.
                return extractedItems;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Imports the server metadata file from the extracted folder into the sync folder by
        /// folder ID and returns the import's result; an exception is logged and gives false.
        /// </summary>
        public bool setupInitialFTPMetadataPW(TabData passedData)
        {
            try
            {
                int _returndocid;
                string _dateitwasModifiedInPW, _filesizeinPw;
                Logger _curlogentry;
                // The file comes from the extracted zip of the chosen version, so the saved server
                // metadata matches the standards just imported.
                bool _createdoc = GlobalMethods.importdoctoPW(passedData.WorkSpaceSyncPWFolderID,  passedData.ProgramDataLocation + "Standards" + passedData.CivilVersionControl.DisplayVersion + @"\" + "FTPFileSyncMetaData.txt", out _returndocid, out _dateitwasModifiedInPW, out _filesizeinPw, out _curlogentry);
                if (_createdoc)
                {
                    return true;
                }
                else
                {

                    return false;
                }
            }
            catch(Exception _ex)
            {
                AddEntrytoLog(new Logger()
                {
                    Type = LogTypes.Error,
                    BrushColor = Brushes.Red,
                    message = "    Failed to copy initial FTP metadata file! " + _ex.Message.ToString()
                });
                return false;
            }
        }

        /// <summary>
        /// Copies the server metadata from the extracted folder into the sync directory,
        /// overwriting any earlier copy, so the workspace starts from the metadata of the version
        /// just downloaded.
        /// </summary>
        public bool setupInitialFTPMetadata(TabData passedData)
        {
            try
            {
                // A missing extracted file or locked target throws and is logged as a failed copy.
                System.IO.File.Copy(passedData.ProgramDataLocation + "Standards" + passedData.CivilVersionControl.DisplayVersion + @"\" + "FTPFileSyncMetaData.txt", passedData.WorkSpaceSyncDirectory + "FTPFileSyncMetaData.txt", true);
            }
            catch (Exception _ex)
            {
                AddEntrytoLog(new Logger()
                {
                    Type = LogTypes.Error,
                    BrushColor = Brushes.Red,
                    message = "    Failed to copy initial FTP metadata file! " + _ex.Message.ToString()
                });
                return false;
            }
            // Success is logged only after the copy has finished.
            AddEntrytoLog(new Logger()
            {
                Type = LogTypes.Message,
                BrushColor = Brushes.White,
                message = "    Successfully set up initial FTP metadata file!"
            });
            return true;
        }

        /// <summary>
        /// Writes the first workspace metadata file for a local tab from the server metadata rather
        /// than from a disk scan, so its keys match the server keys exactly. Folders are listed
        /// whether or not they exist. A file whose copy failed gets an empty FullPath and the
        /// server's date and size, a file missing on disk also gets the server's values, and any
        /// other file gets its real UTC write time and size. A missing file is then absent from the
        /// next scan, so preview lists it as Removed and sync restores it.
        /// </summary>
        public bool setupInitialLocalMetadata(TabData passedData, List<string> copyErrors)
        {
            Dictionary<string, Item> _fTPItemsUsed;
            Dictionary<string, Item> _generatedWsItems = new Dictionary<string, Item>();
            
            try
            {
                // Reads the file setupInitialFTPMetadata just copied, with versions resolved
                // against the server's version list.
                _fTPItemsUsed = getprevFTPItems(passedData.WorkSpaceSyncDirectory + "FTPFileSyncMetaData.txt", passedData, "Previous");

                _generatedWsItems = new Dictionary<string, Item>();

                // The reader returns an empty dictionary rather than null on failure, so an
                // unreadable file gives an empty metadata file here.
                if (_fTPItemsUsed != null)
                {
                    foreach (var curItem in _fTPItemsUsed)
                    {
                        Item newWSItem = new Item();

                        // Folder entries are built the same way whether or not the folder exists;
                        // only file entries depend on the disk.
                        if (curItem.Value.ItemType == ItemTypes.Folder)
                        {
                            // The key is turned into a workspace path with backslashes before the
                            // disk is checked.
                            if (Directory.Exists(passedData.WorkSpaceDirectory + curItem.Value.RelativePath.Replace('/', '\\')))
                            {
                                newWSItem.ItemType = ItemTypes.Folder;
                                newWSItem.FullPath = passedData.WorkSpaceDirectory + curItem.Value.RelativePath.Replace('/', '\\');
                                newWSItem.RelativePath = curItem.Value.RelativePath.Replace('/', '\\');
                                newWSItem.FileName = "";
                                newWSItem.ModDate = "";
                                newWSItem.fileSize = "";
                                newWSItem.CivilVersion = new Models.Version();
                            }
                            else
                            {
                                //hopefully already under standards, the copy would have created it
                                newWSItem.ItemType = ItemTypes.Folder;
                                newWSItem.FullPath = passedData.WorkSpaceDirectory + curItem.Value.RelativePath.Replace('/', '\\');
                                newWSItem.RelativePath = curItem.Value.RelativePath.Replace('/', '\\');
                                newWSItem.FileName = "";
                                newWSItem.ModDate = "";
                                newWSItem.fileSize = "";
                                newWSItem.CivilVersion = new Models.Version();
                            }
                        }
                        else if (curItem.Value.ItemType == ItemTypes.File)
                        {
                            // Case-insensitive substring test: a failed path such as
                            // D:\WS\Standards\Cell\a.cel contains the relative path
                            // Standards\Cell\a.cel.
                            if (copyErrors.FirstOrDefault(x => x.ToUpper().Contains(curItem.Value.RelativePath.ToUpper())) == null)
                            {
                                //copy from directory did not have errors

                                if (File.Exists(passedData.WorkSpaceDirectory + curItem.Value.RelativePath.Replace('/', '\\')))
                                {
                                    newWSItem.ItemType = ItemTypes.File;
                                    newWSItem.FullPath = passedData.WorkSpaceDirectory + curItem.Value.RelativePath.Replace('/', '\\');
                                    newWSItem.RelativePath = curItem.Value.RelativePath.Replace('/', '\\');
                                    newWSItem.FileName = curItem.Value.FileName;
                                    // Dates are written with DateTime.ToString of the UTC write
                                    // time, the same form getCurLocalItems produces, because
                                    // changes are later found by comparing these strings.
                                    newWSItem.ModDate = File.GetLastWriteTimeUtc(passedData.WorkSpaceDirectory + curItem.Value.RelativePath.Replace('/', '\\')).ToString();
                                    newWSItem.fileSize = new System.IO.FileInfo(passedData.WorkSpaceDirectory + curItem.Value.RelativePath.Replace('/', '\\')).Length.ToString();
                                    newWSItem.CivilVersion = curItem.Value.CivilVersion;
                                }
                                else
                                {
                                    // set modified date as FTP file modified date, rectify on the next preview
                                    newWSItem.ItemType = ItemTypes.File;
                                    newWSItem.FullPath = passedData.WorkSpaceDirectory + curItem.Value.RelativePath.Replace('/', '\\');
                                    newWSItem.RelativePath = curItem.Value.RelativePath.Replace('/', '\\');
                                    newWSItem.FileName = curItem.Value.FileName;
                                    newWSItem.ModDate = curItem.Value.ModDate;
                                    newWSItem.fileSize = curItem.Value.fileSize;
                                    newWSItem.CivilVersion = curItem.Value.CivilVersion;
                                }
                            }
                            else
                            {
                                //error file so cant use
                                newWSItem.ItemType = ItemTypes.File;
                                // FullPath stays empty for a file the copy reported as failed, and
                                // its values come from the server.
                                newWSItem.FullPath = "";
                                newWSItem.RelativePath = curItem.Value.RelativePath.Replace('/', '\\');
                                newWSItem.FileName = curItem.Value.FileName;
                                newWSItem.ModDate = curItem.Value.ModDate;
                                newWSItem.fileSize = curItem.Value.fileSize;
                                newWSItem.CivilVersion = curItem.Value.CivilVersion;
                            }

                        }

                        _generatedWsItems.Add(newWSItem.RelativePath, newWSItem);
                    }

                    // Separated by tildes, while later saves use '|'; both readers accept either.
                    // A line reads RelativePath~ModDate~ItemType~fileSize~DisplayVersion.
                    using (TextWriter tw = new StreamWriter(passedData.WorkSpaceSyncDirectory + "FileSyncMetadata.txt"))
                    {
                        foreach (var pair in _generatedWsItems)
                        {
                            tw.WriteLine(pair.Value.RelativePath + "~" + pair.Value.ModDate + "~" + pair.Value.ItemType.ToString() + "~" + pair.Value.fileSize + "~" + pair.Value.CivilVersion.DisplayVersion);
                        }
                    }

                    // Success is logged only after the whole file was written.
                    AddEntrytoLog(new Logger()
                    {
                        Type = LogTypes.Message,
                        BrushColor = Brushes.White,
                        message = "    Generated initial metadata file!"
                    });

                    return true;
                }
                else
                {
                    // Only reachable if the reader returned null.
                    AddEntrytoLog(new Logger()
                    {
                        Type = LogTypes.Error,
                        BrushColor = Brushes.Red,
                        message = "    Failed to generate initial metadata file! could not find  FTP metadata!"
                    });
                    return false;
                }
            }
            catch(Exception _ex)
            {
                AddEntrytoLog(new Logger()
                {
                    Type = LogTypes.Error,
                    BrushColor = Brushes.Red,
                    message = "    Failed to generate initial metadata file! " + _ex.Message.ToString()
                });
                return false;
            }

        }

        /// <summary>
        /// Finds FTPFileSyncMetaData.txt among the sync folder's documents, copies it out and
        /// parses the local copy with getprevFTPItems. Every failure is logged and returns an empty
        /// dictionary, never null; in a preview an empty result makes every current server entry
        /// look Added.
        /// </summary>
        public Dictionary<string, Item> getprevFTPItemsPW(TabData passedData)
        {
            try
            {
                // Selects the sync folder's documents; the getters below read that selection by
                // row index.
                int _projectDocCount = ODOTPWWrappers.PWWrappers.aaApi_SelectDocumentsByProjectId(passedData.WorkSpaceSyncPWFolderID);
                if (_projectDocCount > 0)
                {
                    // Rows are read in order and the method returns at the first match.
                    for (int _curDocIndex = 0; _curDocIndex <= _projectDocCount - 1; _curDocIndex++)
                    {
                        int _isDocDeleted = ODOTPWWrappers.PWWrappers.aaApi_GetDocumentNumericProperty(18, _curDocIndex);

                        if (_isDocDeleted == 0)
                        {
                            var curDocFileName = ODOTPWWrappers.PWWrappers.aaApi_GetDocumentStringProperty((int)ODOTPWWrappers.PWDocProperty.WSDM_VERSIONED_FILE_NAME, _curDocIndex);
                            // The name is compared case-insensitively against the versioned file
                            // name.
                            if (curDocFileName.ToUpper() == "FTPFileSyncMetaData.txt".ToUpper())
                            {
                                int _curDocID = ODOTPWWrappers.PWWrappers.aaApi_GetDocumentNumericProperty((int)ODOTPWWrappers.PWDocProperty.DM_DOCNUM, _curDocIndex);
                                StringBuilder _outPath = new StringBuilder(1024);
                                // Copy-out leaves a local working copy whose path is written into
                                // the buffer; it is only read, never checked back in.
                                bool _co = ODOTPWWrappers.PWWrappers.aaApi_CopyOutDocument(passedData.WorkSpaceSyncPWFolderID, _curDocID, null, _outPath, 1024);
                                if (_co)
                                {
                                    // Checked even after a successful copy-out, since the parser
                                    // is given only a path.
                                    if (File.Exists(_outPath.ToString()))
                                    {
                                        Dictionary<string, Item> _workingItemList = getprevFTPItems(_outPath.ToString(), passedData, "Previous");
                                        return _workingItemList;
                                    }
                                    else
                                    {
                                        AddEntrytoLog(new Logger()
                                        {
                                            Type = LogTypes.Error,
                                            BrushColor = Brushes.Red,
                                            message = "    Failed to get Previous FTP MetaData, file not found!"
                                        });
                                        return new Dictionary<string, Item>();
                                    }
                                }
                                else
                                {
                                    string _detailmsg = ODOTPWWrappers.PWWrappers.aaApi_GetLastErrorMessage() + "; " + ODOTPWWrappers.PWWrappers.aaApi_GetLastErrorDetail();
                                    AddEntrytoLog(new Logger()
                                    {
                                        Type = LogTypes.Error,
                                        BrushColor = Brushes.Red,
                                        message = "    Failed to get Previous FTP MetaData, Failed to check out file, " + _detailmsg
                                    });
                                    return new Dictionary<string, Item>();
                                }
                            }

                        }
                        else
                        {
                            //file is deleted skip
                        }
                    }
                    // Reached when the scan ends without a match.
                    AddEntrytoLog(new Logger()
                    {
                        Type = LogTypes.Error,
                        BrushColor = Brushes.Red,
                        message = "    Failed to get Previous FTP MetaData, File not found in ProjectWise!"
                    });
                    return new Dictionary<string, Item>();
                }
                else
                {
                    AddEntrytoLog(new Logger()
                    {
                        Type = LogTypes.Error,
                        BrushColor = Brushes.Red,
                        message = "    Failed to get Previous FTP MetaData, File not found in ProjectWise!"
                    });
                    return new Dictionary<string, Item>();
                }
            }
            catch (Exception _ex)
            {
                AddEntrytoLog(new Logger()
                {
                    Type = LogTypes.Error,
                    BrushColor = Brushes.Red,
                    message = "    Failed to get Previous FTP MetaData, Unforseen error: " + _ex.Message.ToString()
                });

                return new Dictionary<string, Item>();
            }
        }

        /// <summary>
        /// Parses a metadata file into Items keyed by backslash relative path. Each line holds
        /// RelativePath, ModDate, ItemType, size and an optional DisplayVersion, separated by '|'
        /// or, when the line has no '|', by '~'. For example Standards/Cell/a.cel|T|File|2048|10.12
        /// gives key Standards\Cell\a.cel, FileName a.cel, size 2048 and the AvailableVersions
        /// entry whose DisplayVersion is exactly 10.12, or an empty Version when none matches. Text
        /// names the metadata in log messages.
        /// </summary>
        public Dictionary<string, Item> getprevFTPItems(string FTPMetaDataFullPath, TabData passedData, string Text)
        {
            Dictionary<string, Item> _previousFTPMetaDataItems = new Dictionary<string, Item>();

            try
            {
                // A missing file is logged as an error and gives an empty dictionary.
                if (File.Exists(FTPMetaDataFullPath))
                {
                    string[] lines = File.ReadAllLines(FTPMetaDataFullPath);
                    foreach (string curLine in lines)
                    {
                        string[] curLineSplit;
                        // The separator is chosen per line, so a file may mix the older tilde
                        // lines with '|' lines.
                        if (curLine.Contains("|"))
                        {
                            curLineSplit = curLine.Split('|');
                        }
                        else
                        {
                            curLineSplit = curLine.Split('~');
                        }


                        // FullPath below is a server path, unlike getPrevLocalItems where it is a
                        // workspace path.
                        Item curItem = new Item();
                        curItem.RelativePath = curLineSplit[0].Replace('/','\\');
                        // FullPath is the server location, FTPWorkSpaceLoc plus the key with
                        // forward slashes, which the download code builds URLs from.
                        curItem.FullPath = GlobalVars.FTPWorkSpaceLoc + curItem.RelativePath;
                        curItem.FullPath = curItem.FullPath.Replace('\\','/');
                        // Folder lines need only three fields and keep no version; file lines need
                        // four. A short or blank line, or a repeated path, throws, and the catch
                        // returns what was parsed before it.
                        if (curLineSplit[2].ToUpper() == "FOLDER")
                        {
                            curItem.FileName = "";
                            curItem.ModDate = curLineSplit[1];
                            curItem.ItemType = ItemTypes.Folder;
                            curItem.fileSize = "";
                            curItem.CivilVersion = new Models.Version();
                        }
                        else
                        {
                            // The file name is taken from the path field, so it is not stored
                            // separately in the line.
                            curItem.FileName = Path.GetFileName(curLineSplit[0]);
                            curItem.ModDate = curLineSplit[1];
                            curItem.ItemType = ItemTypes.File;
                            curItem.fileSize = curLineSplit[3];
                            if (curLineSplit.Length > 4)
                            {
                                //get version, version may not exist
                                var _v = passedData.AvailableVersions.FirstOrDefault(x => x.DisplayVersion == curLineSplit[4]);
                                if (_v != null)
                                {
                                    curItem.CivilVersion = _v;
                                }
                                else
                                {
                                    curItem.CivilVersion = new Models.Version();
                                }
                                
                            }
                            else
                            {
                                curItem.CivilVersion = new Models.Version();
                            }
                            
                        }
                        // Add throws on a repeated key; the catch then returns the partial
                        // dictionary.
                        _previousFTPMetaDataItems.Add(curItem.RelativePath, curItem);
                    }
                    // Logged once after all lines, with Text saying whether this was previous or
                    // current metadata.
                    AddEntrytoLog(new Logger()
                    {
                        Type = LogTypes.Message,
                        BrushColor = Brushes.White,
                        message = "    Got " + Text + " FTP MetaData"
                    });
                    return _previousFTPMetaDataItems;
                }
                else
                {
                    AddEntrytoLog(new Logger()
                    {
                        Type = LogTypes.Error,
                        BrushColor = Brushes.Red,
                        message = "    Failed to get " + Text + " FTP MetaData, file not found!"
                    });
                    // Not null even when the file is missing, so callers can use the result
                    // directly.
                    return _previousFTPMetaDataItems;
                }


            }
            catch (Exception _ex)
            {
                AddEntrytoLog(new Logger()
                {
                    Type = LogTypes.Error,
                    BrushColor = Brushes.Red,
                    message = "    Failed to get " + Text + " FTP MetaData, Unforseen error: " + _ex.Message.ToString()
                });

                return _previousFTPMetaDataItems;
            }

        }

        /// <summary>
        /// Same lookup as getprevFTPItemsPW but for FileSyncMetaData.txt, the workspace metadata,
        /// parsed with getPrevLocalItems. Every failure is logged and gives an empty dictionary,
        /// which in a preview makes every current workspace entry look Added.
        /// </summary>
        public Dictionary<string, Item> getprevLocalItemsPW(TabData passedData)
        {
            try
            {
                // Selects the sync folder's documents, as the other metadata lookups do.
                int _projectDocCount = ODOTPWWrappers.PWWrappers.aaApi_SelectDocumentsByProjectId(passedData.WorkSpaceSyncPWFolderID);
                if (_projectDocCount > 0)
                {
                    for (int _curDocIndex = 0; _curDocIndex <= _projectDocCount - 1; _curDocIndex++)
                    {
                        int _isDocDeleted = ODOTPWWrappers.PWWrappers.aaApi_GetDocumentNumericProperty(18, _curDocIndex);

                        if (_isDocDeleted == 0)
                        {
                            var curDocFileName = ODOTPWWrappers.PWWrappers.aaApi_GetDocumentStringProperty((int)ODOTPWWrappers.PWDocProperty.WSDM_VERSIONED_FILE_NAME, _curDocIndex);
                            // Case-insensitive match on the workspace metadata name; the server
                            // metadata document in the same folder has a different name.
                            if (curDocFileName.ToUpper() == "FileSyncMetaData.txt".ToUpper())
                            {
                                int _curDocID = ODOTPWWrappers.PWWrappers.aaApi_GetDocumentNumericProperty((int)ODOTPWWrappers.PWDocProperty.DM_DOCNUM, _curDocIndex);
                                StringBuilder _outPath = new StringBuilder(1024);
                                bool _co = ODOTPWWrappers.PWWrappers.aaApi_CopyOutDocument(passedData.WorkSpaceSyncPWFolderID, _curDocID, null, _outPath, 1024);
                                if(_co)
                                {
                                    if (File.Exists(_outPath.ToString()))
                                    {
                                        // The copied-out file is parsed with workspace paths, so
                                        // each FullPath starts with WorkSpaceDirectory.
                                        Dictionary<string, Item> _workingItemList = getPrevLocalItems(_outPath.ToString(), passedData);
                                        return _workingItemList;
                                    }
                                    else
                                    {
                                        AddEntrytoLog(new Logger()
                                        {
                                            Type = LogTypes.Error,
                                            BrushColor = Brushes.Red,
                                            message = "    Failed to get Previous MetaData, file not found!"
                                        });
                                        return new Dictionary<string, Item>();
                                    }
                                }
                                else
                                {
                                    string _detailmsg = ODOTPWWrappers.PWWrappers.aaApi_GetLastErrorMessage() + "; " + ODOTPWWrappers.PWWrappers.aaApi_GetLastErrorDetail();
                                    AddEntrytoLog(new Logger()
                                    {
                                        Type = LogTypes.Error,
                                        BrushColor = Brushes.Red,
                                        message = "    Failed to get Previous MetaData, Failed to check out file, " + _detailmsg
                                    });
                                    return new Dictionary<string, Item>();
                                }
                            }
                                
                        }
                        else
                        {
                            //file is deleted skip
                        }
                    }
                    AddEntrytoLog(new Logger()
                    {
                        Type = LogTypes.Error,
                        BrushColor = Brushes.Red,
                        message = "    Failed to get Previous MetaData, File not found in ProjectWise!"
                    });
                    return new Dictionary<string, Item>();
                }
                else
                {
                    AddEntrytoLog(new Logger()
                    {
                        Type = LogTypes.Error,
                        BrushColor = Brushes.Red,
                        message = "    Failed to get Previous MetaData, File not found in ProjectWise!"
                    });
                    return new Dictionary<string, Item>();
                }
            }
            catch (Exception _ex)
            {
                AddEntrytoLog(new Logger()
                {
                    Type = LogTypes.Error,
                    BrushColor = Brushes.Red,
                    message = "    Failed to get Previous MetaData, Unforseen error: " + _ex.Message.ToString()
                });
                return new Dictionary<string, Item>();
            }
        }

        /// <summary>
        /// Parses the workspace metadata with the same line format as getprevFTPItems and the same
        /// partial result on a bad line; FullPath is WorkSpaceDirectory plus the key, which local
        /// deletes and downgrades use.
        /// </summary>
        public Dictionary<string, Item> getPrevLocalItems(string localMetaDataFullPath, TabData passedData)
        {
            Dictionary<string, Item> _previousMetaDataItems = new Dictionary<string, Item>();

            // Any exception ends parsing; entries read before it are returned.
            try
            {
                if (File.Exists(localMetaDataFullPath))
                {
                    // Every line is one entry; folder lines have empty date, size and version
                    // fields.
                    string[] lines = File.ReadAllLines(localMetaDataFullPath);
                    foreach (string curLine in lines)
                    {
                        string[] curLineSplit;
                        if (curLine.Contains("|"))
                        {
                            curLineSplit = curLine.Split('|');
                        }
                        else
                        {
                            curLineSplit = curLine.Split('~'); 
                        }
                        
                        
                        Item curItem = new Item();
                        curItem.RelativePath = curLineSplit[0].Replace('/','\\');
                        // WorkSpaceDirectory ends in a backslash, so the key is appended directly,
                        // e.g. D:\WS\ + Standards\Cell\a.cel.
                        curItem.FullPath = passedData.WorkSpaceDirectory + curItem.RelativePath;
                        if (curLineSplit[2].ToUpper() == "FOLDER")
                        {
                            curItem.FileName = "";
                            curItem.ModDate = curLineSplit[1];
                            curItem.ItemType = ItemTypes.Folder;
                            curItem.fileSize = "";
                            curItem.CivilVersion = new Models.Version();
                        }
                        else
                        {
                            curItem.FileName = Path.GetFileName(curLineSplit[0]);
                            curItem.ModDate = curLineSplit[1];
                            curItem.ItemType = ItemTypes.File;
                            curItem.fileSize = curLineSplit[3];
                            if (curLineSplit.Length > 4)
                            {
                                //get version, version may not exist
                                var _v = passedData.AvailableVersions.FirstOrDefault(x => x.DisplayVersion == curLineSplit[4]);
                                if (_v != null)
                                {
                                    curItem.CivilVersion = _v;
                                }
                                else
                                {
                                    curItem.CivilVersion = new Models.Version();
                                }

                            }
                            else
                            {
                                curItem.CivilVersion = new Models.Version();
                            }
                        }
                        _previousMetaDataItems.Add(curItem.RelativePath, curItem);
                    }
                    AddEntrytoLog(new Logger()
                    {
                        Type = LogTypes.Message,
                        BrushColor = Brushes.White,
                        message = "    Got Previous MetaData"
                    });
                    return _previousMetaDataItems;
                }
                else
                {
                    AddEntrytoLog(new Logger()
                    {
                        Type = LogTypes.Error,
                        BrushColor = Brushes.Red,
                        message = "    Failed to get Previous MetaData, file not found!"
                    });
                    return _previousMetaDataItems;
                }


            }
            catch (Exception _ex)
            {
                AddEntrytoLog(new Logger()
                {
                    Type = LogTypes.Error,
                    BrushColor = Brushes.Red,
                    message = "    Failed to get Previous MetaData, Unforseen error: " + _ex.Message.ToString()
                });

                return _previousMetaDataItems;
            }

        }

        /// <summary>
        /// Downloads the server's current FTPFileSyncMetaData.txt into the temp folder and parses
        /// it with getprevFTPItems under the label Current. The temp file is deleted before the
        /// download so an old copy is never parsed, and again afterwards. Every failure leaves the
        /// dictionary empty.
        /// </summary>
        public Dictionary<string, Item> getCurFTPItems(TabData passedData)
        {
            Dictionary<string, Item> _currentFTPMetaDataItems = new Dictionary<string, Item>();
            // Returned on every path, empty when anything fails.
            try
            {
                //clear conflicts
                string _localtemppath = System.IO.Path.GetTempPath();
                // A failed delete is ignored; the download then overwrites the file or fails.
                try
                {
                    if (File.Exists(_localtemppath + "FTPFileSyncMetaData.txt"))
                    {
                        File.Delete(_localtemppath + "FTPFileSyncMetaData.txt");
                    }
                }
                catch
                { }
                bool _downsucc = false;
                string _err = "";
                try
                {
                    if (GlobalVars.useHTTPS)
                    {
                        using (var client = new WebClient())
                        {
                            // This URL inserts // between the domain and FTPWorkSpaceLoc, unlike
                            // the other server URLs in this class.
                            client.DownloadFile(GlobalVars.FTPWebPrefix + GlobalVars.FTPDomain + "//" + GlobalVars.FTPWorkSpaceLoc + "FTPFileSyncMetaData.txt", _localtemppath + "FTPFileSyncMetaData.txt");
                        }
                        _downsucc = true;
                    }
                    else
                    {
                        // With HTTPS off no download is tried, and this text becomes the logged
                        // reason.
                        _downsucc = false;
                        _err = "site no longer supports FTP protocol";
                    }
                }
                catch (Exception _ex)
                {
                    _err = _ex.Message.ToString();
                    _downsucc = false;
                }


                // Parsed only after a successful download, so a stale temp copy is never read.
                if (_downsucc)
                {
                    _currentFTPMetaDataItems = getprevFTPItems(_localtemppath + "FTPFileSyncMetaData.txt", passedData, "Current");
                }
                else
                {
                    AddEntrytoLog(new Logger()
                    {
                        Type = LogTypes.Error,
                        BrushColor = Brushes.Red,
                        message = "    Failed to get current FTP MetaData, Failed to download file. " + _err
                    });
                }

                // Removes the temp copy so the next call starts clean; failures are ignored.
                try
                {
                    if (File.Exists(_localtemppath + "FTPFileSyncMetaData.txt"))
                    {
                        File.Delete(_localtemppath + "FTPFileSyncMetaData.txt");
                    }
                }
                catch
                { }
            }
            catch (Exception _ex)
            {
                AddEntrytoLog(new Logger()
                {
                    Type = LogTypes.Error,
                    BrushColor = Brushes.Red,
                    message = "    Failed to get current FTP MetaData, Unforseen error: " + _ex.Message.ToString()
                });
            }
            return _currentFTPMetaDataItems;
        }

        /// <summary>
        /// Lists the workspace's ProjectWise Standards tree breadth-first. subDirsIds works as a
        /// queue: the head folder's documents are added as files, its child folders are queued and
        /// added as folders, then the head is removed, until the queue is empty. The Standards
        /// folder itself is not an entry. Versions are left empty, so workspace comparisons use
        /// only size and date.
        /// </summary>
        public Dictionary<string, Item> getCurLocalItemsPW(TabData passedData)
        {
            Dictionary<string, Item> _curlocaldata = new Dictionary<string, Item>();
            // the passed standards folder relative path
            try
            {
                // A non-positive ID means the Standards folder was not found, logged with an empty
                // result that makes every saved entry look Removed.
                int _projectId = ODOTPWWrappers.PWWrappers.aaApi_GetProjectIdByNamePath(passedData.WorkSpaceDirectory + "Standards" + @"\");
                if (_projectId > 0)
                {
                    List<int> subDirsIds = new List<int>();
                    // The queue starts with the Standards folder; its own ID is never stored as an
                    // entry.
                    subDirsIds.Add(_projectId);
                    do
                    {
                        // The property getters below take only a row index, so they read the
                        // result of the latest select; all documents are read before the
                        // child-folder select replaces that result.
                        int _curdirfilecount = ODOTPWWrappers.PWWrappers.aaApi_SelectDocumentsByProjectId(subDirsIds[0]);
                        if (_curdirfilecount > 0)
                        {
                            for (int _curfileindex = 0; _curfileindex <= _curdirfilecount - 1; _curfileindex++)
                            {
                                int _isDocDeleted = ODOTPWWrappers.PWWrappers.aaApi_GetDocumentNumericProperty(18, _curfileindex);

                                if (_isDocDeleted == 0)
                                {
                                    int _curDocID = ODOTPWWrappers.PWWrappers.aaApi_GetDocumentNumericProperty((int)ODOTPWWrappers.PWDocProperty.DM_DOCNUM, _curfileindex);
                                    // The values read at properties 40 and 7 are stored as ModDate
                                    // and fileSize and later compared as text with the saved
                                    // metadata.
                                    string curDocModifiedDate = ODOTPWWrappers.PWWrappers.aaApi_GetDocumentStringProperty(40, _curfileindex);
                                    string _cur_doc_filename = ODOTPWWrappers.PWWrappers.aaApi_GetDocumentStringProperty((int)ODOTPWWrappers.PWDocProperty.WSDM_VERSIONED_FILE_NAME, _curfileindex);
                                    int _cur_doc_filesize = ODOTPWWrappers.PWWrappers.aaApi_GetDocumentNumericProperty(7, _curfileindex);

                                    System.Text.StringBuilder _subpath = new System.Text.StringBuilder(1024);
                                    // The full path is built from the document's name path with
                                    // backslashes; stripping WorkSpaceDirectory leaves a key such
                                    // as Standards\Cell\a.cel, matching the metadata keys.
                                    bool _getpath = ODOTPWWrappers.PWWrappers.aaApi_GetDocumentNamePath2(subDirsIds[0], _curDocID, false, '\\', _subpath, 1024);

                                    if (_getpath)
                                    {
                                        string _curlocalchildfile = _subpath.ToString();

                                        Item _curfileitem = new Item();
                                        // Current entries carry the folder and document IDs, which
                                        // ProcessLocalChangesPW uses to delete added documents
                                        // without a path lookup.
                                        _curfileitem.isProjectWise = true;
                                        _curfileitem.FolderID = subDirsIds[0];
                                        _curfileitem.DocID = _curDocID;
                                        _curfileitem.ItemType = ItemTypes.File;
                                        _curfileitem.FullPath = _curlocalchildfile; //file in standards or standards dir
                                        // Replace removes WorkSpaceDirectory wherever it occurs in
                                        // the path, leaving the relative key.
                                        _curfileitem.RelativePath = _curlocalchildfile.Replace(passedData.WorkSpaceDirectory, "");
                                        _curfileitem.RelativePath = _curfileitem.RelativePath.Replace('/', '\\');
                                        _curfileitem.FileName = _cur_doc_filename;
                                        _curfileitem.ModDate = curDocModifiedDate;
                                        _curfileitem.fileSize = _cur_doc_filesize.ToString();
                                        _curfileitem.CivilVersion = new Models.Version();

                                        _curlocaldata.Add(_curfileitem.RelativePath, _curfileitem);
                                    }

                                }
                                else
                                {
                                    //file is deleted skip
                                }
                            }

                        }

                        // Child folders are selected after the documents loop, so they replace the
                        // document selection only once it is no longer needed.
                        int _childProjCount = ODOTPWWrappers.PWWrappers.aaApi_SelectChildProjects(subDirsIds[0]);
                        if (_childProjCount > 0)
                        {
                            for (int _curChildIndex = 0; _curChildIndex <= _childProjCount - 1; _curChildIndex++)
                            {
                                // Each child folder's ID is read at property 1 and queued, so its
                                // contents are listed in a later pass.
                                int _curProjectID = ODOTPWWrappers.PWWrappers.aaApi_GetProjectNumericProperty(1, _curChildIndex);
                                subDirsIds.Add(_curProjectID);
                                string _curhistorylogDate = ODOTPWWrappers.PWWrappers.aaApi_GetProjectStringProperty(17, _curChildIndex);
                                string _curProjectName = ODOTPWWrappers.PWWrappers.aaApi_GetProjectStringProperty(12, _curChildIndex);

                                System.Text.StringBuilder _curpath = new System.Text.StringBuilder(1024);
                                // A child whose path cannot be built is still queued but gets no
                                // folder entry.
                                bool _getpath = ODOTPWWrappers.PWWrappers.aaApi_GetProjectNamePath2(_curProjectID, false, '\\', _curpath, 1024);

                                if (_getpath)
                                {
                                    string _curlocalchilddir = _curpath.ToString();


                                    // Folder entries carry the folder ID so later deletes and
                                    // restores can act on it.
                                    Item _curfileitem = new Item();
                                    _curfileitem.isProjectWise = true;
                                    _curfileitem.FolderID = _curProjectID;
                                    _curfileitem.DocID = -1;
                                    _curfileitem.ItemType = ItemTypes.Folder;
                                    _curfileitem.FullPath = _curlocalchilddir;
                                    _curfileitem.RelativePath = _curlocalchilddir.Replace(passedData.WorkSpaceDirectory, "");
                                    _curfileitem.RelativePath = _curfileitem.RelativePath.Replace('/', '\\');
                                    _curfileitem.FileName = "";
                                    _curfileitem.ModDate = "";
                                    _curfileitem.fileSize = "";
                                    _curfileitem.CivilVersion = new Models.Version();

                                    _curlocaldata.Add(_curfileitem.RelativePath, _curfileitem);
                                }



                            }
                        }
                        // Removing the head after its children were queued makes the traversal
                        // breadth-first.
                        subDirsIds.RemoveAt(0);

                    } while (subDirsIds.Count > 0);
                    AddEntrytoLog(new Logger()
                    {
                        Type = LogTypes.Message,
                        BrushColor = Brushes.White,
                        message = "    Got Current MetaData"
                    });
                    return _curlocaldata;
                }
                else
                {
                    AddEntrytoLog(new Logger()
                    {
                        Type = LogTypes.Error,
                        BrushColor = Brushes.Red,
                        message = "    Failed to get current MetaData, Standards Folder not found"
                    });
                    return _curlocaldata;
                }
            }
            catch (Exception _ex)
            {
                AddEntrytoLog(new Logger()
                {
                    Type = LogTypes.Error,
                    BrushColor = Brushes.Red,
                    message = "    Failed to get current MetaData, Unforseen error: " + _ex.Message.ToString()
                });
                return _curlocaldata;
            }
        }

        /// <summary>
        /// Scans WorkSpaceDirectory\Standards on disk at every depth. Keys are full paths with
        /// WorkSpaceDirectory removed, so D:\WS\Standards\Cell\a.cel becomes Standards\Cell\a.cel;
        /// file dates are UTC write times in DateTime.ToString form, matching what the savers
        /// record. A missing Standards folder throws and gives an empty dictionary, which makes
        /// every saved entry look Removed.
        /// </summary>
        public Dictionary<string, Item> getCurLocalItems(TabData passedData)
        {
            Dictionary<string, Item> _currentMetaDataItems = new Dictionary<string, Item>();

            try
            {


                // Lists files and folders together at every depth; the Standards folder itself is
                // not included.
                string[] entries = Directory.GetFileSystemEntries(passedData.WorkSpaceDirectory + "Standards" + @"\", "*", SearchOption.AllDirectories);

                foreach (var item in entries)
                {
                    Item _curItem = new Item();

                    // Attributes decide between folder and file entries.
                    FileAttributes atts = File.GetAttributes(item);
                    if (atts.HasFlag(FileAttributes.Directory))
                    {
                        _curItem.isProjectWise = false;
                        _curItem.FolderID = -1;
                        _curItem.DocID = -1;
                        _curItem.ItemType = ItemTypes.Folder;
                        _curItem.FullPath = item;
                        // Same key rule as the ProjectWise scan, so saved and current entries line
                        // up.
                        _curItem.RelativePath = item.Replace(passedData.WorkSpaceDirectory, "");
                        _curItem.RelativePath = _curItem.RelativePath.Replace('/', '\\');
                        _curItem.FileName = "";
                        _curItem.ModDate = "";
                        _curItem.fileSize = "";
                        _curItem.CivilVersion = new Models.Version();

                        _currentMetaDataItems.Add(_curItem.RelativePath, _curItem);
                    }
                    else
                    {
                        _curItem.isProjectWise = false;
                        _curItem.FolderID = -1;
                        _curItem.DocID = -1;
                        _curItem.ItemType = ItemTypes.File;
                        _curItem.FullPath = item;
                        _curItem.RelativePath = item.Replace(passedData.WorkSpaceDirectory, "");
                        _curItem.RelativePath = _curItem.RelativePath.Replace('/', '\\');
                        _curItem.FileName = Path.GetFileName(item);
                        // UTC write time in the current culture's ToString form; a change of
                        // culture between runs would make every file compare as Changed.
                        _curItem.ModDate = File.GetLastWriteTimeUtc(item).ToString();
                        _curItem.fileSize = new System.IO.FileInfo(item).Length.ToString();
                        _curItem.CivilVersion = new Models.Version();

                        _currentMetaDataItems.Add(_curItem.RelativePath, _curItem);
                    }
                }

                AddEntrytoLog(new Logger()
                {
                    Type = LogTypes.Message,
                    BrushColor = Brushes.White,
                    message = "    Got Current MetaData"
                });
                return _currentMetaDataItems;

            }
            catch (Exception _ex)
            {
                AddEntrytoLog(new Logger()
                {
                    Type = LogTypes.Error,
                    BrushColor = Brushes.Red,
                    message = "    Failed to get current MetaData, Unforseen error: " + _ex.Message.ToString()
                });
                return _currentMetaDataItems;
            }
        }

        /// <summary>
        /// Compares saved and current server metadata by key. Current entries missing from the
        /// saved data are Added; files in both are Changed when size, date text or DisplayVersion
        /// differ; saved entries missing now are Removed. Folders present on both sides are never
        /// reported. Each change carries both sides' date, size and version, and its IDs are set to
        /// -1 because the entries describe the server.
        /// </summary>
        public ObservableCollection<Item> getFTPChanges(Dictionary<string, Item> prevFTPData, Dictionary<string, Item> curFTPData)
        {
            ObservableCollection<Item> _changes = new ObservableCollection<Item>();
            try
            {
                // The current side is walked first, so Added and Changed entries come before
                // Removed ones.
                foreach (var curItem in curFTPData)
                {
                    // Keys compare exactly, including case.
                    if (prevFTPData.ContainsKey(curItem.Key))
                    {
                        //item still exists so not added, possibility of modification

                        Item _prevItem = prevFTPData[curItem.Key];

                        // Folders have no date or size to compare, so only their appearance or
                        // disappearance counts.
                        if (curItem.Value.ItemType == ItemTypes.Folder)
                        {
                            //still exists dont track
                        }
                        else
                        {
                            // Dates are compared as text; any change in how the server writes
                            // dates also reports the file as Changed.
                            if (_prevItem.fileSize != curItem.Value.fileSize || _prevItem.ModDate != curItem.Value.ModDate || _prevItem.CivilVersion.DisplayVersion != curItem.Value.CivilVersion.DisplayVersion)
                            {
                                //modified
                                Item _curChanged = new Item();

                                _curChanged.isProjectWise = false;
                                _curChanged.FolderID = -1;
                                _curChanged.DocID = -1;
                                _curChanged.ItemType = curItem.Value.ItemType;
                                _curChanged.FullPath = curItem.Value.FullPath;
                                _curChanged.RelativePath = curItem.Value.RelativePath;
                                _curChanged.FileName = curItem.Value.FileName;
                                // CivilVersion and CurCivilVersion both hold the server's new
                                // version; the version filter during sync reads CurCivilVersion.
                                _curChanged.CivilVersion = curItem.Value.CivilVersion;
                                _curChanged.ChangeType = ChangeTypes.Changed;
                                _curChanged.PrevModDate = _prevItem.ModDate;
                                _curChanged.PrevSize = _prevItem.fileSize;
                                _curChanged.PrevCivilVersion = _prevItem.CivilVersion;
                                _curChanged.CurModDate = curItem.Value.ModDate;
                                _curChanged.CurSize = curItem.Value.fileSize;
                                _curChanged.CurCivilVersion = curItem.Value.CivilVersion;

                                _changes.Add(_curChanged);
                            }
                            else
                            {
                                //unmodified
                            }
                        }
                    }
                    else
                    {
                        //newly added
                        Item _curChanged = new Item();

                        // Added entries have empty previous values and an empty previous version.
                        _curChanged.isProjectWise = false;
                        _curChanged.FolderID = -1;
                        _curChanged.DocID = -1;
                        _curChanged.ItemType = curItem.Value.ItemType;
                        _curChanged.FullPath = curItem.Value.FullPath;
                        _curChanged.RelativePath = curItem.Value.RelativePath;
                        _curChanged.FileName = curItem.Value.FileName;
                        _curChanged.CivilVersion = curItem.Value.CivilVersion;
                        _curChanged.ChangeType = ChangeTypes.Added;
                        _curChanged.PrevModDate = "";
                        _curChanged.PrevSize = "";
                        _curChanged.PrevCivilVersion = new Models.Version();
                        _curChanged.CurModDate = curItem.Value.ModDate;
                        _curChanged.CurSize = curItem.Value.fileSize;
                        _curChanged.CurCivilVersion = curItem.Value.CivilVersion;

                        _changes.Add(_curChanged);
                    }
                }


                // Removed entries are appended after all others; the processors re-sort the list
                // where order matters.
                foreach (var prevItem in prevFTPData)
                {
                    if (curFTPData.ContainsKey(prevItem.Key))
                    {
                        //do nothing
                    }
                    else
                    {
                        //deleted
                        Item _curChanged = new Item();

                        _curChanged.isProjectWise = false;
                        _curChanged.FolderID = -1;
                        _curChanged.DocID = -1;
                        _curChanged.ItemType = prevItem.Value.ItemType;
                        _curChanged.FullPath = prevItem.Value.FullPath;
                        _curChanged.RelativePath = prevItem.Value.RelativePath;
                        _curChanged.FileName = prevItem.Value.FileName;
                        _curChanged.CivilVersion = prevItem.Value.CivilVersion;
                        _curChanged.ChangeType = ChangeTypes.Removed;
                        _curChanged.PrevModDate = prevItem.Value.ModDate;
                        _curChanged.PrevSize = prevItem.Value.fileSize;
                        _curChanged.PrevCivilVersion = prevItem.Value.CivilVersion;
                        _curChanged.CurModDate = "";
                        _curChanged.CurSize = "";
                        _curChanged.CurCivilVersion = new Models.Version();

                        _changes.Add(_curChanged);
                    }
                }
                AddEntrytoLog(new Logger()
                {
                    Type = LogTypes.Message,
                    BrushColor = Brushes.White,
                    message = "    Got FTP Changes"
                });
                return _changes;
            }
            catch (Exception _ex)
            {
                AddEntrytoLog(new Logger()
                {
                    Type = LogTypes.Error,
                    BrushColor = Brushes.Red,
                    message = "    Failed to get FTP Changes, Unforseen error: " + _ex.Message.ToString()
                });
                return _changes;
            }

        }

        /// <summary>
        /// Same three-way comparison for the workspace, but files count as Changed only on size or
        /// date, since current workspace entries carry no version. Changes keep the workspace
        /// side's isProjectWise, FolderID and DocID, or the saved side's for Removed, which
        /// ProjectWise deletion uses. PrevCivilVersion carries the saved version so a revert can
        /// fetch the matching file.
        /// </summary>
        public ObservableCollection<Item> getLocalChanges(Dictionary<string, Item> prevLocalData, Dictionary<string, Item> curLocalData)
        {
            ObservableCollection<Item> _changes = new ObservableCollection<Item>();
            try
            {
                // Current entries are walked first, so Added and Changed come before Removed.
                foreach (var curItem in curLocalData)
                {
                    if (prevLocalData.ContainsKey(curItem.Key))
                    {
                        //item still exists so not added, possibility of modification

                        Item _prevItem = prevLocalData[curItem.Key];
                        
                        // Folders present on both sides are not tracked, only additions and
                        // removals.
                        if (curItem.Value.ItemType == ItemTypes.Folder)
                        {
                                //still exists dont track
                        }
                        else
                        {
                            // Version is left out of the test because the workspace scans give
                            // every current entry an empty version.
                            if (_prevItem.fileSize != curItem.Value.fileSize || _prevItem.ModDate != curItem.Value.ModDate)
                            {
                                //modified
                                Item _curChanged = new Item();

                                _curChanged.isProjectWise = curItem.Value.isProjectWise;
                                _curChanged.FolderID = curItem.Value.FolderID;
                                _curChanged.DocID = curItem.Value.DocID;
                                _curChanged.ItemType = curItem.Value.ItemType;
                                _curChanged.FullPath = curItem.Value.FullPath;
                                _curChanged.RelativePath = curItem.Value.RelativePath;
                                _curChanged.FileName = curItem.Value.FileName;
                                _curChanged.CivilVersion = curItem.Value.CivilVersion;
                                _curChanged.ChangeType = ChangeTypes.Changed;
                                _curChanged.PrevModDate = _prevItem.ModDate;
                                _curChanged.PrevSize = _prevItem.fileSize;
                                _curChanged.PrevCivilVersion = _prevItem.CivilVersion;
                                _curChanged.CurModDate = curItem.Value.ModDate;
                                _curChanged.CurSize = curItem.Value.fileSize;
                                _curChanged.CurCivilVersion = curItem.Value.CivilVersion;

                                _changes.Add(_curChanged);
                            }
                            else
                            {
                                //unmodified
                            }
                        }
                    }
                    else
                    {
                        //newly added
                        Item _curChanged = new Item();

                        // Added entries keep the IDs the workspace scan found, so ProjectWise
                        // deletes can use them directly.
                        _curChanged.isProjectWise = curItem.Value.isProjectWise;
                        _curChanged.FolderID = curItem.Value.FolderID;
                        _curChanged.DocID = curItem.Value.DocID;
                        _curChanged.ItemType = curItem.Value.ItemType;
                        _curChanged.FullPath = curItem.Value.FullPath;
                        _curChanged.RelativePath = curItem.Value.RelativePath;
                        _curChanged.FileName = curItem.Value.FileName;
                        _curChanged.CivilVersion = curItem.Value.CivilVersion;
                        _curChanged.ChangeType = ChangeTypes.Added;
                        _curChanged.PrevModDate = "";
                        _curChanged.PrevSize = "";
                        _curChanged.PrevCivilVersion = new Models.Version();
                        _curChanged.CurModDate = curItem.Value.ModDate;
                        _curChanged.CurSize = curItem.Value.fileSize;
                        _curChanged.CurCivilVersion = curItem.Value.CivilVersion;

                        _changes.Add(_curChanged);
                    }
                }


                // Removed entries come from the saved metadata; their IDs are whatever the saved
                // entry holds.
                foreach (var prevItem in prevLocalData)
                {
                    if (curLocalData.ContainsKey(prevItem.Key))
                    {
                        //do nothing
                    }
                    else
                    {
                        //deleted
                        Item _curChanged = new Item();

                        _curChanged.isProjectWise = prevItem.Value.isProjectWise;
                        _curChanged.FolderID = prevItem.Value.FolderID;
                        _curChanged.DocID = prevItem.Value.DocID;
                        _curChanged.ItemType = prevItem.Value.ItemType;
                        _curChanged.FullPath = prevItem.Value.FullPath;
                        _curChanged.RelativePath = prevItem.Value.RelativePath;
                        _curChanged.FileName = prevItem.Value.FileName;
                        _curChanged.CivilVersion = prevItem.Value.CivilVersion;
                        _curChanged.ChangeType = ChangeTypes.Removed;
                        _curChanged.PrevModDate = prevItem.Value.ModDate;
                        _curChanged.PrevSize = prevItem.Value.fileSize;
                        _curChanged.PrevCivilVersion = prevItem.Value.CivilVersion;
                        _curChanged.CurModDate = "";
                        _curChanged.CurSize = "";
                        _curChanged.CurCivilVersion = new Models.Version();

                        _changes.Add(_curChanged);
                    }
                }
                AddEntrytoLog(new Logger()
                {
                    Type = LogTypes.Message,
                    BrushColor = Brushes.White,
                    message = "    Got WorkSpace Changes"
                });
                return _changes;
            }
            catch (Exception _ex)
            {
                AddEntrytoLog(new Logger()
                {
                    Type = LogTypes.Error,
                    BrushColor = Brushes.Red,
                    message = "    Failed to get WorkSpace Changes: " + _ex.Message.ToString()
                });
                return _changes;
            }

        }

        /// <summary>
        /// Reverts workspace edits in ProjectWise so the Standards tree matches the saved metadata
        /// again. It deletes documents and then folders that were added, recreates removed folders,
        /// and for each removed or changed file re-imports the server copy of the version recorded
        /// before. Only files still in the current server metadata are restored; others are left as
        /// they are. prevLocalData is updated in place and saved only when at least one file was
        /// restored.
        /// </summary>
        public void ProcessLocalChangesPW(ObservableCollection<Item> LocalChanges, Dictionary<string, Item> prevLocalData, Dictionary<string, Item> curLocalData, Dictionary<string, Item> curFTPData, TabData passedData)
        {
            bool _hassuccessfulchanges = false;
            //first remove files that have been added
            foreach (var changedItem in LocalChanges)
            {
                // Added files are documents not in the saved metadata, so they are deleted rather
                // than kept.
                if (changedItem.ChangeType == ChangeTypes.Added && changedItem.ItemType == ItemTypes.File)
                {
                    Logger _dellogentry;
                    // Uses the IDs captured by the workspace scan, so no path lookup is needed.
                    bool _curdeldoc = GlobalMethods.deletePWDoc(changedItem.FolderID, changedItem.DocID, changedItem.FileName, out _dellogentry);
                    if (_curdeldoc)
                    {
                    }
                    else
                    {
                    }
                    AddEntrytoLog(_dellogentry);
                }
            }
            //second remove folders that are empty after prev deletion or addition
            LocalChanges = new ObservableCollection<Item>(LocalChanges.OrderByDescending(i => i.RelativePath.Length));

            // Longest paths first, so a nested added folder is deleted before its parent, e.g.
            // Standards\X\Y before Standards\X.
            foreach (var changedItem in LocalChanges)
            {
                // Runs after the file deletions, so added folders are empty by the time they are
                // deleted.
                if (changedItem.ChangeType == ChangeTypes.Added && changedItem.ItemType == ItemTypes.Folder)
                {
                    Logger _dellogentry;
                    bool _curdeldoc = GlobalMethods.deletePWFolder(changedItem.FolderID, out _dellogentry);
                    
                    if (_curdeldoc)
                    {
                    }
                    else
                    {
                    }

                    AddEntrytoLog(_dellogentry);
                }
            }

            //third make sure ordered acsendingly = just making dirs
            LocalChanges = new ObservableCollection<Item>(LocalChanges.OrderBy(i => i.RelativePath.Length));

            // Shortest paths first, so a parent folder is recreated before its children and before
            // files are restored into it.
            foreach (var changedItem in LocalChanges)
            {
                // Removed folders are in the saved metadata but missing now, so they are
                // recreated.
                if (changedItem.ChangeType == ChangeTypes.Removed && changedItem.ItemType == ItemTypes.Folder)
                {
                    //dosent exist in local and must be readded
                    try
                    {
                        Logger _addlogentry;
                        // A positive ID is stored on the saved entry; the key exists because
                        // Removed items come from prevLocalData.
                        int _curFolderAddID = GlobalMethods.createMissingPWFolder(passedData.WorkSpaceDirectory + changedItem.RelativePath, false, out _addlogentry );
                        if (_curFolderAddID > 0)
                        {
                            prevLocalData[changedItem.RelativePath].FolderID = _curFolderAddID;
                        }
                        else
                        {
                        }
                        AddEntrytoLog(_addlogentry);
                    }
                    catch (Exception)
                    {
                        // itll come up again on the next preview or sync
                    }
                }
            }

            // Restores files after all folder work, using the same ascending order.
            foreach (var changedItem in LocalChanges)
            {
                string _ftpPath = "";
                string _tempPath = Path.GetTempPath();
                // Folder entries were handled above and are skipped here.
                if (changedItem.ItemType == ItemTypes.File)
                {
                    // Added files were already deleted; only Removed and Changed files are
                    // restored.
                    if (changedItem.ChangeType == ChangeTypes.Removed || changedItem.ChangeType == ChangeTypes.Changed)
                    {
                        // Files are staged in the temp folder under their bare name before import.
                        string _localDownloadPath = _tempPath + changedItem.FileName;
                        // A file no longer on the server is not restored, and nothing is logged
                        // for it.
                        if (curFTPData.ContainsKey(changedItem.RelativePath))
                        {
                            Item _curFTPDataItem = curFTPData[changedItem.RelativePath];

                            if (GlobalVars.useHTTPS)
                            {
                                //check for same version
                                if (changedItem.PrevCivilVersion.DisplayVersion == _curFTPDataItem.CivilVersion.DisplayVersion)
                                {
                                    _ftpPath = GlobalVars.FTPWorkSpaceLoc + changedItem.RelativePath;
                                    _ftpPath = _ftpPath.Replace('\\', '/');
                                }
                                else
                                {
                                    //search for this file in the "DownGradeVersionFiles" folder else skip

                                    //get web ref
                                    string foundversioned_relative_loc = GlobalVars.FTPWorkSpaceLoc + "DownGradeVersionFiles/" + changedItem.PrevCivilVersion.DisplayVersion + "_" + changedItem.FileName;
                                    // The DownGradeVersionFiles listing is fetched recursively
                                    // again for each file that needs an older copy.
                                    List<Item> downGradeVersionFiles = getHtmlItems(GlobalVars.FTPWebPrefix + GlobalVars.FTPDomain + GlobalVars.FTPWorkSpaceLoc + "DownGradeVersionFiles/", true);
                                    // Names are matched case-insensitively; a null listing makes
                                    // the lookup null, and the file is reported as not found.
                                    var _finditem = downGradeVersionFiles?.FirstOrDefault(z => z.FileName.ToUpper() == (changedItem.PrevCivilVersion.DisplayVersion + "_" + changedItem.FileName).ToUpper());
                                    if (_finditem != null)
                                    {
                                        _ftpPath = foundversioned_relative_loc;
                                    }
                                    else
                                    {
                                        //skip cant find file in FTP
                                    }
                                }



                                // An empty path means no matching copy was found, logged as a
                                // failed revert.
                                if (_ftpPath != "")
                                {
                                    try
                                    {
                                        using (var client = new WebClient())
                                        {
                                            client.DownloadFile(GlobalVars.FTPWebPrefix + GlobalVars.FTPDomain + _ftpPath, _localDownloadPath);
                                        }

                                        Logger _fileadd;
                                        int _curFolderAddID;
                                        int _curDocID;
                                        string _curModDate;
                                        string _cursize;
                                        // Imports the staged file at the workspace path; on
                                        // success the saved entry takes the new IDs, date and
                                        // size, so the next preview finds no difference.
                                        bool _suc = GlobalMethods.importdoctoPW(passedData.WorkSpaceDirectory + changedItem.RelativePath, _localDownloadPath, out _curFolderAddID, out _curDocID, out _curModDate, out _cursize, out _fileadd);

                                        //only add eneties that work
                                        if (_suc)
                                        {
                                            // The key exists because Removed and Changed items
                                            // both come from entries in the saved metadata.
                                            prevLocalData[changedItem.RelativePath].FolderID = _curFolderAddID;
                                            prevLocalData[changedItem.RelativePath].DocID = _curDocID;
                                            prevLocalData[changedItem.RelativePath].ModDate = _curModDate;
                                            prevLocalData[changedItem.RelativePath].fileSize = _cursize;
                                            _hassuccessfulchanges = true;
                                        }
                                        else
                                        {
                                        }
                                        try
                                        {
                                            // The staged copy is removed whether or not the import
                                            // worked.
                                            System.IO.File.Delete(_localDownloadPath);
                                        }
                                        catch
                                        {

                                        }
                                    }
                                    catch (Exception _ex)
                                    {
                                        AddEntrytoLog(new Logger()
                                        {
                                            Type = LogTypes.Error,
                                            BrushColor = Brushes.Red,
                                            message = "    Failed to revert file, " + changedItem.FullPath + ", Failed to download file from FTP, " + _ex.Message.ToString()
                                        });
                                    }
                                }
                                else
                                {
                                    AddEntrytoLog(new Logger()
                                    {
                                        Type = LogTypes.Error,
                                        BrushColor = Brushes.Red,
                                        message = "    Failed to revert file, " + changedItem.FullPath + ", Failed to find FTP File"
                                    });
                                }

                            }
                            else
                            {
                            }
                        }
                        else
                        {
                        }
                    }
                    else
                    {
                    }
                }
                else
                {
                    //its a folder no need to process it
                }
            }

            //save these changes to Local
            if (_hassuccessfulchanges)
            {
                // Saved only when a file was restored; the folder IDs updated in memory also reach
                // ProcessFTPChangesPW, which saves the metadata at its end in any case.
                savePrevDataPW(prevLocalData, passedData);
            }
        }

        /// <summary>
        /// Local counterpart of ProcessLocalChangesPW with the same four ordered steps: added files
        /// and then added folders are deleted with deleteLocalItem, removed folders are recreated
        /// with Directory.CreateDirectory, and restored files are downloaded straight over their
        /// workspace paths. After a successful download the saved entry takes the file's new UTC
        /// write time and size, which is what the next disk scan reads.
        /// </summary>
        public void ProcessLocalChanges(ObservableCollection<Item> LocalChanges, Dictionary<string, Item> prevLocalData, Dictionary<string, Item> curLocalData, Dictionary<string, Item> curFTPData, TabData passedData)
        {
            bool _hassuccessfulchanges = false;
            //first remove files that have been added
            foreach (var changedItem in LocalChanges)
            {
                // Added files are on disk but not in the saved metadata, so they are deleted.
                if (changedItem.ChangeType == ChangeTypes.Added && changedItem.ItemType == ItemTypes.File)
                {
                    Logger _dellogentry;
                    // FullPath here is the disk path from the workspace scan.
                    bool _curdeldoc = GlobalMethods.deleteLocalItem(changedItem.FullPath, changedItem.ItemType, out _dellogentry);
                    if (_curdeldoc)
                    {
                    }
                    else
                    {
                    }
                    AddEntrytoLog(_dellogentry);
                }
            }
            //second remove folders that are empty after prev deletion or addition
            LocalChanges = new ObservableCollection<Item>(LocalChanges.OrderByDescending(i => i.RelativePath.Length));

            foreach (var changedItem in LocalChanges)
            {
                // Added folders are deleted longest path first, after their added files are gone.
                if (changedItem.ChangeType == ChangeTypes.Added && changedItem.ItemType == ItemTypes.Folder)
                {
                    Logger _dellogentry;
                    bool _curdeldoc = GlobalMethods.deleteLocalItem(changedItem.FullPath, changedItem.ItemType, out _dellogentry);
                    if (_curdeldoc)
                    {
                    }
                    else
                    {
                    }

                    AddEntrytoLog(_dellogentry);
                }
            }

            //third make sure ordered acsendingly = just making dirs
            LocalChanges = new ObservableCollection<Item>(LocalChanges.OrderBy(i => i.RelativePath.Length));

            foreach (var changedItem in LocalChanges)
            {
                // Shortest paths first, so parent folders exist before their children.
                if (changedItem.ChangeType == ChangeTypes.Removed && changedItem.ItemType == ItemTypes.Folder)
                {
                    //dosent exist in local and must be readded
                    try
                    {
                        // CreateDirectory does nothing when the folder already exists.
                        System.IO.Directory.CreateDirectory(changedItem.FullPath);
                        AddEntrytoLog(new Logger()
                        {
                            Type = LogTypes.Message,
                            BrushColor = Brushes.White,
                            message = "    Created Folder, " + changedItem.FullPath
                        });
                    }
                    catch(Exception _ex)
                    {
                        AddEntrytoLog(new Logger()
                        {
                            Type = LogTypes.Error,
                            BrushColor = Brushes.Red,
                            message = "    Failed to create Folder, " + changedItem.FullPath
                        });
                    }
                }
            }

            foreach (var changedItem in LocalChanges)
            {
                string _ftpPath = "";
                // Downloads go straight to the workspace path, replacing the edited file; its
                // folder exists because folders were recreated first.
                string _localDownloadPath = passedData.WorkSpaceDirectory + changedItem.RelativePath;
                if (changedItem.ItemType == ItemTypes.File)
                {
                    if (changedItem.ChangeType == ChangeTypes.Removed || changedItem.ChangeType == ChangeTypes.Changed)
                    {
                        // A file no longer listed on the server is not restored and nothing is
                        // logged for it.
                        if (curFTPData.ContainsKey(changedItem.RelativePath))
                        {
                            Item _curFTPDataItem = curFTPData[changedItem.RelativePath];

                            // With HTTPS off nothing is restored and nothing is logged.
                            if (GlobalVars.useHTTPS)
                            {
                                //check for same version
                                if (changedItem.PrevCivilVersion.DisplayVersion == _curFTPDataItem.CivilVersion.DisplayVersion)
                                {
                                    _ftpPath = GlobalVars.FTPWorkSpaceLoc + changedItem.RelativePath;
                                    _ftpPath = _ftpPath.Replace('\\', '/');
                                }
                                else
                                {
                                    //search for this file in the "DownGradeVersionFiles" folder else skip

                                    //get web ref
                                    string foundversioned_relative_loc = GlobalVars.FTPWorkSpaceLoc + "DownGradeVersionFiles/" + changedItem.PrevCivilVersion.DisplayVersion + "_" + changedItem.FileName;
                                    // As in the ProjectWise revert, the older-copy listing is
                                    // fetched again for each such file.
                                    List<Item> downGradeVersionFiles = getHtmlItems(GlobalVars.FTPWebPrefix + GlobalVars.FTPDomain + GlobalVars.FTPWorkSpaceLoc + "DownGradeVersionFiles/", true);
                                    var _finditem = downGradeVersionFiles?.FirstOrDefault(z => z.FileName.ToUpper() == (changedItem.PrevCivilVersion.DisplayVersion + "_" + changedItem.FileName).ToUpper());
                                    if (_finditem != null)
                                    {
                                        _ftpPath = foundversioned_relative_loc;
                                    }
                                    else
                                    {
                                        //skip cant find file in FTP
                                    }
                                }



                                // An empty path means no copy was found, logged as a failed
                                // revert.
                                if (_ftpPath != "")
                                {
                                    try
                                    {
                                        using (var client = new WebClient())
                                        {
                                            client.DownloadFile(GlobalVars.FTPWebPrefix + GlobalVars.FTPDomain + _ftpPath, _localDownloadPath);
                                        }

                                        // The saved date is the write time the download just
                                        // produced, not the server's, so it matches the next disk
                                        // scan.
                                        prevLocalData[changedItem.RelativePath].ModDate = File.GetLastWriteTimeUtc(_localDownloadPath).ToString();
                                        prevLocalData[changedItem.RelativePath].fileSize = new System.IO.FileInfo(_localDownloadPath).Length.ToString();
                                        _hassuccessfulchanges = true;
                                        AddEntrytoLog(new Logger()
                                        {
                                            Type = LogTypes.Message,
                                            BrushColor = Brushes.White,
                                            message = "    Reverted file, " + changedItem.FullPath
                                        });
                                    }
                                    catch (Exception _ex)
                                    {
                                        AddEntrytoLog(new Logger()
                                        {
                                            Type = LogTypes.Error,
                                            BrushColor = Brushes.Red,
                                            message = "    Failed to revert file, " + changedItem.FullPath + ", Failed to download file from FTP, " + _ex.Message.ToString()
                                        });
                                    }
                                }
                                else
                                {
                                    AddEntrytoLog(new Logger()
                                    {
                                        Type = LogTypes.Error,
                                        BrushColor = Brushes.Red,
                                        message = "    Failed to revert file, " + changedItem.FullPath + ", Failed to find FTP File"
                                    });
                                }

                            }
                            else
                            {
                            }
                        }
                        else
                        {
                        }
                    }
                    else
                    {
                    }
                }
            }

            //save these changes to Local
            if (_hassuccessfulchanges)
            {
                // Overwrites FileSyncMetadata.txt in the sync directory with '|' separators.
                savePrevData(prevLocalData, passedData);
            }
        }

        /// <summary>
        /// Applies server changes to the ProjectWise Standards tree and keeps both saved metadata
        /// dictionaries in step with what actually changed. Removed files and then removed folders,
        /// longest path first, are deleted by path; added folders are created shortest path first;
        /// added and changed files that pass the version filter are downloaded to temp and
        /// imported. When the chosen version differs from the one loaded, a roll pass brings newer
        /// files back to the chosen version. Both metadata files are saved at the end whatever
        /// happened.
        /// </summary>
        public void ProcessFTPChangesPW(ObservableCollection<Item> FTPChanges, Dictionary<string, Item> prevLocalData, Dictionary<string, Item> curLocalData, Dictionary<string, Item> prevFTPData, Dictionary<string, Item> curFTPData, TabData passedData)
        {
            //first remove files that have been removed
            foreach (var changedItem in FTPChanges)
            {
                // Files removed on the server are deleted from the workspace first.
                if (changedItem.ChangeType == ChangeTypes.Removed && changedItem.ItemType == ItemTypes.File)
                {
                    Logger _dellogentry;
                    // Deletion is by workspace path and file name because server-side changes
                    // carry no IDs; only a successful delete drops the entry from both saved
                    // dictionaries, so a failed one is reported as Removed again next time.
                    bool _curdeldoc = GlobalMethods.deletePWDoc(passedData.WorkSpaceDirectory + changedItem.RelativePath, changedItem.FileName, out _dellogentry);
                    if (_curdeldoc)
                    {
                        prevLocalData.Remove(changedItem.RelativePath);
                        prevFTPData.Remove(changedItem.RelativePath);
                    }
                    else
                    {
                    }
                    AddEntrytoLog(_dellogentry);
                }
            }
            //second remove folders that have been deleted or moved
            FTPChanges = new ObservableCollection<Item>(FTPChanges.OrderByDescending(i => i.RelativePath.Length));
            foreach (var changedItem in FTPChanges)
            {
                // Folders removed on the server are deleted after their files, children before
                // parents.
                if (changedItem.ChangeType == ChangeTypes.Removed && changedItem.ItemType == ItemTypes.Folder)
                {
                    Logger _dellogentry;
                    // Deleted by path, like the files; the entry stays in both dictionaries if the
                    // delete fails.
                    bool _curdeldoc = GlobalMethods.deletePWFolder(passedData.WorkSpaceDirectory + changedItem.RelativePath, out _dellogentry);
                    if (_curdeldoc)
                    {
                        prevLocalData.Remove(changedItem.RelativePath);
                        prevFTPData.Remove(changedItem.RelativePath);
                    }
                    else
                    {
                    }
                    AddEntrytoLog(_dellogentry);
                }
            }

            //third make sure ordered acsendingly = just making dirs
            FTPChanges = new ObservableCollection<Item>(FTPChanges.OrderBy(i => i.RelativePath.Length));
            foreach (var changedItem in FTPChanges)
            {
                // Only folders new on the server are created here; files follow in the next loop.
                if (changedItem.ChangeType == ChangeTypes.Added && changedItem.ItemType == ItemTypes.Folder)
                {
                    // Any exception, such as a duplicate key on Add, skips this folder without a
                    // log entry.
                    try
                    {
                        //create these in the workspace if they dont exists already
                        Logger _curPWMakelog;
                        // A positive ID records the folder in both saved dictionaries, the server
                        // entry taken from the current metadata; otherwise nothing is recorded, so
                        // the folder is reported as Added again next sync.
                        int _curPWFolderID = GlobalMethods.createMissingPWFolder(passedData.WorkSpaceDirectory + changedItem.RelativePath, false, out _curPWMakelog);
                        if (_curPWFolderID > 0)
                        {
                            // The key is present because Added changes are built from the current
                            // server metadata.
                            Item _ItemtoModify = curFTPData[changedItem.RelativePath];
                            Item _newItem = new Item();
                            _newItem.RelativePath = _ItemtoModify.RelativePath;
                            _newItem.FullPath = passedData.WorkSpaceDirectory + _ItemtoModify.RelativePath;
                            _newItem.FullPath = _newItem.FullPath.Replace('/', '\\');
                            _newItem.isProjectWise = true;
                            _newItem.FolderID = _curPWFolderID;
                            _newItem.FileName = "";
                            _newItem.ModDate = "";
                            _newItem.ItemType = ItemTypes.Folder;
                            _newItem.fileSize = "";
                            _newItem.CivilVersion = new Models.Version();
                            prevLocalData.Add(changedItem.RelativePath, _newItem);
                            prevFTPData.Add(changedItem.RelativePath, _ItemtoModify);
                        }
                        else
                        {
                        }
                        AddEntrytoLog(_curPWMakelog);
                    }
                    catch (Exception)
                    {
                    }

                }
            }

            // Files are processed after all folder work, in ascending path order.
            foreach (var changedItem in FTPChanges)
            {
                string _ftpPath = "";

                string _tempPath = Path.GetTempPath();
                // The temp file is named by the bare file name and deleted after each import.
                _tempPath += changedItem.FileName;

                if (changedItem.ItemType == ItemTypes.File)
                {
                    if (changedItem.ChangeType == ChangeTypes.Added || changedItem.ChangeType == ChangeTypes.Changed)
                    {
                        bool _runChange = false;
                        if (changedItem.CurCivilVersion.FirstVersionNum >= passedData.CivilVersionControl.FirstVersionNum)
                        {
                            if (changedItem.CurCivilVersion.FirstVersionNum > passedData.CivilVersionControl.FirstVersionNum)
                            {
                                //do nothing
                                _runChange = false;
                            }
                            else
                            {
                                if (changedItem.CurCivilVersion.SecondVersionNum >= passedData.CivilVersionControl.SecondVersionNum)
                                {
                                    if (changedItem.CurCivilVersion.SecondVersionNum > passedData.CivilVersionControl.SecondVersionNum)
                                    {
                                        //do nothing
                                        _runChange = false;
                                    }
                                    else
                                    {
                                        if (changedItem.CurCivilVersion.ThirdVersionNum >= passedData.CivilVersionControl.ThirdVersionNum)
                                        {
                                            if (changedItem.CurCivilVersion.ThirdVersionNum > passedData.CivilVersionControl.ThirdVersionNum)
                                            {
                                                //do nothing
                                                _runChange = false;
                                            }
                                            else
                                            {
                                                if (changedItem.CurCivilVersion.FourthVersionNum > passedData.CivilVersionControl.FourthVersionNum)
                                                {
                                                    //do nothing
                                                    _runChange = false;
                                                }
                                                else
                                                {
                                                    _runChange = true;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            _runChange = true;
                                        }
                                    }
                                }
                                else
                                {
                                    _runChange = true;
                                }
                            }
                        }
                        else
                        {
                            _runChange = true;
                        }

                        if (_runChange)
                        {
                            // With HTTPS off nothing is downloaded and nothing is logged for the
                            // file.
                            if (GlobalVars.useHTTPS)
                            {
                                // The server path is built from the relative key with forward
                                // slashes.
                                _ftpPath = GlobalVars.FTPWorkSpaceLoc + changedItem.RelativePath;
                                _ftpPath = _ftpPath.Replace('\\', '/');

                                try
                                {
                                    using (var client = new WebClient())
                                    {
                                        client.DownloadFile(GlobalVars.FTPWebPrefix + GlobalVars.FTPDomain + _ftpPath, _tempPath);
                                    }

                                    Logger _fileadd;
                                    int _curFolderAddID;
                                    int _curDocID;
                                    string _curModDate;
                                    string _cursize;
                                    // On success the workspace entry takes the import's IDs, date
                                    // and size, and the server entry is copied from the current
                                    // metadata, so the next preview sees no server change for it.
                                    bool _suc = GlobalMethods.importdoctoPW(passedData.WorkSpaceDirectory + changedItem.RelativePath, _tempPath, out _curFolderAddID, out _curDocID, out _curModDate, out _cursize, out _fileadd);

                                    //only add eneties that work
                                    if (_suc)
                                    {
                                        // The current server entry supplies the file name and
                                        // version recorded for the workspace entry.
                                        Item _ItemtoModify = curFTPData[changedItem.RelativePath];

                                        Item _newItem = new Item();
                                        _newItem.RelativePath = _ItemtoModify.RelativePath;
                                        _newItem.FullPath = passedData.WorkSpaceDirectory + _ItemtoModify.RelativePath;
                                        _newItem.FullPath = _newItem.FullPath.Replace('/', '\\');
                                        _newItem.isProjectWise = true;
                                        _newItem.FolderID = _curFolderAddID;
                                        _newItem.DocID = _curDocID;
                                        _newItem.FileName = _ItemtoModify.FileName;
                                        _newItem.ModDate = _curModDate;
                                        _newItem.ItemType = ItemTypes.File;
                                        _newItem.fileSize = _cursize;
                                        _newItem.CivilVersion = _ItemtoModify.CivilVersion;


                                        // Added entries are inserted into both dictionaries and
                                        // Changed entries overwrite their old values.
                                        if (changedItem.ChangeType == ChangeTypes.Added)
                                        {
                                            prevLocalData.Add(changedItem.RelativePath, _newItem);
                                            prevFTPData.Add(changedItem.RelativePath, _ItemtoModify);
                                        }
                                        else
                                        {
                                            prevLocalData[changedItem.RelativePath] = _newItem;
                                            prevFTPData[changedItem.RelativePath] = _ItemtoModify;
                                        }
                                    }
                                    else
                                    {
                                    }
                                    AddEntrytoLog(_fileadd);
                                    try
                                    {
                                        // The temp copy is removed whether or not the import
                                        // worked.
                                        System.IO.File.Delete(_tempPath);
                                    }
                                    catch
                                    {
                                    }
                                }
                                catch (Exception _ex)
                                {
                                    AddEntrytoLog(new Logger()
                                    {
                                        Type = LogTypes.Error,
                                        BrushColor = Brushes.Red,
                                        message = "    Failed to update/add file, " + changedItem.RelativePath + ", Failed to download file from FTP, " + _ex.Message.ToString()
                                    });
                                }
                            }
                            else
                            {
                            }
                        }
                        else
                        {
                            // A held-back file keeps its old saved entries or has none, so it is
                            // offered again on every sync until the chosen version allows it.
                            AddEntrytoLog(new Logger()
                            {
                                Type = LogTypes.Message,
                                BrushColor = Brushes.Orange,
                                message = "    Version Control is preventing updating/adding file, " + changedItem.RelativePath
                            });
                        }
                    }
                    else
                    {
                    }
                }
            }


            // Set when any file cannot be rolled; it blocks writing the new version to
            // SetUpInfo.xml.
            bool _hasfailedroll = false;
            // The roll pass runs only when the chosen version differs from the one loaded from
            // SetUpInfo.xml.
            if (passedData.prevCivilVersionControl.DisplayVersion == passedData.CivilVersionControl.DisplayVersion)
            {
                //nothing to downgrade/upgrade
            }
            else
            {

                //downgrade process
                UpdateProgressBar("Applying Version Control Changes...");

                AddEntrytoLog(new Logger()
                {
                    Type = LogTypes.Message,
                    BrushColor = Brushes.White,
                    message = "    Applying Version Control Changes"
                });

                //if prev items is higher than current items , downgrade the item
                for (int i = prevLocalData.Count - 1; i >= 0; i--)
                {
                    // Each step reads one entry by position with ElementAt, walking from the last
                    // index down.
                    KeyValuePair<string, Item> previtem = prevLocalData.ElementAt(i);

                    // Entries with no version, such as folders and files whose version is unknown,
                    // are never rolled.
                    if (previtem.Value.CivilVersion.DisplayVersion == "")
                    {
                        //dont downgrade this item
                    }
                    else
                    {
                        bool _isdowngrade = false;
                        if (previtem.Value.CivilVersion.FirstVersionNum <= passedData.CivilVersionControl.FirstVersionNum)
                        {
                            if (previtem.Value.CivilVersion.FirstVersionNum < passedData.CivilVersionControl.FirstVersionNum)
                            {
                                _isdowngrade = false;
                            }
                            else
                            {
                                if (previtem.Value.CivilVersion.SecondVersionNum <= passedData.CivilVersionControl.SecondVersionNum)
                                {
                                    if (previtem.Value.CivilVersion.SecondVersionNum < passedData.CivilVersionControl.SecondVersionNum)
                                    {
                                        _isdowngrade = false;
                                    }
                                    else
                                    {
                                        if (previtem.Value.CivilVersion.ThirdVersionNum <= passedData.CivilVersionControl.ThirdVersionNum)
                                        {
                                            if (previtem.Value.CivilVersion.ThirdVersionNum < passedData.CivilVersionControl.ThirdVersionNum)
                                            {
                                                _isdowngrade = false;
                                            }
                                            else
                                            {
                                                if (previtem.Value.CivilVersion.FourthVersionNum <= passedData.CivilVersionControl.FourthVersionNum)
                                                {
                                                    _isdowngrade = false;
                                                }
                                                else
                                                {
                                                    _isdowngrade = true;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            _isdowngrade = true;
                                        }
                                    }
                                }
                                else
                                {
                                    _isdowngrade = true;
                                }
                            }
                        }
                        else
                        {
                            _isdowngrade = true;
                        }

                        if (_isdowngrade)
                        {
                            // With HTTPS off nothing is rolled and the file does not count as
                            // failed.
                            if (GlobalVars.useHTTPS)
                            {
                                //check if exists
                                string foundversioned_relative_loc = GlobalVars.FTPWorkSpaceLoc + previtem.Value.RelativePath;
                                foundversioned_relative_loc = foundversioned_relative_loc.Replace('\\', '/');

                                //get default exists
                                string Downgradable_file_loc = "";
                                bool _filefound = false;
                                Models.Version _foundversion = new Models.Version();
                                // The DownGradeVersionFiles listing is fetched recursively for
                                // each file being rolled; a null listing marks the roll as failed
                                // and moves on.
                                List<Item> _ftpitem = getHtmlItems(GlobalVars.FTPWebPrefix + GlobalVars.FTPDomain + GlobalVars.FTPWorkSpaceLoc + "DownGradeVersionFiles/", true);
                                if (_ftpitem == null)
                                {
                                    _hasfailedroll = true;
                                    AddEntrytoLog(new Logger()
                                    {
                                        Type = LogTypes.Error,
                                        BrushColor = Brushes.Red,
                                        message = "    Failed to update/add file, " + previtem.Value.RelativePath + ", Failed to list the DownGradeVersionFiles folder on FTP"
                                    });
                                    continue;
                                }

                                // Becomes true at the chosen version, so versions newer than it
                                // are never searched.
                                bool _hitFound = false;
                                // Versions are tried from newest to oldest, starting at the chosen
                                // one: with 10.08, 10.10 and 10.12 available and 10.10 chosen, it
                                // looks for 10.10_<name> and then 10.08_<name>, stopping at the
                                // first found.
                                foreach (Models.Version curVersion in Enumerable.Reverse(passedData.AvailableVersions))
                                {
                                    if (!_hitFound)
                                    {
                                        if (curVersion.DisplayVersion == passedData.CivilVersionControl.DisplayVersion)
                                        {
                                            _hitFound = true;
                                        }
                                    }

                                    if (_hitFound)
                                    {
                                        Downgradable_file_loc = GlobalVars.FTPWorkSpaceLoc + "DownGradeVersionFiles/" + curVersion.DisplayVersion + "_" + previtem.Value.FileName;
                                        var _findFTPItem = _ftpitem.FirstOrDefault(z => z.FileName.ToUpper() == (curVersion.DisplayVersion + "_" + previtem.Value.FileName).ToUpper());
                                        // The match compares file names only, case-insensitively,
                                        // wherever the file sits in the listing.
                                        if (_findFTPItem != null)
                                        {
                                            _foundversion = curVersion;
                                            foundversioned_relative_loc = Downgradable_file_loc;
                                            _filefound = true;
                                            break;
                                        }
                                        else
                                        {

                                        }
                                    }

                                }
                                // The fallback is a copy named _<name> with no version;
                                // _foundversion stays empty, so the entry is saved without a
                                // version and later roll passes skip it.
                                if (!_filefound)
                                {
                                    Downgradable_file_loc = GlobalVars.FTPWorkSpaceLoc + "DownGradeVersionFiles/" + "_" + previtem.Value.FileName;
                                    var _findFTPItem = _ftpitem.FirstOrDefault(z => z.FileName.ToUpper() == ("_" + previtem.Value.FileName).ToUpper());
                                    if (_findFTPItem != null)
                                    {
                                        foundversioned_relative_loc = Downgradable_file_loc;
                                        _filefound = true;
                                    }
                                    else
                                    {

                                    }
                                }

                                if (_filefound)
                                {
                                    // The older copy is staged in temp under the file's bare name.
                                    string _Downgraded_file_path = Path.GetTempPath();
                                    _Downgraded_file_path += previtem.Value.FileName;

                                    try
                                    {
                                        using (var client = new WebClient())
                                        {
                                            // Downloaded from the location the search picked.
                                            client.DownloadFile(GlobalVars.FTPWebPrefix + GlobalVars.FTPDomain + foundversioned_relative_loc, _Downgraded_file_path);
                                        }

                                        Logger _fileadd;
                                        int _curFolderAddID;
                                        int _curDocID;
                                        string _curModDate;
                                        string _cursize;
                                        // The older copy is imported at the workspace path; on
                                        // success the saved entry takes its date, size and the
                                        // found version, while its IDs stay as they were.
                                        bool _suc = GlobalMethods.importdoctoPW(passedData.WorkSpaceDirectory + previtem.Value.RelativePath, _Downgraded_file_path, out _curFolderAddID, out _curDocID, out _curModDate, out _cursize, out _fileadd);

                                        //only add eneties that work                                    
                                        if (_suc)
                                        {
                                            previtem.Value.ModDate = _curModDate;
                                            previtem.Value.fileSize = _cursize;
                                            previtem.Value.CivilVersion = _foundversion;
                                        }
                                        else
                                        {
                                        }
                                        AddEntrytoLog(_fileadd);
                                        try
                                        {
                                            System.IO.File.Delete(_Downgraded_file_path);
                                        }
                                        catch
                                        {

                                        }

                                    }
                                    catch (Exception _ex)
                                    {
                                        _hasfailedroll = true;
                                        AddEntrytoLog(new Logger()
                                        {
                                            Type = LogTypes.Error,
                                            BrushColor = Brushes.Red,
                                            message = "    Failed to update/add file, " + previtem.Value.RelativePath + ", Failed to download file from FTP, " + _ex.Message.ToString()
                                        });
                                    }
                                }
                                else
                                {
                                    Logger _dellogentry;
                                    // With no older copy available, the document is deleted and
                                    // its entry dropped; a failed delete marks the roll as failed.
                                    bool _curdeldoc = GlobalMethods.deletePWDoc(passedData.WorkSpaceDirectory + previtem.Value.RelativePath, previtem.Value.FileName, out _dellogentry);
                                    
                                    if (_curdeldoc)
                                    {
                                        // Only the workspace entry is removed; the server entry
                                        // stays, so the file is not reported as a server change.
                                        prevLocalData.Remove(previtem.Value.RelativePath);
                                    }
                                    else
                                    {
                                        _hasfailedroll = true;
                                    }
                                    
                                    AddEntrytoLog(_dellogentry);
                                }
                            }
                            else
                            {
                            }
                        }
                        else
                        {
                        }

                    }
                }
                // The new version is written to SetUpInfo.xml only when no file failed to roll;
                // otherwise the file keeps the version it had.
                if (!_hasfailedroll)
                {
                    //update the setup file to new version control
                    UpdateProgressBar("Update setup file for new version control");
                    // Selects the sync folder's documents to find the setup file.
                    int _projectDocCount = ODOTPWWrappers.PWWrappers.aaApi_SelectDocumentsByProjectId(passedData.WorkSpaceSyncPWFolderID);
                    if (_projectDocCount > 0)
                    {
                        for (int _curDocIndex = 0; _curDocIndex <= _projectDocCount - 1; _curDocIndex++)
                        {
                            int _isDocDeleted = ODOTPWWrappers.PWWrappers.aaApi_GetDocumentNumericProperty(18, _curDocIndex);

                            if (_isDocDeleted == 0)
                            {
                                var curDocFileName = ODOTPWWrappers.PWWrappers.aaApi_GetDocumentStringProperty((int)ODOTPWWrappers.PWDocProperty.WSDM_VERSIONED_FILE_NAME, _curDocIndex);
                                // Matched case-insensitively, as in the other document scans.
                                if (curDocFileName.ToUpper() == "SetUpInfo.xml".ToUpper())
                                {
                                    int _curDocID = ODOTPWWrappers.PWWrappers.aaApi_GetDocumentNumericProperty((int)ODOTPWWrappers.PWDocProperty.DM_DOCNUM, _curDocIndex);
                                    StringBuilder _filepath = new StringBuilder(1024);
                                    // Unlike the read-only lookups, the setup file is checked out
                                    // so the edit can be checked back in.
                                    bool _ch = ODOTPWWrappers.PWWrappers.aaApi_CheckOutDocument(passedData.WorkSpaceSyncPWFolderID, _curDocID, null, _filepath, 1024);
                                    if (_ch)
                                    {
                                        // The checked-out copy is edited in place and saved before
                                        // check-in.
                                        XmlDocument doc = new XmlDocument();
                                        doc.Load(_filepath.ToString());
                                        // A missing element is logged as a missing file and
                                        // nothing is saved.
                                        System.Xml.XmlNode node = doc.SelectSingleNode("/OHDOTCEv02WorkSpaceInfo/CivilVersionControl");
                                        if (node != null)
                                        {
                                            // Version.ToString gives the N~a.b.c.d form the loader
                                            // reads back, e.g. 3~10.12.1.0.
                                            node.InnerText = passedData.CivilVersionControl.ToString();
                                            doc.Save(_filepath.ToString());
                                            // Check-in returns the edited copy to the sync folder;
                                            // its result is only logged.
                                            bool _ci = ODOTPWWrappers.PWWrappers.aaApi_CheckInDocument(passedData.WorkSpaceSyncPWFolderID, _curDocID);
                                            if (_ci)
                                            {
                                                AddEntrytoLog(new Logger()
                                                {
                                                    Type = LogTypes.Message,
                                                    BrushColor = Brushes.White,
                                                    message = "    Updated setup file for new version control"
                                                });
                                            }
                                            else
                                            {
                                                // The last error text is read right after the failed
                                                // check-in.
                                                string _detailmsg = ODOTPWWrappers.PWWrappers.aaApi_GetLastErrorMessage() + "; " + ODOTPWWrappers.PWWrappers.aaApi_GetLastErrorDetail();
                                                AddEntrytoLog(new Logger()
                                                {
                                                    Type = LogTypes.Error,
                                                    BrushColor = Brushes.Red,
                                                    message = "    Failed to update setup file for new version control, Failed to check file back in, " + _detailmsg
                                                });
                                            }

                                        }
                                        else
                                        {
                                            AddEntrytoLog(new Logger()
                                            {
                                                Type = LogTypes.Error,
                                                BrushColor = Brushes.Red,
                                                message = "    Failed to update setup file for new version control, Failed to find flie"
                                            });
                                        }
                                    }
                                    else
                                    {
                                        string _detailmsg = ODOTPWWrappers.PWWrappers.aaApi_GetLastErrorMessage() + "; " + ODOTPWWrappers.PWWrappers.aaApi_GetLastErrorDetail();
                                        AddEntrytoLog(new Logger()
                                        {
                                            Type = LogTypes.Error,
                                            BrushColor = Brushes.Red,
                                            message = "    Failed to update setup file for new version control, Failed to check out file, " + _detailmsg
                                        });
                                    }
                                    // Stops at the first SetUpInfo.xml, whether or not the update
                                    // worked.
                                    break;
                                }

                            }
                            else
                            {
                                //file is deleted skip
                            }
                        }


                    }
                    else
                    {
                        // An empty sync folder is reported as a missing setup file.
                        AddEntrytoLog(new Logger()
                        {
                            Type = LogTypes.Error,
                            BrushColor = Brushes.Red,
                            message = "    Failed to update setup file for new version control, failed to find set up file"
                        });
                    }
                }
                else
                {
                    // The log says why the setup file still holds the old version.
                    AddEntrytoLog(new Logger()
                    {
                        Type = LogTypes.Error,
                        BrushColor = Brushes.Red,
                        message = "    Specified Version Control change was not saved since atleast one file failed to downgrade"
                    });
                }
                
            }


            //now save the prevLocalData
            savePrevDataPW(prevLocalData, passedData);
            // Both metadata files are replaced even when nothing changed, each written from the
            // in-memory dictionaries with '|' separators.
            savePrevFTPDataPW(prevFTPData, passedData);
        }

        /// <summary>
        /// Local counterpart of ProcessFTPChangesPW with the same steps and the same version
        /// filter: deletes by workspace path with deleteLocalItem, creates folders with
        /// Directory.CreateDirectory and downloads files straight over their workspace paths. Saved
        /// workspace entries record the downloaded file's UTC write time and size, server entries
        /// are copied from the current metadata, and a version change is written to SetUpInfo.xml
        /// in the sync directory.
        /// </summary>
        public void ProcessFTPChanges(ObservableCollection<Item> FTPChanges, Dictionary<string, Item> prevLocalData, Dictionary<string, Item> curLocalData, Dictionary<string, Item> prevFTPData, Dictionary<string, Item> curFTPData, TabData passedData)
        {
            //first remove files that have been removed
            foreach (var changedItem in FTPChanges)
            {
                if (changedItem.ChangeType == ChangeTypes.Removed && changedItem.ItemType == ItemTypes.File)
                {
                    Logger _dellogentry;
                    // Only a successful delete drops the entry from both saved dictionaries.
                    bool _curdeldoc = GlobalMethods.deleteLocalItem(passedData.WorkSpaceDirectory + changedItem.RelativePath, changedItem.ItemType, out _dellogentry);
                    if (_curdeldoc)
                    {
                        prevLocalData.Remove(changedItem.RelativePath);
                        prevFTPData.Remove(changedItem.RelativePath);
                    }
                    else
                    {
                    }
                    AddEntrytoLog(_dellogentry);
                }
            }
            //second remove folders that have been deleted or moved
            FTPChanges = new ObservableCollection<Item>(FTPChanges.OrderByDescending(i => i.RelativePath.Length));
            foreach (var changedItem in FTPChanges)
            {
                if (changedItem.ChangeType == ChangeTypes.Removed && changedItem.ItemType == ItemTypes.Folder)
                {
                    Logger _dellogentry;
                    // Folders go longest path first, so children are deleted before their parents.
                    bool _curdeldoc = GlobalMethods.deleteLocalItem(passedData.WorkSpaceDirectory + changedItem.RelativePath, changedItem.ItemType, out _dellogentry);
                    if (_curdeldoc)
                    {
                        prevLocalData.Remove(changedItem.RelativePath);
                        prevFTPData.Remove(changedItem.RelativePath);
                    }
                    else
                    {
                    }
                    AddEntrytoLog(_dellogentry);
                }
            }

            //third make sure ordered acsendingly = just making dirs
            FTPChanges = new ObservableCollection<Item>(FTPChanges.OrderBy(i => i.RelativePath.Length));
            foreach (var changedItem in FTPChanges)
            {
                // New server folders are created shortest path first, before any file is
                // downloaded into them.
                if (changedItem.ChangeType == ChangeTypes.Added && changedItem.ItemType == ItemTypes.Folder)
                {
                    // CreateDirectory succeeds for an existing folder; any exception, including a
                    // duplicate key on Add, is logged as a failed folder creation.
                    try
                    {
                        //create these in the workspace if they dont exists already
                        System.IO.Directory.CreateDirectory(passedData.WorkSpaceDirectory + changedItem.RelativePath);
                        // The key is present because Added changes come from the current server
                        // metadata.
                        Item _ItemtoModify = curFTPData[changedItem.RelativePath];
                        Item _newItem = new Item();
                        _newItem.RelativePath = _ItemtoModify.RelativePath;
                        _newItem.FullPath = passedData.WorkSpaceDirectory + _ItemtoModify.RelativePath;
                        _newItem.FullPath = _newItem.FullPath.Replace('/', '\\');
                        _newItem.FileName = "";
                        _newItem.ModDate = "";
                        _newItem.ItemType = ItemTypes.Folder;
                        _newItem.fileSize = "";
                        _newItem.CivilVersion = new Models.Version();
                        prevLocalData.Add(changedItem.RelativePath, _newItem);
                        prevFTPData.Add(changedItem.RelativePath, _ItemtoModify);
                        AddEntrytoLog(new Logger()
                        {
                            Type = LogTypes.Message,
                            BrushColor = Brushes.White,
                            message = "    Created folder, " + changedItem.RelativePath
                        });
                    }
                    catch (Exception _ex)
                    {
                        AddEntrytoLog(new Logger()
                        {
                            Type = LogTypes.Error,
                            BrushColor = Brushes.Red,
                            message = "    Failed to create folder, " + changedItem.RelativePath + ", Unforseen error: " + _ex.Message.ToString()
                        });
                    }

                }
            }

            foreach (var changedItem in FTPChanges)
            {
                string _ftpPath = "";
                // The download target is the workspace path, and the download replaces any file
                // there.
                string _localDownloadPath = passedData.WorkSpaceDirectory + changedItem.RelativePath;
                if (changedItem.ItemType == ItemTypes.File)
                {
                    // Removed files were handled in the first loop; only Added and Changed are
                    // fetched here.
                    if (changedItem.ChangeType == ChangeTypes.Added || changedItem.ChangeType == ChangeTypes.Changed)
                    {
                        bool _runChange = false;
                        // Same version filter as the ProjectWise method: apply only when the
                        // file's new version is at or below the chosen one.
                        if (changedItem.CurCivilVersion.FirstVersionNum >= passedData.CivilVersionControl.FirstVersionNum)
                        {
                            if (changedItem.CurCivilVersion.FirstVersionNum > passedData.CivilVersionControl.FirstVersionNum)
                            {
                                //do nothing
                                _runChange = false; 
                            }
                            else
                            {
                                if (changedItem.CurCivilVersion.SecondVersionNum >= passedData.CivilVersionControl.SecondVersionNum)
                                {
                                    if (changedItem.CurCivilVersion.SecondVersionNum > passedData.CivilVersionControl.SecondVersionNum)
                                    {
                                        //do nothing
                                        _runChange = false;
                                    }
                                    else
                                    {
                                        if (changedItem.CurCivilVersion.ThirdVersionNum >= passedData.CivilVersionControl.ThirdVersionNum)
                                        {
                                            if (changedItem.CurCivilVersion.ThirdVersionNum > passedData.CivilVersionControl.ThirdVersionNum)
                                            {
                                                //do nothing
                                                _runChange = false;
                                            }
                                            else
                                            {
                                                if (changedItem.CurCivilVersion.FourthVersionNum > passedData.CivilVersionControl.FourthVersionNum)
                                                {
                                                    //do nothing
                                                    _runChange = false;
                                                }
                                                else
                                                {
                                                    _runChange = true;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            _runChange = true;
                                        }
                                    }
                                }
                                else
                                {
                                    _runChange = true;
                                }
                            }
                        }
                        else
                        {
                            _runChange = true;
                        }

                        if (_runChange)
                        {
                            if (GlobalVars.useHTTPS)
                            {
                                // The server path is built from the key with forward slashes.
                                _ftpPath = GlobalVars.FTPWorkSpaceLoc + changedItem.RelativePath;
                                _ftpPath = _ftpPath.Replace('\\', '/');
                                try
                                {
                                    using (var client = new WebClient())
                                    {
                                        client.DownloadFile(GlobalVars.FTPWebPrefix + GlobalVars.FTPDomain + _ftpPath, _localDownloadPath);
                                    }

                                    // The current server entry supplies the file name and version
                                    // recorded below.
                                    Item _ItemtoModify = curFTPData[changedItem.RelativePath];
                                    Item _newItem = new Item();
                                    _newItem.RelativePath = _ItemtoModify.RelativePath;
                                    _newItem.FullPath = passedData.WorkSpaceDirectory + _ItemtoModify.RelativePath;
                                    _newItem.FullPath = _newItem.FullPath.Replace('/', '\\');
                                    _newItem.FileName = _ItemtoModify.FileName;
                                    // The saved date and size are read back from disk after the
                                    // download, so they match what the next scan reports.
                                    _newItem.ModDate = File.GetLastWriteTimeUtc(_newItem.FullPath).ToString();
                                    _newItem.ItemType = ItemTypes.File;
                                    _newItem.fileSize = new System.IO.FileInfo(_newItem.FullPath).Length.ToString();
                                    _newItem.CivilVersion = _ItemtoModify.CivilVersion;

                                    // Added entries are inserted into both dictionaries, Changed
                                    // entries overwritten.
                                    if (changedItem.ChangeType == ChangeTypes.Added)
                                    {
                                        prevLocalData.Add(changedItem.RelativePath, _newItem);
                                        prevFTPData.Add(changedItem.RelativePath, _ItemtoModify);
                                        AddEntrytoLog(new Logger()
                                        {
                                            Type = LogTypes.Message,
                                            BrushColor = Brushes.White,
                                            message = "    Added file, " + changedItem.RelativePath
                                        });
                                    }
                                    else
                                    {
                                        prevLocalData[changedItem.RelativePath] = _newItem;
                                        prevFTPData[changedItem.RelativePath] = _ItemtoModify;
                                        AddEntrytoLog(new Logger()
                                        {
                                            Type = LogTypes.Message,
                                            BrushColor = Brushes.White,
                                            message = "    Updated file, " + changedItem.RelativePath
                                        });
                                    }

                                }
                                catch (Exception _ex)
                                {
                                    AddEntrytoLog(new Logger()
                                    {
                                        Type = LogTypes.Error,
                                        BrushColor = Brushes.Red,
                                        message = "    Failed to update/add file, " + changedItem.RelativePath + ", Failed to download file from FTP, " + _ex.Message.ToString()
                                    });
                                }
                            }
                            else
                            {
                            }
                        }
                        else
                        {
                            AddEntrytoLog(new Logger()
                            {
                                Type = LogTypes.Message,
                                BrushColor = Brushes.Orange,
                                message = "    Version Control is preventing updating/adding file, " + changedItem.RelativePath
                            });
                        }
                    }
                    else
                    {
                    }
                }
            }
            

            // Set when any file cannot be rolled; it blocks the SetUpInfo.xml update.
            bool _hasfailedroll = false;
            // The roll pass runs only when the chosen version differs from the loaded one.
            if(passedData.prevCivilVersionControl.DisplayVersion == passedData.CivilVersionControl.DisplayVersion)
            {
                //nothing to downgrade/upgrade
            }
            else
            {
                
                //downgrade process
                UpdateProgressBar("Applying Version Control Changes...");
                
                AddEntrytoLog(new Logger()
                {
                    Type = LogTypes.Message,
                    BrushColor = Brushes.White,
                    message = "    Applying Version Control Changes"
                });

                    //if prev items is higher than current items , downgrade the item
                    for(int i = prevLocalData.Count - 1; i >= 0; i--)
                    {
                        // Entries are read by position from the last index down, as in the
                        // ProjectWise roll.
                        KeyValuePair<string, Item> previtem = prevLocalData.ElementAt(i);

                        if (previtem.Value.CivilVersion.DisplayVersion == "")
                        {
                            //dont downgrade this item
                        }
                        else
                        {
                            bool _isdowngrade = false;
                            // Same rule as the ProjectWise roll: only entries whose saved version
                            // is above the chosen version are rolled.
                            if (previtem.Value.CivilVersion.FirstVersionNum <= passedData.CivilVersionControl.FirstVersionNum)
                            {
                                if (previtem.Value.CivilVersion.FirstVersionNum < passedData.CivilVersionControl.FirstVersionNum)
                                {
                                    _isdowngrade = false;
                                }
                                else
                                {
                                    if (previtem.Value.CivilVersion.SecondVersionNum <= passedData.CivilVersionControl.SecondVersionNum)
                                    {
                                        if (previtem.Value.CivilVersion.SecondVersionNum < passedData.CivilVersionControl.SecondVersionNum)
                                        {
                                            _isdowngrade = false;
                                        }
                                        else
                                        {
                                            if (previtem.Value.CivilVersion.ThirdVersionNum <= passedData.CivilVersionControl.ThirdVersionNum)
                                            {
                                                if (previtem.Value.CivilVersion.ThirdVersionNum < passedData.CivilVersionControl.ThirdVersionNum)
                                                {
                                                    _isdowngrade = false;
                                                }
                                                else
                                                {
                                                    if (previtem.Value.CivilVersion.FourthVersionNum <= passedData.CivilVersionControl.FourthVersionNum)
                                                    {
                                                        _isdowngrade = false;
                                                    }
                                                    else
                                                    {
                                                        _isdowngrade = true;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                _isdowngrade = true;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        _isdowngrade = true;
                                    }
                                }
                            }
                            else
                            {
                                _isdowngrade = true;
                            }
                            
                            if (_isdowngrade)
                            {
                                // With HTTPS off nothing is rolled and nothing counts as failed.
                                if (GlobalVars.useHTTPS)
                                {
                                    //check if exists
                                    string foundversioned_relative_loc = GlobalVars.FTPWorkSpaceLoc + previtem.Value.RelativePath;
                                    foundversioned_relative_loc = foundversioned_relative_loc.Replace('\\', '/');
                                    
                                    //get default exists
                                    string Downgradable_file_loc = "";
                                    bool _filefound = false;
                                    Models.Version _foundversion = new Models.Version();
                                    // Listing and version search work exactly as in the
                                    // ProjectWise roll, newest version first from the chosen one
                                    // down, then the unversioned _<name> copy.
                                    List<Item> _ftpitem = getHtmlItems(GlobalVars.FTPWebPrefix + GlobalVars.FTPDomain + GlobalVars.FTPWorkSpaceLoc + "DownGradeVersionFiles/", true);
                                    if (_ftpitem == null)
                                    {
                                        _hasfailedroll = true;
                                        AddEntrytoLog(new Logger()
                                        {
                                            Type = LogTypes.Error,
                                            BrushColor = Brushes.Red,
                                            message = "    Failed to update/add file, " + previtem.Value.RelativePath + ", Failed to list the DownGradeVersionFiles folder on FTP"
                                        });
                                        continue;
                                    }
                                    
                                    bool _hitFound = false;
                                    // Versions above the chosen one are passed over until the
                                    // chosen version is reached.
                                    foreach (Models.Version curVersion in Enumerable.Reverse(passedData.AvailableVersions))
                                    {
                                        if(!_hitFound)
                                        {
                                            if (curVersion.DisplayVersion == passedData.CivilVersionControl.DisplayVersion)
                                            {
                                                _hitFound = true;
                                            }
                                        }

                                        if(_hitFound)
                                        {
                                            Downgradable_file_loc = GlobalVars.FTPWorkSpaceLoc + "DownGradeVersionFiles/" + curVersion.DisplayVersion + "_" + previtem.Value.FileName;
                                            var _findFTPItem = _ftpitem.FirstOrDefault(z => z.FileName.ToUpper() == (curVersion.DisplayVersion + "_" + previtem.Value.FileName).ToUpper());
                                            if (_findFTPItem != null)
                                            {
                                                _foundversion = curVersion;
                                                foundversioned_relative_loc = Downgradable_file_loc;
                                                _filefound = true;
                                                break;
                                            }
                                            else
                                            {

                                            }
                                        }
                                        
                                    }
                                    // The fallback leaves _foundversion empty, so the entry loses
                                    // its version.
                                    if(!_filefound)
                                    {
                                        Downgradable_file_loc = GlobalVars.FTPWorkSpaceLoc + "DownGradeVersionFiles/" + "_" + previtem.Value.FileName;
                                        var _findFTPItem = _ftpitem.FirstOrDefault(z => z.FileName.ToUpper() == ("_" + previtem.Value.FileName).ToUpper());
                                        if (_findFTPItem != null)
                                        {
                                            foundversioned_relative_loc = Downgradable_file_loc;
                                            _filefound = true;
                                        }
                                        else
                                        {

                                        }
                                    }

                                    if(_filefound)
                                    {
                                        //download file and overwrite local file
                                        try
                                        {
                                            using (var client = new WebClient())
                                            {
                                                // The older copy is written straight over the
                                                // entry's FullPath, which comes from the saved
                                                // metadata.
                                                client.DownloadFile(GlobalVars.FTPWebPrefix + GlobalVars.FTPDomain + foundversioned_relative_loc, previtem.Value.FullPath);
                                            }

                                            // Date and size are read back from disk after the
                                            // download, matching the next scan.
                                            previtem.Value.ModDate = File.GetLastWriteTimeUtc(previtem.Value.FullPath).ToString();
                                            previtem.Value.fileSize = new System.IO.FileInfo(previtem.Value.FullPath).Length.ToString();
                                            previtem.Value.CivilVersion = _foundversion;
                                            AddEntrytoLog(new Logger()
                                            {
                                                Type = LogTypes.Message,
                                                BrushColor = Brushes.White,
                                                message = "    updated/added file, " + previtem.Value.RelativePath
                                            });
                                        }
                                        catch(Exception _ex)
                                        {
                                            _hasfailedroll = true;
                                            AddEntrytoLog(new Logger()
                                            {
                                                Type = LogTypes.Error,
                                                BrushColor = Brushes.Red,
                                                message = "    Failed to update/add file, " + previtem.Value.RelativePath + ", Failed to download file from FTP, " + _ex.Message.ToString()
                                            });
                                        }
                                    }
                                    else
                                    {
                                        Logger _dlog;
                                        // No older copy: the local file or folder is deleted and
                                        // its entry dropped; a failed delete blocks the
                                        // SetUpInfo.xml update.
                                        bool _suc = GlobalMethods.deleteLocalItem(previtem.Value.FullPath, previtem.Value.ItemType, out _dlog);
                                        if (_suc)
                                        {
                                            prevLocalData.Remove(previtem.Value.RelativePath);
                                        }
                                        else
                                        {
                                            _hasfailedroll = true;
                                        }
                                        AddEntrytoLog(_dlog);
                                    }
                                }
                                else
                                {
                                }
                            }
                            else
                            {
                            }

                        }
                    }
                    // Written only when every roll succeeded.
                    if(!_hasfailedroll)
                    {
                        //update the setup file to new version control
                        UpdateProgressBar("Update setup file for new version control");
                         
                        XmlDocument doc = new XmlDocument();
                        // Edits the CivilVersionControl element of SetUpInfo.xml in the sync
                        // directory in place.
                        doc.Load(passedData.WorkSpaceSyncDirectory + "SetUpInfo.xml");
                        System.Xml.XmlNode node = doc.SelectSingleNode("/OHDOTCEv02WorkSpaceInfo/CivilVersionControl");
                        // A missing element is logged and the file is left as it was.
                        if (node != null)
                        {
                            node.InnerText = passedData.CivilVersionControl.ToString();
                            doc.Save(passedData.WorkSpaceSyncDirectory + "SetUpInfo.xml");
                            AddEntrytoLog(new Logger()
                            {
                                Type = LogTypes.Message,
                                BrushColor = Brushes.White,
                                message = "    Updated setup file for new version control"
                            });
                        }
                        else
                        {
                            AddEntrytoLog(new Logger()
                            {
                                Type = LogTypes.Error,
                                BrushColor = Brushes.Red,
                                message = "    Failed to update setup file for new version control, Failed to find flie"
                            });
                        }
                    }
                    else
                    {
                        AddEntrytoLog(new Logger()
                        {
                            Type = LogTypes.Error,
                            BrushColor = Brushes.Red,
                            message = "    Specified Version Control change was not saved since atleast one file failed to downgrade"
                        });
                    }
                
            }
           
            
            //now save the prevLocalData
            //save these changes to Local metadata
            savePrevData(prevLocalData, passedData);
            // Both local metadata files are rewritten after every sync, with '|' separators.
            savePrevFTPData(prevFTPData, passedData);
        }

        /// <summary>
        /// Links application documents in the workspace's Standards\Applications ProjectWise folder
        /// as AppDependencies.xml, kept in the same folder, describes. Only documents directly in
        /// that folder are considered, indexed by upper-cased file name. For each Parent element
        /// whose Name matches a document, a reference is added from it to every Child matching
        /// another document, so names match case-insensitively. A missing folder, document list or
        /// XML file is logged and the method returns without linking.
        /// </summary>
        public void AddAppDependencies(TabData passedData)
        {
            // Path of the Applications folder under the workspace's Standards folder, looked up by
            // name path.
            string _workingstandardsfolderapplicationpath = passedData.WorkSpaceDirectory + "Standards" + @"\" + "Applications";
            //find the standards\apps folder
            int _projectId = ODOTPWWrappers.PWWrappers.aaApi_GetProjectIdByNamePath(_workingstandardsfolderapplicationpath);
            // A non-positive ID means the folder was not found; the API's last error is added to
            // the log.
            if (_projectId > 0)
            {
                Dictionary<string, int> _appDocIDs = new Dictionary<string, int>();
                string curWorkingAppPWDocumentPath = "";
                //documents found without any recursion - will not contain documents in subfolders
                int _cfilecount = ODOTPWWrappers.PWWrappers.aaApi_SelectDocumentsByProjectId(_projectId);
                // Documents are read only from the Applications folder itself, not from its
                // subfolders.
                if (_cfilecount > 0)
                {
                    for (int _curfileindex = 0; _curfileindex <= _cfilecount - 1; _curfileindex++)
                    {
                        int _isDocDeleted = ODOTPWWrappers.PWWrappers.aaApi_GetDocumentNumericProperty(18, _curfileindex);

                        if (_isDocDeleted == 0)
                        {
                            var curDocFileName = ODOTPWWrappers.PWWrappers.aaApi_GetDocumentStringProperty((int)ODOTPWWrappers.PWDocProperty.WSDM_VERSIONED_FILE_NAME, _curfileindex);
                            int _curDocID = ODOTPWWrappers.PWWrappers.aaApi_GetDocumentNumericProperty((int)ODOTPWWrappers.PWDocProperty.DM_DOCNUM, _curfileindex);
                            // The dependency file is copied out for reading; every other document
                            // becomes a linking candidate.
                            if (curDocFileName.ToUpper() == "AppDependencies.xml".ToUpper())
                            {
                                //copy out
                                StringBuilder _flName = new StringBuilder(1024);
                                // A failed copy-out ends the method at once, before any link is
                                // added.
                                bool _co = ODOTPWWrappers.PWWrappers.aaApi_CopyOutDocument(_projectId, _curDocID, null, _flName, 1024);
                                if(_co)
                                {
                                    curWorkingAppPWDocumentPath = _flName.ToString();
                                }
                                else
                                {
                                    string _detailmsg = ODOTPWWrappers.PWWrappers.aaApi_GetLastErrorMessage() + "; " + ODOTPWWrappers.PWWrappers.aaApi_GetLastErrorDetail();
                                    AddEntrytoLog(new Logger()
                                    {
                                        Type = LogTypes.Error,
                                        BrushColor = Brushes.Red,
                                        message = "    Failed to check out AppDependencies File, unable to Add Applicaition Dependencies, " + _detailmsg
                                    });
                                    return;
                                }
                                            
                            }
                            else
                            {
                                // Every other document is indexed under its upper-cased file name.
                                _appDocIDs.Add(curDocFileName.ToUpper(), _curDocID);
                            }

                        }
                        else
                        {
                            //file is deleted skip
                        }
                    }

                    // Needs both the copied-out XML and at least one other document.
                    if(curWorkingAppPWDocumentPath != "" && _appDocIDs.Count > 0)
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.Load(curWorkingAppPWDocumentPath);
                        // The XML root must be Parents; each Parent holds a Name and a Children
                        // list of Child elements.
                        System.Xml.XmlNode node = doc.SelectSingleNode("/Parents");
                        if (node != null)
                        {
                            // Parent elements are handled one at a time, and a failure inside one
                            // does not stop the rest.
                            XmlNodeList _curParents = node.SelectNodes("Parent");
                            if (_curParents != null)
                            {
                                foreach (XmlNode curParentNode in _curParents)
                                {
                                    string _curParent = "";
                                    try
                                    {
                                        // A Parent without a Name element throws here and the
                                        // catch moves on to the next one.
                                        _curParent = curParentNode.SelectSingleNode("Name").InnerText.ToUpper();

                                        // A Parent whose name matches no document is skipped with
                                        // its children.
                                        if (_appDocIDs.ContainsKey(_curParent))
                                        {
                                            int _curParentDocID = _appDocIDs[_curParent];
                                            //get list of children from the xml
                                            XmlNodeList _curChilds = curParentNode.SelectNodes("Children/Child");

                                            // A child whose name matches no document is skipped.
                                            foreach (XmlNode curChildNode in _curChilds)
                                            {
                                                string _curChild = curChildNode.InnerText.ToUpper();

                                                if (_appDocIDs.ContainsKey(_curChild))
                                                {
                                                    // Parent and child are both in the Applications
                                                    // folder, so the same folder ID is passed for each;
                                                    // the remaining arguments are passed through as they
                                                    // are.
                                                    int _curChildDocID = _appDocIDs[_curChild];
                                                    //child, source = parents
                                                    ODOTPWWrappers.PWHelpers.AddnonCADPWDocRef(_projectId, _curParentDocID, _projectId, _curChildDocID, false, 177);
                                                }
                                                else
                                                {
                                                    //skip this child
                                                }
                                            }


                                        }
                                        else
                                        {
                                            //skip the parent
                                        }
                                    }
                                    catch
                                    {
                                        //move on
                                    }

                                    // Logged for every Parent element, whether or not it matched a
                                    // document.
                                    AddEntrytoLog(new Logger()
                                    {
                                        Type = LogTypes.Message,
                                        BrushColor = Brushes.White,
                                        message = "    Added Dependency Associations for " + _curParent
                                    });

                                }
                            }
                            else
                            {
                            }
                        }
                        else
                        {
                            AddEntrytoLog(new Logger()
                            {
                                Type = LogTypes.Error,
                                BrushColor = Brushes.Red,
                                message = "    Invalid XML Schema in AppDependencies.xlm, unable to Add Applicaition Dependencies"
                            });
                        }
                        
        
                
                    }
                    else
                    {
                        AddEntrytoLog(new Logger()
                        {
                            Type = LogTypes.Error,
                            BrushColor = Brushes.Red,
                            message = "    No Documents found within Applications folders or Missing AppDependencies.xml file, unable to Add Applicaition Dependencies"
                        });
                    }
                    
   
                }
                else
                {
                    AddEntrytoLog(new Logger()
                    {
                        Type = LogTypes.Error,
                        BrushColor = Brushes.Red,
                        message = "    No Documents found within Applications folders, unable to Add Applicaition Dependencies"
                    });
                }
            }
            else
            {
                string _detailmsg = ODOTPWWrappers.PWWrappers.aaApi_GetLastErrorMessage() + "; " + ODOTPWWrappers.PWWrappers.aaApi_GetLastErrorDetail();
                AddEntrytoLog(new Logger()
                {
                    Type = LogTypes.Error,
                    BrushColor = Brushes.Red,
                    message = "    Failed to find Applications folders, unable to Add Applicaition Dependencies, " + _detailmsg
                });
            }
        }

        /// <summary>
        /// Writes the server metadata dictionary to a temp FTPFileSyncMetadata.txt with '|'
        /// separators, imports it into the sync folder by folder ID, deletes the temp file and
        /// returns the import's result. A folder line reads like Standards\Cell||Folder||, with
        /// empty date, size and version fields.
        /// </summary>
        public bool savePrevFTPDataPW(Dictionary<string, Item> prevFTPItems, TabData passedData)
        {
            //write the currentdata as the previous metadata

            try
            {
                // The temp folder is shared, so the same temp name is reused on every save.
                string _tmppath = System.IO.Path.GetTempPath();
                using (TextWriter tw = new StreamWriter(_tmppath + "FTPFileSyncMetadata.txt"))
                {
                    foreach (var pair in prevFTPItems)
                    {
                        // One line per entry in
                        // RelativePath|ModDate|ItemType|fileSize|DisplayVersion order, the order
                        // the readers expect.
                        tw.WriteLine(pair.Value.RelativePath + "|" + pair.Value.ModDate + "|" + pair.Value.ItemType.ToString() + "|" + pair.Value.fileSize + "|" + pair.Value.CivilVersion.DisplayVersion);
                    }
                }
                Logger _curlogentry;
                int _docid;
                string _moddate, _filesize;
                // Imports into the sync folder by ID, so the name must match what
                // getprevFTPItemsPW looks for, compared without case.
                bool _suc = GlobalMethods.importdoctoPW(passedData.WorkSpaceSyncPWFolderID, _tmppath + "FTPFileSyncMetadata.txt", out _docid, out _moddate, out _filesize, out _curlogentry);
                try
                {
                    // The temp copy is removed whether or not the import worked.
                    System.IO.File.Delete(_tmppath + "FTPFileSyncMetadata.txt");
                }
                catch
                {

                }
                return _suc;
            }
            catch (Exception _ex)
            {
                AddEntrytoLog(new Logger()
                {
                    Type = LogTypes.Error,
                    BrushColor = Brushes.Red,
                    message = "    Failed to save FTP metadata file! " + _ex.Message.ToString()
                });
                return false;
            }
        }

        /// <summary>
        /// Overwrites FTPFileSyncMetadata.txt in the sync directory; readers open
        /// FTPFileSyncMetaData.txt, the same file on Windows since file names ignore case. Failures
        /// are only logged.
        /// </summary>
        public void savePrevFTPData(Dictionary<string, Item> prevFTPItems, TabData passedData)
        {
            //write the currentdata as the previous metadata
            try
            {
                using (TextWriter tw = new StreamWriter(passedData.WorkSpaceSyncDirectory + "FTPFileSyncMetadata.txt"))
                {
                    foreach (var pair in prevFTPItems)
                    {
                        tw.WriteLine(pair.Value.RelativePath + "|" + pair.Value.ModDate + "|" + pair.Value.ItemType.ToString() + "|" + pair.Value.fileSize + "|" + pair.Value.CivilVersion.DisplayVersion);
                    }
                }
            }
            catch (Exception _ex)
            {
                AddEntrytoLog(new Logger()
                {
                    Type = LogTypes.Error,
                    BrushColor = Brushes.Red,
                    message = "    Failed to save FTP metadata file! " + _ex.Message.ToString()
                });
            }
        }

        /// <summary>
        /// Overwrites the workspace metadata FileSyncMetadata.txt in the sync directory with '|'
        /// lines; the readers and the loader's existence check use FileSyncMetaData.txt, the same
        /// file on Windows. Failures are only logged.
        /// </summary>
        public void savePrevData(Dictionary<string, Item> prevLocalItems, TabData passedData)
        {
            //write the currentdata as the previous metadata
            try
            {
                // The writer truncates the file first, so entries dropped from the dictionary
                // disappear from the saved metadata.
                using (TextWriter tw = new StreamWriter(passedData.WorkSpaceSyncDirectory + "FileSyncMetadata.txt"))
                {
                    foreach (var pair in prevLocalItems)
                    {
                        tw.WriteLine(pair.Value.RelativePath + "|" + pair.Value.ModDate + "|" + pair.Value.ItemType.ToString() + "|" + pair.Value.fileSize + "|" + pair.Value.CivilVersion.DisplayVersion);
                    }
                }
            }
            catch (Exception _ex)
            {
                AddEntrytoLog(new Logger()
                {
                    Type = LogTypes.Error,
                    BrushColor = Brushes.Red,
                    message = "    Failed to save metadata file! " + _ex.Message.ToString()
                });
            }
        }
        
        /// <summary>
        /// Same temp-file-and-import route for the workspace metadata, adding the import's log
        /// entry; its result decides success of the initial ProjectWise download.
        /// </summary>
        public bool savePrevDataPW(Dictionary<string, Item> PWItems, TabData passedData)
        {
            //write the currentdata as the previous metadata

            try
            {
                string _tmppath = System.IO.Path.GetTempPath();
                // One line per entry in the same '|' layout the readers parse.
                using (TextWriter tw = new StreamWriter(_tmppath + "FileSyncMetadata.txt"))
                {
                    foreach (var pair in PWItems)
                    {
                        tw.WriteLine(pair.Value.RelativePath + "|" + pair.Value.ModDate + "|" + pair.Value.ItemType.ToString() + "|" + pair.Value.fileSize + "|" + pair.Value.CivilVersion.DisplayVersion);
                    }
                }
                Logger _curlogentry;

                int _docid;
                string _moddate, _filesize;
                // Imported into the sync folder by ID under the name getprevLocalItemsPW and the
                // loader look for, compared without case.
                bool _suc = GlobalMethods.importdoctoPW(passedData.WorkSpaceSyncPWFolderID, _tmppath + "FileSyncMetadata.txt", out _docid, out _moddate, out _filesize, out _curlogentry);

                AddEntrytoLog(_curlogentry);
                try
                {
                    System.IO.File.Delete(_tmppath + "FileSyncMetadata.txt");
                }
                catch
                {

                }

                return _suc;

            }
            catch (Exception _ex)
            {
                AddEntrytoLog(new Logger()
                {
                    Type = LogTypes.Error,
                    BrushColor = Brushes.Red,
                    message = "    Failed to save metadata file! " + _ex.Message.ToString()
                });
                return false;
            }
        }

        /// <summary>
        /// Appends an entry to both the main log and this run's tabLog on the UI thread.
        /// Dispatcher.Invoke blocks the calling worker until done, because the main log is an
        /// ObservableCollection bound to the window and must be changed on the thread that owns it;
        /// tabLog is changed there too, so both keep the same order.
        /// </summary>
        public void AddEntrytoLog(Logger newLog)
        {
            // Invoke is synchronous, so entries appear in the order workers add them.
            Application.Current.Dispatcher.Invoke(new System.Action(() =>
            {
                _MWVM.log.Add(newLog);
                tabLog.Add(newLog);
            }));
        }

        /// <summary>
        /// Sets the progress text shared by all tabs on the UI thread, blocking the caller until it
        /// is applied.
        /// </summary>
        public void UpdateProgressBar(string updateProgressText)
        {
            Application.Current.Dispatcher.Invoke(new System.Action(() =>
            {
                _MWVM.ProgressText = updateProgressText;
            }));
        }
        
        /// <summary>
        /// Appends this run's messages to SyncLog.txt in the sync folder: an existing document is
        /// checked out, appended to and checked in; otherwise a new file holding only this run's
        /// messages is written to temp and imported. The Saved Log File entry is added after the
        /// write, so it appears in the window but not in the saved file. Only messages are written,
        /// not entry types.
        /// </summary>
        public bool updateSaveLogFilePW(TabData passedData)
        {
            try
            {
                // Selects the sync folder's documents to find the log.
                int _projectDocCount = ODOTPWWrappers.PWWrappers.aaApi_SelectDocumentsByProjectId(passedData.WorkSpaceSyncPWFolderID);
                if (_projectDocCount > 0)
                {
                    for (int _curDocIndex = 0; _curDocIndex <= _projectDocCount - 1; _curDocIndex++)
                    {
                        int _isDocDeleted = ODOTPWWrappers.PWWrappers.aaApi_GetDocumentNumericProperty(18, _curDocIndex);

                        if (_isDocDeleted == 0)
                        {
                            var curDocFileName = ODOTPWWrappers.PWWrappers.aaApi_GetDocumentStringProperty((int)ODOTPWWrappers.PWDocProperty.WSDM_VERSIONED_FILE_NAME, _curDocIndex);
                            // Matched case-insensitively on the versioned file name.
                            if (curDocFileName.ToUpper() == "SyncLog.txt".ToUpper())
                            {
                                int _curDocID = ODOTPWWrappers.PWWrappers.aaApi_GetDocumentNumericProperty((int)ODOTPWWrappers.PWDocProperty.DM_DOCNUM, _curDocIndex);
                                StringBuilder _outPath = new StringBuilder(1024);
                                // The log is checked out, not just copied, so the appended lines
                                // can be checked back in.
                                bool _ch = ODOTPWWrappers.PWWrappers.aaApi_CheckOutDocument(passedData.WorkSpaceSyncPWFolderID, _curDocID, null, _outPath, 1024);
                                if(_ch)
                                {
                                    // Opened in append mode, so earlier runs' lines are kept.
                                    using (TextWriter tw = new StreamWriter(_outPath.ToString(), true))
                                    {
                                        foreach (Logger curLog in tabLog)
                                        {
                                            tw.WriteLine(curLog.message);
                                        }
                                    }
                                    // The check-in result decides the return value; the API's last
                                    // error is logged on failure.
                                    bool _ci = ODOTPWWrappers.PWWrappers.aaApi_CheckInDocument(passedData.WorkSpaceSyncPWFolderID, _curDocID);
                                    if (_ci)
                                    {
                                        AddEntrytoLog(new Logger()
                                        {
                                            Type = LogTypes.Message,
                                            BrushColor = Brushes.White,
                                            message = "    Saved Log File"
                                        });
                                        return true;
                                    }
                                    else
                                    {
                                        string _detailmsg = ODOTPWWrappers.PWWrappers.aaApi_GetLastErrorMessage() + "; " + ODOTPWWrappers.PWWrappers.aaApi_GetLastErrorDetail();
                                        AddEntrytoLog(new Logger()
                                        {
                                            Type = LogTypes.Error,
                                            BrushColor = Brushes.Red,
                                            message = "    Failed to check in Log File, " + _detailmsg
                                        });
                                        return false;
                                    }
                                }
                                else
                                {
                                    string _detailmsg = ODOTPWWrappers.PWWrappers.aaApi_GetLastErrorMessage() + "; " + ODOTPWWrappers.PWWrappers.aaApi_GetLastErrorDetail();
                                    AddEntrytoLog(new Logger()
                                    {
                                        Type = LogTypes.Error,
                                        BrushColor = Brushes.Red,
                                        message = "    Failed to check out Log File, unable to save/update Log File, " + _detailmsg
                                    });
                                    return false;
                                }

                            }

                        }
                        else
                        {
                            //file is deleted skip
                        }
                    }

                    //if not found upload
                    string _tmppath = System.IO.Path.GetTempPath();
                    // Reached when the scan ends without a match: a fresh SyncLog.txt is written
                    // to temp and imported.
                    using (TextWriter tw = new StreamWriter(_tmppath + "SyncLog.txt", false))
                    {
                        foreach (Logger curLog in tabLog)
                        {
                            tw.WriteLine(curLog.message);
                        }
                    }

                    int _docid;
                    string _moddate, _filesize;
                    Logger _curlogentry;
                    // Imports the new log into the sync folder by ID; the import's own log entry
                    // is added on both outcomes.
                    bool _suc = GlobalMethods.importdoctoPW(passedData.WorkSpaceSyncPWFolderID, _tmppath + "SyncLog.txt", out _docid, out _moddate, out _filesize, out _curlogentry);
                    if (_suc)
                    {
                        AddEntrytoLog(_curlogentry);
                        return true;
                    }
                    else
                    {
                        AddEntrytoLog(_curlogentry);
                        return false;
                    }


                }
                else
                {
                    // An empty sync folder takes the same route as a missing log.
                    string _tmppath = System.IO.Path.GetTempPath();
                    using (TextWriter tw = new StreamWriter(_tmppath + "SyncLog.txt", false))
                    {
                        foreach (Logger curLog in tabLog)
                        {
                            tw.WriteLine(curLog.message);
                        }
                    }

                    int _docid;
                    string _moddate, _filesize;
                    Logger _curlogentry;
                    bool _suc = GlobalMethods.importdoctoPW(passedData.WorkSpaceSyncPWFolderID, _tmppath + "SyncLog.txt", out _docid, out _moddate, out _filesize, out _curlogentry);
                    if (_suc)
                    {
                        AddEntrytoLog(_curlogentry);
                        return true;
                    }
                    else
                    {
                        AddEntrytoLog(_curlogentry);
                        return false;
                    }


                }
            }
            catch (Exception _ex)
            {
                AddEntrytoLog(new Logger()
                {
                    Type = LogTypes.Error,
                    BrushColor = Brushes.Red,
                    message = "    Failed to update/save Log File, " + _ex.Message.ToString()
                });
                return false;
            }
        }

        /// <summary>
        /// Appends the run's messages to SyncLog.txt in the sync directory, creating it when
        /// missing; the Saved Log File entry is logged after the write and so is not in the file.
        /// </summary>
        public bool updateSaveLogFile(TabData passedData)
        {
            try
            {
                // Append mode keeps every earlier run's lines, so the file grows with each run.
                using (TextWriter tw = new StreamWriter(passedData.WorkSpaceSyncDirectory + "SyncLog.txt", true))
                {
                    foreach (Logger curLog in tabLog)
                    {
                        tw.WriteLine(curLog.message);
                    }
                }
                AddEntrytoLog(new Logger()
                {
                    Type = LogTypes.Message,
                    BrushColor = Brushes.White,
                    message = "    Saved Log File"
                });
                return true;
            }
            catch (Exception _ex)
            {
                AddEntrytoLog(new Logger()
                {
                    Type = LogTypes.Error,
                    BrushColor = Brushes.Red,
                    message = "    Failed to update/save Log File, " + _ex.Message.ToString()
                });
                return false;
            }
        }
        
    }
}
