/*
 * Drives the workspace setup wizard. It owns two tabs, a local/network tab at index 0 and the PW
 * tab at index 1, and getWorkSpaceLocations, run from the constructor, refills them from a sync
 * list file named in the registry. Three levels of collection handlers attach one shared
 * PropertyChanged handler to every tab, workspace and dir as it is added, so any change anywhere
 * re-raises canNext. canNext walks the whole tree on each read. findInstalledProducts reads
 * product registry keys into private fields and uses getCurCustomConfig to parse each product's
 * custom configuration setting.
 */
using ZenlaZa.Globals;
using ZenlaZa.interfaces;
using ZenlaZa.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;

namespace ZenlaZa.ViewModels
{
    public class WorkSpaceSetupViewModel : INotifyPropertyChanged, iRequestFocus
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        // for focus requests (two events in interface required here!)
        public event EventHandler<interfaces.FocusRequestedEventArgs> FocusRequested;

        /// <summary>
        /// Raises FocusRequested carrying the given property name, so listeners know which property
        /// to focus. Nothing is raised when there are no subscribers.
        /// </summary>
        protected virtual void OnFocusRequested(string propertyName)
        {
            if (this.FocusRequested != null)
            {
                interfaces.FocusRequestedEventArgs eventArgs = new interfaces.FocusRequestedEventArgs(propertyName);
                this.FocusRequested(this, eventArgs);
            }
        }


        private MainWindowViewModel _mwVM;

        // fields
        private PropertyChangedEventHandler _subpropertyChangedEventHandler;

        // FIELDS - found in the registry, loaded in a generic dump, access from the LVM
        // ORDXX
        private bool ORDXXInstalled = false;
        /// <summary>
        /// This group and the four that follow are filled by findInstalledProducts from matching
        /// registry keys. A group stays empty, with its Installed flag false, when its key cannot
        /// be read.
        /// </summary>
        private string ORDXXConfigLoc = "";
        private string ORDXXVersion = "";
        private string ORDXXCurCustomConfig = "";

        // ORD10.10
        private bool ORD10_10Installed = false;
        private string ORD10_10ConfigLoc = "";
        private string ORD10_10Version = "";
        private string ORD10_10CurCustomConfig = "";

        // OBMXX
        private bool OBMXXInstalled = false;
        private string OBMXXConfigLoc = "";
        private string OBMXXVersion = "";
        private string OBMXXCurCustomConfig = "";

        // OBM10.10
        private bool OBM10_10Installed = false;
        private string OBM10_10ConfigLoc = "";
        private string OBM10_10Version = "";
        private string OBM10_10CurCustomConfig = "";

        // MSCE
        private bool MSCEInstalled = false;
        private string MSCEConfigLoc = "";
        private string MSCEVersion = "";
        private string MSCECurCustomConfig = "";

        public WorkSpaceSetupViewModel()
        {
            // One delegate is kept and reused for every subscription and unsubscription across the
            // tab, workspace and dir tree.
            _subpropertyChangedEventHandler = new PropertyChangedEventHandler(OnsubPropertyChanged);


            this.Tabs = new ObservableCollection<iTab>();
            // The handler is attached before the tabs are added, so both tabs go through the same
            // wiring via their own Add events.
            Tabs.CollectionChanged += _Tabs_CollectionChanged;
            // Order matters: getWorkSpaceLocations reaches these tabs as Tabs[0] and Tabs[1] and
            // casts them to these two types.
            this.Tabs.Add(new LocalNetworkTabViewModel()
            {
                Name = "Local or Network Setup"
            });
            this.Tabs.Add(new PWTabViewModel()
            {
                Name = "ProjectWise Setup"
            });
            // Runs last, after both tabs and all handlers exist, so the workspaces and subtabs it
            // loads raise the collection events that hook them into canNext.
            getWorkSpaceLocations();
        }


        // methods
        private void _Tabs_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Each added tab's own PropertyChanged is routed to OnsubPropertyChanged. Its child
            // collection, SubTabs or PWWorkSpaces, is routed to _SubTabs_CollectionChanged, so
            // children are handled the same way one level down.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:

