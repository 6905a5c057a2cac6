/*
 * Main window state: reads the list of workspace sync folders named by a machine registry value,
 * builds one TabViewModel per listed folder, and exposes the shared log, progress indicator and
 * server version list that every tab writes to or reads. Construction runs in a fixed order:
 * locate and read the sync list file, fetch the available versions from the server, then load each
 * workspace's SetUpInfo.xml, so every tab resolves its version against the same list. A folder
 * that fails to load is logged and left without a tab while the others continue. Selecting a
 * ProjectWise tab makes its login session current again.
 */
using RenbeTix.Globals;
using RenbeTix.Interfaces;
using RenbeTix.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Xml;

namespace RenbeTix.ViewModels
{
    public class MainWindowViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Shared by every property setter below; the name passed must match the bound property
        /// name exactly or the view will not refresh.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region Properties
        private ObservableCollection<iTab> _Tabs = new ObservableCollection<iTab>();
        /// <summary>
        /// Collects entries from every tab; tabs add to it through the UI dispatcher so the bound
        /// list can update while work runs on other threads.
        /// </summary>
        private ObservableCollection<Logger> _log = new ObservableCollection<Logger>();
        private bool _isIndeterminate = false;
        private Visibility _ProgressVis = Visibility.Collapsed;
        private string _ProgressText = "";
        /// <summary>
        /// Folder holding the sync list file, always ending in a backslash; tabs download and unzip
        /// the standards zips into it.
        /// </summary>
        private string _ProgramDataLocation = "";
        /// <summary>
        /// Filled once during construction, in ascending order; it stays empty when the server
        /// listing cannot be read.
        /// </summary>
        private List<Models.Version> _AvailableVersions = new List<Models.Version>();
        private iTab _SelectedTab;
        #endregion