                    foreach (INotifyPropertyChanged NPC in e.NewItems)
                    {
                        NPC.PropertyChanged += _subpropertyChangedEventHandler;
                    }

                    // do something to the subtabs event as well
                    if (e.NewItems[0] is LocalNetworkTabViewModel)
                    {
                        ((e.NewItems[0] as LocalNetworkTabViewModel).SubTabs).CollectionChanged += _SubTabs_CollectionChanged;
                    }
                    // The PW tab's workspaces share the subtab handler. That handler's PWWorkSpace
                    // branch then goes one level deeper, to the dirs.
                    if (e.NewItems[0] is PWTabViewModel)
                    {
                        ((e.NewItems[0] as PWTabViewModel).PWWorkSpaces).CollectionChanged += _SubTabs_CollectionChanged;
                    }
                    // Adding or removing a tab can change the result, so canNext is re-announced
                    // at once.
                    OnPropertyChanged("canNext");
                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (INotifyPropertyChanged NPC in e.OldItems)
                    {
                        NPC.PropertyChanged -= _subpropertyChangedEventHandler;
                    }
                    OnPropertyChanged("canNext");
                    break;

            }
        }

        /// <summary>
        /// Handles both local subtabs and PW workspaces. For a workspace, it also subscribes to the
        /// dir list and to every dir already in it, because dirs added before the workspace joined
        /// raise no event here. For example, a workspace from AddDS arrives already holding its
        /// blank dir, and the loop below catches that dir.
        /// </summary>
        private void _SubTabs_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:

                    foreach (INotifyPropertyChanged NPC in e.NewItems)
                    {
                        NPC.PropertyChanged += _subpropertyChangedEventHandler;
                    }

                    // do something to the subtabs event as well
                    if (e.NewItems[0] is PWWorkSpace)
                    {
                        ((e.NewItems[0] as PWWorkSpace).WorkSpaceDirs).CollectionChanged += _SubSubTabs_CollectionChanged;
                        // Without this loop, dirs that arrived inside the workspace would never
                        // re-raise canNext when they change.
                        foreach (INotifyPropertyChanged NPC in (e.NewItems[0] as PWWorkSpace).WorkSpaceDirs)
                        {
                            NPC.PropertyChanged += _subpropertyChangedEventHandler;
                        }
                    }

                    OnPropertyChanged("canNext");


                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (INotifyPropertyChanged NPC in e.OldItems)
                    {
                        NPC.PropertyChanged -= _subpropertyChangedEventHandler;
                    }
                    OnPropertyChanged("canNext");
                    break;

            }
        }

        /// <summary>
        /// Third level: dirs added to or removed from a workspace after that workspace is already
        /// in the tree.
        /// </summary>
        private void _SubSubTabs_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:

                    foreach (INotifyPropertyChanged NPC in e.NewItems)
                    {
                        NPC.PropertyChanged += _subpropertyChangedEventHandler;
                    }

                    OnPropertyChanged("canNext");
                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (INotifyPropertyChanged NPC in e.OldItems)
                    {
                        NPC.PropertyChanged -= _subpropertyChangedEventHandler;
                    }
                    OnPropertyChanged("canNext");
                    break;

            }
        }


        /// <summary>
        /// Ignores which property changed. Any change on any tracked object re-raises canNext, and
        /// bound views then re-read the whole tree.
        /// </summary>
        private void OnsubPropertyChanged(object sender, PropertyChangedEventArgs e)
        {

            OnPropertyChanged("canNext");
        }

        // supplement properties
        public bool canNext
        {

            // Computed on every read, not cached. Tabs are enumerated as Tab, and only the two
            // known types add conditions. For example, a PW tab holding one workspace with zero
            // dirs gives false even when every local subtab is valid. A PW tab with no workspaces
            // adds no condition.
            get
            {
                foreach (Tab tab in Tabs)
                {

                    if (tab is LocalNetworkTabViewModel)
                    {

                        foreach (LocalNetworkVersionTabViewModel subtab in (tab as LocalNetworkTabViewModel).SubTabs)
                        {
                            if (!subtab.IsValid)
                            {
                                return false;
                            }
                        }
                    }
                    else if (tab is PWTabViewModel)
                    {
                        foreach (PWWorkSpace WS in (tab as PWTabViewModel).PWWorkSpaces)
                        {
                            // A workspace with no dirs blocks Next on its own, before any dir is
                            // checked.
                            if (WS.WorkSpaceDirs.Count < 1)
                            {
                                return false;
                            }
                            foreach (PWWorkSpaceDir dir in WS.WorkSpaceDirs)
                            {
                                if (!dir.IsValid)
                                {
                                    return false;
                                }
                            }

                        }
                    }
                }
                // Also reached when there are no subtabs and no workspaces at all.
                return true;
            }
        }

        public MainWindowViewModel mwVM
        {
            get { return _mwVM; }
            set
            {
                _mwVM = value;
                this.OnPropertyChanged("mwVM");
            }
        }
        // property collections
        public ObservableCollection<iTab> Tabs { get; }

        // methods

        public void findInstalledProducts()
        {
            // find workspaces installed
            try
            {
                using Microsoft.Win32.RegistryKey keyLoc = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64).OpenSubKey(@"SOFTWARE\Bentley\Installed_Products\{D11A86DD-FF26-4139-9C79-C1ABB4C8B5BF}");
                // Uses the 64-bit registry view. If the key is absent, OpenSubKey yields null and
                // GetValue throws. A non-string value makes the cast throw. Either way the empty
                // catch leaves Installed false for this product.
                ORDXXConfigLoc = (string)keyLoc.GetValue("ConfigurationPath", "");
                ORDXXVersion = (string)keyLoc.GetValue("Version", "");
                // getCurCustomConfig appends the file name directly to this path, so
                // ConfigurationPath must already end with a separator for the file to be found.
                ORDXXCurCustomConfig = getCurCustomConfig(ORDXXConfigLoc);
                // Set last, so it is true only when every read above succeeded.
                ORDXXInstalled = true;
            }
            catch (Exception)
            {
            }

            // Same probe for the next product key; only the key path and the target fields differ.
            // Each product has its own try, so one missing key does not stop the others.
            try
            {
                using Microsoft.Win32.RegistryKey keyLoc = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64).OpenSubKey(@"SOFTWARE\Bentley\Installed_Products\{359F376F-B120-3DD3-BC30-56D5687B766D}");
                ORD10_10ConfigLoc = (string)keyLoc.GetValue("ConfigurationPath", "");
                ORD10_10Version = (string)keyLoc.GetValue("Version", "");
                ORD10_10CurCustomConfig = getCurCustomConfig(ORD10_10ConfigLoc);
                ORD10_10Installed = true;
            }
            catch (Exception)
            {
            }


            try
            {
                using Microsoft.Win32.RegistryKey keyLoc = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64).OpenSubKey(@"SOFTWARE\Bentley\Installed_Products\{81969A98-EDF7-4B21-9D23-7A15482E543F}");
                OBMXXConfigLoc = (string)keyLoc.GetValue("ConfigurationPath", "");
                OBMXXVersion = (string)keyLoc.GetValue("Version", "");
                OBMXXCurCustomConfig = getCurCustomConfig(OBMXXConfigLoc);
                OBMXXInstalled = true;
            }
            catch (Exception)
            {
            }


            try
            {
                using Microsoft.Win32.RegistryKey keyLoc = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64).OpenSubKey(@"SOFTWARE\Bentley\Installed_Products\{3D9B83E7-6ECC-3BC9-97D1-BD05E47CC9DE}");
                OBM10_10ConfigLoc = (string)keyLoc.GetValue("ConfigurationPath", "");
                OBM10_10Version = (string)keyLoc.GetValue("Version", "");
                OBM10_10CurCustomConfig = getCurCustomConfig(OBM10_10ConfigLoc);
                OBM10_10Installed = true;
            }
            catch (Exception)
            {
            }

            try
            {
                using Microsoft.Win32.RegistryKey keyLoc = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64).OpenSubKey(@"SOFTWARE\Bentley\Installed_Products\{39949BF5-7E21-4A7B-A640-6E7199B7D588}");
                MSCEConfigLoc = (string)keyLoc.GetValue("ConfigurationPath", "");
                MSCEVersion = (string)keyLoc.GetValue("Version", "");
                MSCECurCustomConfig = getCurCustomConfig(MSCEConfigLoc);
                MSCEInstalled = true;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Scans the setup file line by line. It skips lines that begin with # after trimming and
        /// takes the value of a line written as _USTN_CUSTOM_CONFIGURATION = value. A later match
        /// overwrites an earlier one, so the last valid assignment in the file wins. For example,
        /// the line "  _USTN_CUSTOM_CONFIGURATION = C:/cfg/ " gives "C:/cfg/".
        /// </summary>
        public string getCurCustomConfig(string configDir)
        {
            string foundCustomConfig = "";
            // configDir is joined to the file name with no separator added. A missing file, or a
            // file with no valid assignment, returns an empty string.
            if (File.Exists(configDir + "Configurationsetup.cfg"))
            {
                // so we found a configsetup

                foreach (string line in File.ReadLines(configDir + "Configurationsetup.cfg"))
                {
                    if (line.Trim().StartsWith("#"))
                    {
                        // its a comment
                        continue;
                    }
                    else
                    {
                        // not a comment
                        if (line.Trim().StartsWith("_USTN_CUSTOM_CONFIGURATION"))
                        {
                            // A line holding only the name, with nothing after it, is skipped.
                            if (line.Trim().Length > "_USTN_CUSTOM_CONFIGURATION".Length)
                            {
                                //it has a setting !
                                string strData = line.Trim().Remove(0, "_USTN_CUSTOM_CONFIGURATION".Length).Trim();
                                //trim any - hopefully only one - = to remove clutter

                                if (strData.StartsWith("=") && strData.Length > 1)
                                {
                                    // TrimStart removes every leading =, so "==C:/x/" also gives
                                    // "C:/x/".
                                    strData = strData.TrimStart('=').Trim();

                                    //ok so now we have a /cfg/ cfgloaded setting
                                    foundCustomConfig = strData;
                                }

                            }


                        }


                    }

                }
            }
            // so if we dont find it, we return empty space
            return foundCustomConfig;
        }

        /// <summary>
        /// Reads the sync list path from the 32-bit registry view and handles each line of the list
        /// on its own. Lines that start with PW:\\ become PWWorkSpaceDir entries under the PW tab.
        /// All other lines are treated as folders that become subtabs of the local tab.
        /// </summary>
        public void getWorkSpaceLocations()
        {
            // lets search for the WorkSpacesSyncDataLocations and load the data
            try
            {

                using Microsoft.Win32.RegistryKey key = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry32).OpenSubKey(@"SOFTWARE\NorleLor\CADD\CONNECT\OHDOTCEv02_WorkSpaceTools");

                // If the key is missing, key is null and this line throws into the outer catch.
                string syncFilelocation = (string)key.GetValue("WorkSpacesSyncDataLocations", ""); //this is the custommanifestdir!
                // Converting to backslashes lets forward-slash paths pass the backslash-based
                // checks below.
                syncFilelocation = syncFilelocation.Replace('/', '\\');

                // Directory.GetParent throws on an empty path. An empty registry value therefore
                // ends in the outer catch, not in the file-not-found message.
                string directoryParentpath = Directory.GetParent(syncFilelocation).FullName + @"\";

                key.Close();

                // If the list file is missing, one message is shown and nothing is loaded.
                if (File.Exists(syncFilelocation))
                {
                    // load those locations into the appropriate products
                    string[] syncFileLines = File.ReadAllLines(syncFilelocation);

                    foreach (string line in syncFileLines)
                    {
                        // Each line has its own try, so a bad entry shows its message and the
                        // remaining lines still load.
                        try
                        {
                            string newLine = line.Trim().Replace('/', '\\');

                            if (newLine.EndsWith(@"\"))
                            {

                            }
                            else
                            {
                                newLine = newLine + @"\";
                            }

                            if (newLine.ToUpper().StartsWith(@"PW:\\"))
                            {
                                // its a pw workspace
                                // handling: first get which datasource it is, and if still not logged in, show login to datasource and use that, then get project by path and import files!
                                PWWorkSpaceDir newDir = new PWWorkSpaceDir()
                                {
                                    boolSetup = true,
                                    DSHandle = 0,
                                    oldstrPWWorkspaceDesc = "",
                                    strPWWorkspaceDesc = "",
                                    strPWWorkSpaceDir = ""
                                };
                                // Entries loaded from the list start with boolDontConfigure set.
                                // The DSHandle of 0 set above is replaced once the datasource is
                                // known.
                                newDir.boolDontConfigure = true;

                                // first get the DS Name
                                string dataSourceName = newLine.Remove(0, 5); //remove pw:\
                                // Remove(0, 5) drops the five-character PW:\\ prefix, and the text
                                // up to the next backslash is the datasource name. For example,
                                // "pw:\\DS1\Documents\A\Sync\" gives "DS1". A bare "pw:\\" leaves
                                // an empty string, so IndexOf returns -1 and Substring throws into
                                // this line's catch.
                                dataSourceName = dataSourceName.Substring(0, dataSourceName.IndexOf(@"\"));

                                // start with finding the DSHandle, and if not found, show login and select DS or Login and select specified DS

                                PWWorkSpace foundWorkSpace = null;
                                // If the PW tab already holds a workspace whose name matches this
                                // datasource, ignoring case, that workspace and its handle are
                                // reused instead of logging in again.
                                bool isNewWorkSpace = true;
                                // if one exists, use that one, otherwise, create new
                                foreach (PWWorkSpace pws in (Tabs[1] as PWTabViewModel).PWWorkSpaces)
                                {
                                    if (pws.strPWDSName.ToUpper() == dataSourceName.ToUpper())
                                    {
                                        foundWorkSpace = pws;
                                        isNewWorkSpace = false;
                                        break;
                                    }
                                }

                                if (foundWorkSpace != null)
                                {
                                    //we already exist! and alrady loaded, so set this to the same DS
                                    newDir.DSHandle = foundWorkSpace.DSHandle;
                                    //still need its admin or not status! if it is non admin, disable the dontconfigure value, else, enable it
                                    if (foundWorkSpace.asNonAdmin)
                                    {
                                        // The dir follows the workspace's admin mode: for a
                                        // non-admin workspace its do-not-configure toggle is
                                        // disabled.
                                        newDir.boolEnableDontConfigure = false;
                                    }
                                    else
                                    {
                                        newDir.boolEnableDontConfigure = true;
                                    }
                                }
                                else
                                {
                                    //else we need to create a new entire thing
                                    // first we need to login to that DS,so get the dshandle from there on after
                                    bool loggedIn = false;
                                    bool isNonAdmin = false;

                                    // Logs into the named datasource with no owner window, and
                                    // isNonAdmin reports the mode it ended in. A failed login
                                    // skips only this line, through the continue below.
                                    loggedIn = GlobalMethods.logintoPWDS(IntPtr.Zero, dataSourceName, out isNonAdmin);
                                    if (loggedIn)
                                    {
                                        foundWorkSpace = new PWWorkSpace(isNonAdmin);
                                        // Reads the handle of the datasource that is active after
                                        // the login.
                                        foundWorkSpace.DSHandle = ODOTPWWrappers.PWWrappers.aaApi_GetActiveDatasource();
                                        newDir.DSHandle = foundWorkSpace.DSHandle;
                                        // Same admin rule as in the reuse branch above, written as
                                        // a single expression.
                                        newDir.boolEnableDontConfigure = !isNonAdmin;

                                        StringBuilder sbName = new StringBuilder(1024);
                                        int size = 1024;
                                        // If the name cannot be read, the session stays open and
                                        // the workspace keeps no name, but processing still moves
                                        // on to the project lookup.
                                        if (ODOTPWWrappers.PWWrappers.aaApi_GetActiveDatasourceName(sbName, size))
                                        {
                                            foundWorkSpace.strPWDSName = sbName.ToString();
                                            IntPtr dataBuffer = IntPtr.Zero;
                                            dataBuffer = ODOTPWWrappers.PWWrappers.aaApi_SelectDataSourceDataBufferByHandle(foundWorkSpace.DSHandle);
                                            // The display name is read from the datasource data
                                            // buffer, which is freed straight after.
                                            string dsDisplayName = ODOTPWWrappers.PWWrappers.aaApi_DmsDataBufferGetStringProperty(dataBuffer, 3, 0);
                                            foundWorkSpace.strPWDSDisplayName = dsDisplayName;
                                            ODOTPWWrappers.PWWrappers.aaApi_DmsDataBufferFree(dataBuffer);
                                        }
                                        else
                                        {
                                            // the user stays logged in
                                        }
                                    }
                                    else
                                    {
                                        // no dataSource logged in, skip this one!
                                        continue;
                                    }

                                }
                                // however, now import the project -Sync folder and set it up for the new dir

                                // so get the projhandle by new name and set the workspace path
                                IntPtr activatedDS = ODOTPWWrappers.PWWrappers.aaApi_ActivateDatasourceByHandle(foundWorkSpace.DSHandle);
                                // The datasource is activated first so the project and document
                                // calls below act on it. The replace strips
                                // "PW:\\<datasource>\DOCUMENTS\" to leave a project path relative
                                // to the datasource; for example, "PW:\\DS1\DOCUMENTS\A\SYNC\"
                                // gives "A\SYNC\". The line is upper-cased so the prefix matches
                                // regardless of its case.
                                string wsPath = newLine.ToUpper().Replace(@"PW:\\" + dataSourceName.ToUpper() + @"\DOCUMENTS\", "");

                                // A value above zero means the project was found. Anything else
                                // falls through to the folder-not-found message for this line.
                                int projectID = ODOTPWWrappers.PWWrappers.aaApi_GetProjectIdByNamePath(wsPath);

                                if (projectID > 0)
                                {
                                    // get the projectNamePath fur the setting
                                    int parentProjectId = ODOTPWWrappers.PWWrappers.aaApi_GetProjectIdByNamePath(Path.GetDirectoryName(wsPath.TrimEnd('\\')));
                                    // The sync project's parent becomes the dir's workspace path.
                                    // "A\SYNC\" is trimmed to "A\SYNC", whose directory is "A",
                                    // and that project's full name path plus a trailing backslash
                                    // is stored. If the parent lookup or the name call fails,
                                    // strPWWorkSpaceDir stays empty.
                                    if (parentProjectId > 0)
                                    {
                                        char sepChar = '\\';

                                        StringBuilder sbProjPath = new StringBuilder(1024);
                                        if (ODOTPWWrappers.PWWrappers.aaApi_GetProjectNamePath2(parentProjectId, false, sepChar, sbProjPath, 1024))
                                        {
                                            newDir.strPWWorkSpaceDir = sbProjPath.ToString() + @"\";
                                        }
                                    }

                                    // select the project as the active filter
                                    if (ODOTPWWrappers.PWWrappers.aaApi_SelectProject(projectID) <= 0)
                                    {
                                        //error, failed to select project
                                        System.Windows.Forms.MessageBox.Show("Workspace omitted from dialog! " + newDir.strPWWorkSpaceDir + ", Failed to select Sync folder, \n" + ODOTPWWrappers.PWWrappers.aaApi_GetLastErrorDetail());

                                    }
                                    else
                                    {
                                        // selected, time to select the docs

                                        int docCount = ODOTPWWrappers.PWWrappers.aaApi_SelectDocumentsByProjectId(projectID);
                                        // docCount is the number of documents selected in the
                                        // project; their rows, 0 to docCount - 1, are read by
                                        // index. settingsFound stays false when no SetUpInfo.xml
                                        // row turns up, including when nothing is selected.
                                        bool settingsFound = false;

                                        if (docCount > 0)
                                        {
                                            // The loop stops at the first row whose versioned file
                                            // name equals SetUpInfo.xml, ignoring case.
                                            for (int i = 0; i <= docCount - 1; i++)
                                            {
                                                // get the docstring of each and if setupinfo.xml, we copycout, read that and enter our  dirs, add to workspace, done. can move one if you will

                                                string filename = ODOTPWWrappers.PWWrappers.aaApi_GetDocumentStringProperty((int)ODOTPWWrappers.PWDocProperty.WSDM_VERSIONED_FILE_NAME, i);

                                                if (filename.ToUpper() == @"SetUpInfo.xml".ToUpper())
                                                {
                                                    //import the file into memory
                                                    settingsFound = true;
                                                    // The matching row's document number is used to copy
                                                    // the file out, and the path of the local copy is
                                                    // written into sbTempFile.
                                                    int docID = ODOTPWWrappers.PWWrappers.aaApi_GetDocumentNumericProperty((int)ODOTPWWrappers.PWDocProperty.DM_DOCNUM, i);

                                                    StringBuilder sbTempFile = new StringBuilder(1024);
                                                    bool loaded = ODOTPWWrappers.PWWrappers.aaApi_CopyOutDocument(projectID, docID, null, sbTempFile, 1024);

                                                    // Success is judged by whether the path written into
                                                    // sbTempFile exists on disk.
                                                    if (File.Exists(sbTempFile.ToString()))
                                                    {
                                                        using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(sbTempFile.ToString()))
                                                        {
                                                            // Attributes of the first OHDOTCEv02WorkSpaceInfo
                                                            // element fill the dir: Description sets both the
                                                            // old and the current description, and WorkSpaceName
                                                            // sets the old workspace name.
                                                            reader.ReadToFollowing("OHDOTCEv02WorkSpaceInfo"); //to actually get inside the contents of the PWinfo element (else we dont get a line!)
                                                            //first get the attributes from this specific element by name, as we already know the names!
                                                            reader.MoveToFirstAttribute();
                                                            do
                                                            {
                                                                string at_name = reader.LocalName;
                                                                string at_val = reader.Value;

                                                                // Attribute names are compared ignoring case. The
                                                                // old and current descriptions start equal.
                                                                if (at_name.ToUpper() == "Description".ToUpper())
                                                                {
                                                                    newDir.oldstrPWWorkspaceDesc = at_val;
                                                                    newDir.strPWWorkspaceDesc = at_val;
                                                                }
                                                                else if (at_name.ToUpper() == "WorkSpaceName".ToUpper())
                                                                {
                                                                    newDir.oldstrPWWorkSpaceName = at_val;
                                                                }
                                                            } while (reader.MoveToNextAttribute());

                                                            // add this new dir to the workspace for this DS
                                                            foundWorkSpace.WorkSpaceDirs.Add(newDir);

                                                            // make the tab indicate something is valid (boolsetup flag is what we use to verify all is wel)
                                                            (Tabs[1] as PWTabViewModel).boolSetup = true;

                                                            // if the workspace was newly created, also add that one to the pwtab! (logic is in the bool set earlier)
                                                            if (isNewWorkSpace)
                                                            {
                                                                (Tabs[1] as PWTabViewModel).PWWorkSpaces.Add(foundWorkSpace);
                                                            }

                                                        }
                                                    }
                                                    else
                                                    {
                                                        // error, failed to copy out 
                                                        System.Windows.Forms.MessageBox.Show("Workspace omitted from dialog! " + newDir.strPWWorkSpaceDir + ", Failed to copy out setup info from sync folder, \n" + ODOTPWWrappers.PWWrappers.aaApi_GetLastErrorDetail());
                                                    }


                                                    // Reached after the first match whether or not the
                                                    // copy-out succeeded. On success the dir was added
                                                    // to the workspace first, then the tab's boolSetup
                                                    // was set true, and only then did a new workspace
                                                    // join the PW tab. The tab's Add handler therefore
                                                    // stamps the dir true, and this class's subtab
                                                    // handler picks the dir up from the workspace's
                                                    // existing list. If the settings were not read, a
                                                    // new workspace is never added to the tab.
                                                    break;
                                                    // once found, dont search anymore
                                                }
                                            }
                                        }

                                        // Also reached when the project holds no documents.
                                        if (!settingsFound)
                                        {
                                            // omit this one with message - settings not found in sync folder
                                            System.Windows.Forms.MessageBox.Show("Workspace omitted from dialog! " + newDir.strPWWorkSpaceDir + ", Setup info within sync folder not found or insufficient access");
                                        }
                                    }


                                }
                                else
                                {
                                    // error, workspace folder not found
                                    System.Windows.Forms.MessageBox.Show("Workspace omitted from dialog! " + newLine + ", workspace folder doesnt exist or insufficient access");
                                }

                            }
                            else
                            {
                                // so its a not ProjectWise Syncfolder, but check if it exists
                                // if it does exist, check for someting if it has importable stuff, else give a message, and add as newworkspace
                                if (Directory.Exists(newLine))
                                {
                                    // exists, good, but still need settings added before loading it.
                                    if (File.Exists(newLine + "SetUpInfo.xml".ToUpper()))
                                    {
                                        // load it
                                        using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(newLine + "SetUpInfo.xml".ToUpper()))
                                        {
                                            // Same element as in the PW case, but read from the
                                            // folder's own setup file. Only the first Description
                                            // attribute is used, and it creates one local subtab.
                                            reader.ReadToFollowing("OHDOTCEv02WorkSpaceInfo"); //to actually get inside the contents of the PWinfo element (else we dont get a line!)
                                                                                               //first get the attributes from this specific element by name, as we already know the names!
                                            reader.MoveToFirstAttribute();
                                            do
                                            {
                                                string at_name = reader.LocalName;
                                                string at_val = reader.Value;

                                                if (at_name.ToUpper() == "Description".ToUpper())
                                                {
                                                    // The subtab is named by the Description value, with
                                                    // its old and current names equal. Its workspace dir
                                                    // is the parent of the listed folder; for example,
                                                    // "D:\WS\Proj\Sync\" gives "D:\WS\Proj\".
                                                    LocalNetworkVersionTabViewModel newVer = new LocalNetworkVersionTabViewModel(at_val);
                                                    newVer.oldName = at_val;

                                                    newVer.name = at_val;
                                                    newVer.strCustomConfigDir = "";
                                                    newVer.strWorkSetCFGDir = "";
                                                    // Like PW entries, local entries start with
                                                    // boolDontConfigure set and with empty config and
                                                    // work-set dirs.
                                                    newVer.boolDontConfigure = true;
                                                    newVer.strWorkSpaceDir = Directory.GetParent(newLine.TrimEnd('\\')).FullName + @"\";

                                                    (Tabs[0] as LocalNetworkTabViewModel).SubTabs.Add(newVer);
                                                    (Tabs[0] as LocalNetworkTabViewModel).subTabSelectedIndex = 0;

                                                    (Tabs[0] as LocalNetworkTabViewModel).boolSetup = true;

                                                    // Stops after the first Description. Adding the
                                                    // subtab raised the SubTabs collection event, so
                                                    // canNext already tracks it, and the local tab is
                                                    // marked as set up with its first subtab selected.
                                                    break;
                                                }
                                            } while (reader.MoveToNextAttribute());
                                        }
                                    }
                                    else
                                    {
                                        // omit message -  settings not found
                                        System.Windows.Forms.MessageBox.Show("Workspace omitted from dialog! " + newLine + ", Setup info within sync folder doesnt exist or insufficient access");
                                    }
                                }
                                else
                                {
                                    // omit this one with message-Sync folder not found!
                                    System.Windows.Forms.MessageBox.Show("Workspace omitted from dialog! " + newLine + ", workspace folder doesnt exist or insufficient access");
                                }


                            }

                        }
                        catch (Exception ex)
                        {
                            // omit this one with message - the line could not be loaded
                            System.Windows.Forms.MessageBox.Show("Workspace omitted from dialog! " + line + ", " + ex.Message);
                        }
                    }

                }

                else
                {
                    // its not there
                    System.Windows.Forms.MessageBox.Show("No workspace found to load, " + syncFilelocation + "not found!");
                }
            }
            catch (Exception ex)
            {
                // Reached for failures before the per-line loop, such as a missing registry key or
                // an empty path value.
                System.Windows.Forms.MessageBox.Show("No workspace found to load, " + ex.Message);
            }





        }


    }
}