        #region Constructor
        /// <summary>
        /// Builds one tab per workspace listed in the WorkSpacesSyncDataLocations file that ZenlaZa writes
        /// </summary>
        public MainWindowViewModel()
        {
            string[] syncFileLines;
            try
            {
                // Reads the 32-bit registry view under HKLM. If the key is missing, OpenSubKey
                // returns null and the next line throws, which the catch reports as a missing
                // workspace setup; the constructor then returns with no tabs and without fetching
                // versions.
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry32).OpenSubKey(@"SOFTWARE\NorleLor\CADD\CONNECT\OHDOTCEv02_WorkSpaceTools");
                string syncFilelocation = (string)key.GetValue("WorkSpacesSyncDataLocations", "");
                key.Close();
                // Forward slashes are turned into backslashes so Directory.GetParent and the path
                // joins below work on one separator.
                syncFilelocation = syncFilelocation.Replace('/', '\\');

                // For a sync list at D:\Data\Sync.txt the program-data location becomes D:\Data\,
                // with the trailing backslash added so file names can be appended directly.
                ProgramDataLocation = Directory.GetParent(syncFilelocation).FullName + @"\";
                // Each line names one workspace's sync folder, either a file-system path or a path
                // beginning with pw:\\.
                syncFileLines = File.ReadAllLines(syncFilelocation);
            }
            catch (Exception ex)
            {
                log.Add(new Logger() { Type = LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to find the WorkSpaces to sync, run the WorkSpace setup first, " + ex.Message.ToString() });
                return;
            }

            // Fetched before the loop because each tab copies this list and its SetUpInfo.xml
            // version text is resolved against it.
            AvailableVersions = getAvailableVersions();

            foreach (string line in syncFileLines)
            {
                // Blank lines are skipped; every accepted path is made to end in a backslash so
                // SetUpInfo.xml and the metadata file names can be appended directly.
                string syncDataLocation = line.Trim().Replace('/', '\\');
                if (syncDataLocation == "")
                {
                    continue;
                }
                if (!syncDataLocation.EndsWith(@"\"))
                {
                    syncDataLocation = syncDataLocation + @"\";
                }

                try
                {
                    TabViewModel newTab = new TabViewModel(this);
                    string setUpInfoPath = "";
                    bool hasMetaData = false;

                    // The test is case-insensitive and the prefix is five characters long in
                    // either case, so Remove(0, 5) strips it whatever the casing.
                    if (syncDataLocation.ToUpper().StartsWith(@"PW:\\"))
                    {
                        string dataSourceName = syncDataLocation.Remove(0, 5); //remove pw:\\
                        // For pw:\\DS\Documents\A\SyncData\ the data source name is DS and
                        // syncPath becomes A\SyncData\, the part after the Documents folder, which
                        // is the form the folder lookup below takes.
                        dataSourceName = dataSourceName.Substring(0, dataSourceName.IndexOf(@"\"));
                        string syncPath = syncDataLocation.Substring((@"pw:\\" + dataSourceName + @"\Documents\").Length);

                        newTab.TabType = TabTypes.PWExplorer;
                        newTab.strPWDSName = dataSourceName;
                        // PWLogin does not set isPWDSLoggedIn itself; storing its result here
                        // makes later calls reuse the captured session instead of prompting again.
                        newTab.isPWDSLoggedIn = newTab.PWLogin();
                        if (!newTab.isPWDSLoggedIn)
                        {
                            throw new Exception("Failed to log in to ProjectWise datasource " + dataSourceName);
                        }

                        // A non-positive folder ID means the path was not found; throwing sends
                        // the workspace to the catch so it gets no tab.
                        newTab.WorkSpaceSyncPWFolderID = ODOTPWWrappers.PWWrappers.aaApi_GetProjectIdByNamePath(syncPath);
                        if (newTab.WorkSpaceSyncPWFolderID <= 0)
                        {
                            throw new Exception("SyncData folder not found in ProjectWise");
                        }
                        // The workspace folder is the sync folder's parent: trimming the trailing
                        // backslash first makes GetDirectoryName return A rather than A\SyncData.
                        newTab.WorkSpacePWFolderID = ODOTPWWrappers.PWWrappers.aaApi_GetProjectIdByNamePath(Path.GetDirectoryName(syncPath.TrimEnd('\\')));
                        StringBuilder wsPath = new StringBuilder(1024);
                        // Short-circuit order matters: the name-path lookup runs only for a
                        // positive ID, and its result fills WorkSpaceDirectory with a backslash
                        // appended.
                        if (newTab.WorkSpacePWFolderID <= 0 || !ODOTPWWrappers.PWWrappers.aaApi_GetProjectNamePath2(newTab.WorkSpacePWFolderID, false, '\\', wsPath, 1024))
                        {
                            throw new Exception("WorkSpace folder not found in ProjectWise");
                        }
                        newTab.WorkSpaceDirectory = wsPath.ToString() + @"\";

                        int setUpInfoDocID = -1;
                        int docCount = ODOTPWWrappers.PWWrappers.aaApi_SelectDocumentsByProjectId(newTab.WorkSpaceSyncPWFolderID);
                        // One pass over the sync folder's documents records the SetUpInfo.xml
                        // document number and whether FileSyncMetaData.txt exists; documents whose
                        // numeric property 18 is non-zero are passed over, as in every other
                        // document scan in the program.
                        for (int i = 0; i <= docCount - 1; i++)
                        {
                            if (ODOTPWWrappers.PWWrappers.aaApi_GetDocumentNumericProperty(18, i) == 0)
                            {
                                string docName = ODOTPWWrappers.PWWrappers.aaApi_GetDocumentStringProperty((int)ODOTPWWrappers.PWDocProperty.WSDM_VERSIONED_FILE_NAME, i);
                                if (docName.ToUpper() == "SetUpInfo.xml".ToUpper())
                                {
                                    setUpInfoDocID = ODOTPWWrappers.PWWrappers.aaApi_GetDocumentNumericProperty((int)ODOTPWWrappers.PWDocProperty.DM_DOCNUM, i);
                                }
                                else if (docName.ToUpper() == "FileSyncMetaData.txt".ToUpper())
                                {
                                    hasMetaData = true;
                                }
                            }
                        }
                        StringBuilder setUpInfoFile = new StringBuilder(1024);
                        // The setup document is copied out and the local path written into the
                        // buffer; a missing document, whose ID stays -1, or a failed copy drops
                        // this workspace.
                        if (setUpInfoDocID <= 0 || !ODOTPWWrappers.PWWrappers.aaApi_CopyOutDocument(newTab.WorkSpaceSyncPWFolderID, setUpInfoDocID, null, setUpInfoFile, 1024))
                        {
                            throw new Exception("SetUpInfo.xml not found in the SyncData folder");
                        }
                        setUpInfoPath = setUpInfoFile.ToString();
                        newTab.showPWElements = Visibility.Visible;
                    }
                    else
                    {
                        newTab.TabType = TabTypes.Local_Network;
                        newTab.WorkSpaceSyncDirectory = syncDataLocation;
                        // For a local workspace the workspace folder is the sync folder's parent,
                        // e.g. D:\WS\SyncData\ gives D:\WS\.
                        newTab.WorkSpaceDirectory = Directory.GetParent(syncDataLocation.TrimEnd('\\')).FullName + @"\";
                        setUpInfoPath = syncDataLocation + "SetUpInfo.xml";
                        // FileSyncMetaData.txt exists only after an initial download has run, so
                        // its presence chooses between the sync controls and the initial-download
                        // controls below.
                        hasMetaData = File.Exists(syncDataLocation + "FileSyncMetaData.txt");
                    }

                    XmlDocument doc = new XmlDocument();
                    doc.Load(setUpInfoPath);
                    // A file without this root element leaves infoNode null and the next line
                    // throws; the catch then skips the whole workspace.
                    XmlNode infoNode = doc.SelectSingleNode("/OHDOTCEv02WorkSpaceInfo");
                    XmlAttribute att = infoNode.Attributes["Description"];
                    if (att != null)
                    {
                        newTab.Name = att.Value;
                        newTab.Desc = att.Value;
                    }
                    TabTypes tabType;
                    att = infoNode.Attributes["Type"];
                    // When the Type attribute names a TabTypes member it overrides the type
                    // inferred from the path; an unrecognised value keeps the inferred one.
                    if (att != null && Enum.TryParse(att.Value, out tabType))
                    {
                        newTab.TabType = tabType;
                    }
                    att = infoNode.Attributes["WorkSpaceName"];
                    if (att != null)
                    {
                        newTab.WorkSpaceName = att.Value;
                    }
                    XmlNode versionNode = infoNode.SelectSingleNode("CivilVersionControl");
                    if (versionNode != null)
                    {
                        //N~a.b.c.d
                        newTab.CivilVersionControl = GlobalMethods.findVersion(versionNode.InnerText.Split('~').Last(), AvailableVersions);
                        // Both properties refer to the same Version object at load; sync compares
                        // their DisplayVersion later, and only a difference makes it apply a
                        // version change.
                        newTab.prevCivilVersionControl = newTab.CivilVersionControl;
                    }
                    // Each tab gets its own collection over the same Version objects, so editing
                    // one tab's list does not alter the shared list or other tabs.
                    newTab.TabAvailableVersions = new ObservableCollection<Models.Version>(AvailableVersions);

                    if (hasMetaData)
                    {
                        newTab.showSyncElements = Visibility.Visible;
                    }
                    else
                    {
                        newTab.showInitialElements = Visibility.Visible;
                    }

                    // Reached only when every step above succeeded; any exception skips straight
                    // to the catch and this workspace gets no tab.
                    Tabs.Add(newTab);
                }
                catch (Exception ex)
                {
                    log.Add(new Logger() { Type = LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to load WorkSpace " + syncDataLocation + ", " + ex.Message.ToString() });
                }
            }
        }
        #endregion

        #region Properties implementation
        public ObservableCollection<iTab> Tabs { get { return _Tabs; } set { _Tabs = value; OnPropertyChanged("Tabs"); } }
        public ObservableCollection<Logger> log { get { return _log; } set { _log = value; OnPropertyChanged("log"); } }
        public bool isIndeterminate { get { return _isIndeterminate; } set { _isIndeterminate = value; OnPropertyChanged("isIndeterminate"); } }
        public Visibility ProgressVis { get { return _ProgressVis; } set { _ProgressVis = value; OnPropertyChanged("ProgressVis"); } }
        public string ProgressText { get { return _ProgressText; } set { _ProgressText = value; OnPropertyChanged("ProgressText"); } }
        public string ProgramDataLocation { get { return _ProgramDataLocation; } set { _ProgramDataLocation = value; OnPropertyChanged("ProgramDataLocation"); } }
        public List<Models.Version> AvailableVersions { get { return _AvailableVersions; } set { _AvailableVersions = value; OnPropertyChanged("AvailableVersions"); } }
        /// <summary>
        /// The selected tab, a ProjectWise tab's session is made current when it is selected
        /// </summary>
        public iTab SelectedTab
        {
            get { return _SelectedTab; }
            // The value is stored and announced before any login, so the view switches tabs even
            // when the login dialog is cancelled.
            set
            {
                _SelectedTab = value;
                OnPropertyChanged("SelectedTab");
                TabViewModel tab = value as TabViewModel;
                if (tab != null && tab.TabType == TabTypes.PWExplorer)
                {
                    // For a tab already logged in this only makes its stored session current;
                    // otherwise PWLogin opens the login dialog, and its result is not written back
                    // to isPWDSLoggedIn here.
                    tab.PWLogin();
                }
            }
        }
        #endregion

        /// <summary>
        /// Gets the versions the server offers, the Standards[version].zip files of the server listing, ascending
        /// </summary>
        /// <returns></returns>
        public List<Models.Version> getAvailableVersions()
        {
            List<Models.Version> result = new List<Models.Version>();

            // A throwaway TabViewModel is created only to reuse its listing parser on the server's
            // workspace folder, without recursing; the parser returns null on any failure.
            List<Item> serverItems = new TabViewModel(this).getHtmlItems(GlobalVars.FTPWebPrefix + GlobalVars.FTPDomain + GlobalVars.FTPWorkSpaceLoc, false);
            if (serverItems == null)
            {
                log.Add(new Logger() { Type = LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to get the available versions from " + GlobalVars.FTPWebPrefix + GlobalVars.FTPDomain + GlobalVars.FTPWorkSpaceLoc });
                return result;
            }

            foreach (Item curItem in serverItems)
            {
                // Keeps files named like Standards10.12.1.zip, compared without regard to case.
                if (curItem.ItemType == ItemTypes.File && curItem.FileName.ToUpper().StartsWith("STANDARDS") && curItem.FileName.ToUpper().EndsWith(".ZIP"))
                {
                    // Strips the 9-character Standards prefix and the 4-character .zip suffix:
                    // Standards10.12.1.zip becomes 10.12.1.
                    string displayVersion = curItem.FileName.Substring(9, curItem.FileName.Length - 13);
                    string[] parts = displayVersion.Split('.');
                    int[] numbers = new int[4];
                    // At most four parts, each a whole number; missing parts stay 0, so 10.12
                    // gives 10, 12, 0, 0. Names with more parts or a non-numeric part are skipped,
                    // as is Standards.zip, whose empty version text fails TryParse.
                    bool isVersion = parts.Length <= 4;
                    for (int i = 0; i < parts.Length && isVersion; i++)
                    {
                        isVersion = int.TryParse(parts[i], out numbers[i]);
                    }
                    if (isVersion)
                    {
                        result.Add(new Models.Version()
                        {
                            DisplayVersion = displayVersion,
                            FirstVersionNum = numbers[0],
                            SecondVersionNum = numbers[1],
                            ThirdVersionNum = numbers[2],
                            FourthVersionNum = numbers[3]
                        });
                    }
                }
            }

            // Sorted by the four numbers rather than the text, so 10.9 comes before 10.10; later
            // code relies on this order when it walks the list backwards from the newest.
            return result.OrderBy(x => x.FirstVersionNum).ThenBy(x => x.SecondVersionNum).ThenBy(x => x.ThirdVersionNum).ThenBy(x => x.FourthVersionNum).ToList();
        }
    }
}
