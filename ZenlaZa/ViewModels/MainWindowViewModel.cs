/*
 * Drives the two-page setup wizard and performs the install. On the install command it copies
 * every valid workspace from the setup page's tabs into a taskData snapshot. It then runs, in
 * order, the local-folder setup, the server-side setup through PWWrappers, the rewrite of the
 * sync-locations file and the log save, and moves to the final page. Every step reports through
 * the shared GlobalVars.Log collection instead of throwing, so a failed workspace is skipped and
 * the rest continue. The setup steps' results track only template downloads and decide whether the
 * final page offers sync.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using ZenlaZa.Commands;
using ZenlaZa.Pages;
using ZenlaZa.interfaces;
using ZenlaZa.Globals;
using System.Windows.Media;
using ZenlaZa.Models;
using ODOTPWWrappers;
using System.Runtime.InteropServices;
using System.Xml;
using System.IO;

namespace ZenlaZa.ViewModels
{
    /// <summary>
    /// Owns the page list and the current page index. Each page receives this instance in its
    /// constructor.
    /// </summary>
    public class MainWindowViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Used by every setter below. The names passed must match the bound property names
        /// exactly, or the view will not refresh.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region Properties        
        /// <summary>
        /// Index order is the wizard order. The install step advances by one and casts the next
        /// page to Final, so this order must stay as built in the constructor.
        /// </summary>
        private List<Page> _PageOrder = new List<Page>();
        private int _curPage = 0;
        private Page _currentPage;
        /// <summary>
        /// Replaced with the Setup/Update caption in the constructor before any binding reads it.
        /// </summary>
        string _installbtnText = "Install";
        /// <summary>
        /// Becomes Collapsed once the install has advanced to the final page.
        /// </summary>
        private Visibility _btnVis = Visibility.Visible;
        #endregion

        #region Constructor
        public MainWindowViewModel()
        {
            installbtnText = "Setup/Update";
            // The setup page must come first and Final second. curPage starts at 0, and
            // InstallCommandMethod casts the page after the current one to Final.
            PageOrder.Add(new WorkSpaceSetup(this));
            PageOrder.Add(new Final(this));

            // currentPage is not derived from curPage. Every change in this class sets both by
            // hand, here and after the install.
            currentPage = PageOrder[curPage];

            InstallCommand = new InstallCommand(this);

        }


        #endregion

        #region Properties implementation
        public List<Page> PageOrder { get { return _PageOrder; } set { _PageOrder = value; OnPropertyChanged("PageOrder"); } }
        public int curPage { get { return _curPage; } set { _curPage = value; OnPropertyChanged("curPage"); } }
        public Page currentPage { get { return _currentPage; } set { _currentPage = value; OnPropertyChanged("currentPage"); } }
        public Visibility btnVis { get { return _btnVis; } set { _btnVis = value; OnPropertyChanged("btnVis"); } }
        public string installbtnText { get { return _installbtnText; } set { _installbtnText = value; OnPropertyChanged("installbtnText"); } }
        #endregion

        #region InstallCommand
        /// <summary>
        /// Runs the whole install in one call. It takes a snapshot, runs the two setup steps,
        /// writes the locations file and the log file, and then shows the final page. Messages from
        /// every step accumulate in GlobalVars.Log in that order.
        /// </summary>
        public void InstallCommandMethod()
        {
            // The wait cursor is kept for the whole install and cleared at the end of this method.
            Mouse.OverrideCursor = Cursors.Wait;

            // All later steps read this snapshot instead of the tabs, so entries that fail IsValid
            // are already filtered out. The steps can also write into the copies without changing
            // what the view shows.
            taskData curData = getDeepDataCopy();

            // Starts true and turns false if either setup step reports a failed template download.
            // Folder and file errors do not affect it.
            bool boolNetConnection = true;

            // Local setup runs before the server setup. Both always run, even when the first
            // reports a failed download.
            if (!setupNonPWWorkSpaces(curData)) { boolNetConnection = false; }
            if (!setupPWWorkSpaces(curData)) { boolNetConnection = false; }
            // Runs after both setups, so the locations file lists every workspace in the snapshot
            // whether or not its setup succeeded.
            updateAllWorkSpaceLocFile(curData);
            // Saved last, so the file contains the messages of all the steps above. The save's own
            // success or failure message is added after writing and is not in the file.
            saveLog(curData);

            //update final page
            if (!(curPage + 1 > PageOrder.Count() - 1))
            {
                // The guard above advances only when a next page exists. With two pages, curPage 0
                // becomes 1; a second call then finds 1 + 1 > 1 and stays on the final page
                // without changing its button.
                curPage = curPage + 1;
                currentPage = PageOrder[curPage];

                // Assumes the page now shown is the Final page added in the constructor. Any other
                // page type at this index would make the cast throw.
                Final curFinalPage = (Final)PageOrder[curPage];
                FinalViewModel finalViewModel = (FinalViewModel)curFinalPage.DataContext;

                // Assigned through the property so that the final page raises a Results change
                // notification and its list rebinds.
                finalViewModel.Results = GlobalVars.Log;
                // The sync button is shown only when no template download failed. A folder or file
                // error alone still leaves it visible.
                if (!boolNetConnection)
                {
                    finalViewModel.visSyncButton = Visibility.Collapsed;
                }
                else
                {
                    finalViewModel.visSyncButton = Visibility.Visible;
                }

                // Hides the install button once the wizard has moved on, so the install is not
                // offered again from the final page.
                btnVis = Visibility.Collapsed;
            }

            // Cleared only here, at the end of the method.
            Mouse.OverrideCursor = null;

        }
        public ICommand InstallCommand { get; private set; }

        /// <summary>
        /// True only when at least one enabled tab has entries to set up and every entry that would
        /// be used is valid. A single invalid local sub tab or server workspace folder in an
        /// enabled tab disables the install, even though getDeepDataCopy would just skip it.
        /// </summary>
        public bool canInstallCommand
        {
            get
            {
                // Remains false when no enabled tab contains anything. For example, both setup
                // flags can be on with no sub tabs or folders added yet.
                bool boolSomethingToSetup = false;
                foreach (Page page in PageOrder)
                {
                    if (page is WorkSpaceSetup)
                    {
                        WorkSpaceSetupViewModel workSpaceSetupViewModel = (WorkSpaceSetupViewModel)page.DataContext;

                        foreach (iTab tab in workSpaceSetupViewModel.Tabs)
                        {
                            if (tab is LocalNetworkTabViewModel)
                            {
                                // Tabs whose setup flag is off are ignored entirely, even if their
                                // entries are invalid.
                                if ((tab as LocalNetworkTabViewModel).boolSetup)
                                {
                                    if ((tab as LocalNetworkTabViewModel).SubTabs.Count > 0)
                                    {
                                        foreach (iTab subtab in (tab as LocalNetworkTabViewModel).SubTabs)
                                        {
                                            // Returns at the first invalid entry. The order of
                                            // tabs and entries therefore never changes the result,
                                            // only how soon it is found.
                                            if (!(subtab as LocalNetworkVersionTabViewModel).IsValid)
                                            {
                                                return false;
                                            }

                                        }
                                        // Reached only when every sub tab of this tab passed
                                        // validation.
                                        boolSomethingToSetup = true;
                                    }
                                }
                            }
                            else if (tab is PWTabViewModel)
                            {
                                if ((tab as PWTabViewModel).boolSetup)
                                {
                                    // An enabled server tab with no server workspaces adds nothing
                                    // to set up.
                                    if ((tab as PWTabViewModel).PWWorkSpaces.Count > 0)
                                    {
                                        foreach (PWWorkSpace pWws in (tab as PWTabViewModel).PWWorkSpaces)
                                        {

                                            // A server workspace with no folders neither blocks
                                            // the install nor counts as something to set up.
                                            if (pWws.WorkSpaceDirs.Count > 0)
                                            {
                                                foreach (PWWorkSpaceDir pWsd in pWws.WorkSpaceDirs)
                                                {
                                                    if (!pWsd.IsValid)
                                                    {
                                                        return false;
                                                    }
                                                }
                                                // Set for each server workspace whose folders all
                                                // validated. A later invalid folder still returns
                                                // false.
                                                boolSomethingToSetup = true;
                                            }

                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // False here means nothing was found to set up. An invalid entry has already
                // returned false above.
                return boolSomethingToSetup;
            }
        }

        /// <summary>
        /// Builds a taskData from the setup page's tabs, copying every value into new objects.
        /// setupPWWorkSpaces later writes into these copies when it fills empty old values, and the
        /// bound view models stay untouched. Unlike canInstallCommand, invalid entries are skipped
        /// here instead of rejecting the whole copy.
        /// </summary>
        public taskData getDeepDataCopy()
        {
            // A fresh snapshot on every call, so a second install starts from the tabs' current
            // values and not from a previous run's changes.
            taskData curData = new taskData();

            foreach (Page page in PageOrder)
            {
                if (page is WorkSpaceSetup)
                {
                    WorkSpaceSetupViewModel workSpaceSetupViewModel = (WorkSpaceSetupViewModel)page.DataContext;

                    foreach (iTab tab in workSpaceSetupViewModel.Tabs)
                    {
                        if (tab is LocalNetworkTabViewModel)
                        {
                            // The flag is copied even when false. setupNonPWWorkSpaces checks it
                            // before it reads WorkSpaceDirs.
                            curData.boolLocalNetworkSetup = (tab as LocalNetworkTabViewModel).boolSetup;
                            if ((tab as LocalNetworkTabViewModel).boolSetup)
                            {
                                if ((tab as LocalNetworkTabViewModel).SubTabs.Count > 0)
                                {
                                    foreach (iTab subtab in (tab as LocalNetworkTabViewModel).SubTabs)
                                    {
                                        //get WorkSpaceDir
                                        if ((subtab as LocalNetworkVersionTabViewModel).IsValid)
                                        {
                                            // strWorkSpaceDir arrives here with a trailing
                                            // backslash, added by the sub tab's setter. The setup
                                            // steps still check for the backslash before they
                                            // build paths.
                                            WorkSpaceData newWorkSpaceData = new WorkSpaceData();
                                            newWorkSpaceData.strWorkSpaceDir = (subtab as LocalNetworkVersionTabViewModel).strWorkSpaceDir;
                                            newWorkSpaceData.strWorkSetCFGDir = (subtab as LocalNetworkVersionTabViewModel).strWorkSetCFGDir;
                                            newWorkSpaceData.Desc = (subtab as LocalNetworkVersionTabViewModel).name;
                                            // oldName carries the description from an existing
                                            // setup file. setupNonPWWorkSpaces compares it with
                                            // Desc to decide whether the file is rewritten.
                                            newWorkSpaceData.oldDesc = (subtab as LocalNetworkVersionTabViewModel).oldName;
                                            newWorkSpaceData.boolDontConfigure = (subtab as LocalNetworkVersionTabViewModel).boolDontConfigure;
                                            // Only valid sub tabs reach the list, so
                                            // setupNonPWWorkSpaces never sees an empty or
                                            // unparsable folder path.
                                            curData.WorkSpaceDirs.Add(newWorkSpaceData);
                                        }
                                    }
                                }
                            }

                        }
                        else if (tab is PWTabViewModel)
                        {
                            // If several tabs of the same kind existed, the last one's flag would
                            // win, while entries from all of them would still be added.
                            curData.boolPWExplorerSetup = (tab as PWTabViewModel).boolSetup;
                            if ((tab as PWTabViewModel).boolSetup)
                            {
                                if ((tab as PWTabViewModel).PWWorkSpaces.Count > 0)
                                {
                                    foreach (PWWorkSpace pWws in (tab as PWTabViewModel).PWWorkSpaces)
                                    {
                                        //get pws
                                        PWWorkSpace newpWws = new PWWorkSpace(pWws.asNonAdmin);
                                        // The datasource handle is copied so that
                                        // setupPWWorkSpaces can activate the same datasource. The
                                        // asNonAdmin value goes to the constructor.
                                        newpWws.DSHandle = pWws.DSHandle;
                                        newpWws.strPWDSDisplayName = pWws.strPWDSDisplayName;
                                        newpWws.strPWDSName = pWws.strPWDSName;

                                        // A server workspace is copied even when it has no valid
                                        // folders, so its datasource is still activated during
                                        // setup.
                                        if (pWws.WorkSpaceDirs.Count > 0)
                                        {
                                            foreach (PWWorkSpaceDir pWsd in pWws.WorkSpaceDirs)
                                            {
                                                //get pwsd
                                                if (pWsd.IsValid)
                                                {
                                                    // Only folders that pass IsValid are copied. The old
                                                    // description and old name are copied as well,
                                                    // because the server setup compares them with the
                                                    // current values to decide on renames.
                                                    PWWorkSpaceDir newpWsd = new PWWorkSpaceDir();
                                                    newpWsd.strPWWorkspaceDesc = pWsd.strPWWorkspaceDesc;
                                                    newpWsd.strPWWorkSpaceDir = pWsd.strPWWorkSpaceDir;
                                                    newpWsd.oldstrPWWorkspaceDesc = pWsd.oldstrPWWorkspaceDesc;
                                                    newpWsd.oldstrPWWorkSpaceName = pWsd.oldstrPWWorkSpaceName;
                                                    newpWsd.boolDontConfigure = pWsd.boolDontConfigure;
                                                    newpWws.WorkSpaceDirs.Add(newpWsd);
                                                }
                                            }
                                        }

                                        curData.PWExplorerDataSources.Add(newpWws);
                                    }
                                }
                            }
                        }

                    }
                }
            }

            // Returns the snapshot. An empty snapshot is possible, and both setup steps then do
            // nothing.
            return curData;
        }

        /// <summary>
        /// Sets up each local workspace in the snapshot. It creates the folder tree, the defaults
        /// text file and the SyncData setup file, and, unless configuration is turned off, the cfg
        /// file next to the workspace folder. Existing folders and files are left as they are and
        /// logged. The only rewrite is the setup file's Description when the recorded old
        /// description differs. A failed required step logs an error and moves on to the next
        /// workspace. Returns false when any cfg download failed; otherwise true, including when
        /// local setup is off.
        /// </summary>
        public static bool setupNonPWWorkSpaces(taskData curData)
        {
            // Only cfg download failures clear this. Folder and file errors are reported in the
            // log alone.
            bool boolDownloaded = true;
            // With local setup off, nothing is logged and the method returns true.
            if (curData.boolLocalNetworkSetup)
            {
                foreach (WorkSpaceData WorkSpace in curData.WorkSpaceDirs)
                {

                    // If the root folder cannot be created, continue skips every later step for
                    // this workspace, because they all build paths under it.
                    if (!Directory.Exists(WorkSpace.strWorkSpaceDir))
                    {
                        try
                        {
                            Directory.CreateDirectory(WorkSpace.strWorkSpaceDir);
                            GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "Created folder, " + WorkSpace.strWorkSpaceDir });
                        }
                        catch (Exception ex)
                        {
                            GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to create folder, " + WorkSpace.strWorkSpaceDir + ", WorkSpace setup aborted!\n    " + ex.Message.ToString() });
                            continue;
                        }
                    }
                    else
                    {
                        // An existing folder is reported and reused. Nothing in it is deleted.
                        GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "Folder already exists, " + WorkSpace.strWorkSpaceDir });
                    }


                    string strWorkSetCFGSlash = "";
                    // Adds a separator only when the root lacks one. D:\WS\ and D:\WS both give
                    // D:\WS\WorkSetCFGs.
                    if (WorkSpace.strWorkSpaceDir.Trim().EndsWith("\\"))
                    {
                        strWorkSetCFGSlash = "WorkSetCFGs";
                    }
                    else
                    {
                        strWorkSetCFGSlash = "\\WorkSetCFGs";
                    }
                    if (!Directory.Exists(WorkSpace.strWorkSpaceDir + strWorkSetCFGSlash))
                    {
                        try
                        {
                            Directory.CreateDirectory(WorkSpace.strWorkSpaceDir + strWorkSetCFGSlash);
                            GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "Created folder, " + WorkSpace.strWorkSpaceDir + strWorkSetCFGSlash });
                        }
                        catch (Exception ex)
                        {
                            // Unlike the other folders, a failure here is only logged, and setup
                            // of this workspace carries on.
                            GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to create folder, " + WorkSpace.strWorkSpaceDir + strWorkSetCFGSlash + "\n    " + ex.Message.ToString() });
                        }
                    }
                    else
                    {
                        GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "Folder already exists, " + WorkSpace.strWorkSpaceDir + strWorkSetCFGSlash });
                    }


                    string strLocalSlash = "";
                    // Same separator rule as above. It builds the Local folder path that
                    // ApplicationSettings is created under.
                    if (WorkSpace.strWorkSpaceDir.Trim().EndsWith("\\"))
                    {
                        strLocalSlash = "Local";
                    }
                    else
                    {
                        strLocalSlash = "\\Local";
                    }
                    if (!Directory.Exists(WorkSpace.strWorkSpaceDir + strLocalSlash))
                    {
                        try
                        {
                            Directory.CreateDirectory(WorkSpace.strWorkSpaceDir + strLocalSlash);
                            GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "Created folder, " + WorkSpace.strWorkSpaceDir + strLocalSlash });
                        }
                        catch (Exception ex)
                        {
                            GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to create folder, " + WorkSpace.strWorkSpaceDir + strLocalSlash + ", WorkSpace setup aborted!\n    " + ex.Message.ToString() });
                            // A failed Local folder ends this workspace, because
                            // ApplicationSettings and the defaults file are built under it.
                            continue;
                        }
                    }
                    else
                    {
                        GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "Folder already exists, " + WorkSpace.strWorkSpaceDir + strLocalSlash });
                    }
                    // Local must exist first. The continue in its catch skips this step when
                    // creating Local failed.
                    if (!Directory.Exists(WorkSpace.strWorkSpaceDir + strLocalSlash + "\\ApplicationSettings"))
                    {

                        try
                        {
                            Directory.CreateDirectory(WorkSpace.strWorkSpaceDir + strLocalSlash + "\\ApplicationSettings");
                            GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "Created folder, " + WorkSpace.strWorkSpaceDir + strLocalSlash + "\\ApplicationSettings" });
                        }
                        catch (Exception ex)
                        {
                            GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to create folder, " + WorkSpace.strWorkSpaceDir + strLocalSlash + "\\ApplicationSettings, WorkSpace setup aborted!\n    " + ex.Message.ToString() });
                            continue;
                        }
                    }
                    else
                    {
                        GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "Folder already exists, " + WorkSpace.strWorkSpaceDir + strLocalSlash + "\\ApplicationSettings" });
                    }
                    // An existing defaults file is never overwritten, so manual edits survive a
                    // rerun. The log asks for its contents to be checked.
                    if (File.Exists(WorkSpace.strWorkSpaceDir + strLocalSlash + "\\ApplicationSettings\\SOLRIMEXCreateWorkSetDefaults.txt"))
                    {
                        GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "SOLRIMEXCreateWorkSetDefaults.txt file already exists, leaving file as is (CADD admin should verify file contents!), " + WorkSpace.strWorkSpaceDir + strLocalSlash + "\\ApplicationSettings\\SOLRIMEXCreateWorkSetDefaults.txt" });

                    }
                    else
                    {
                        try
                        {

                            List<string> lines = new List<string>();

                            // One key = value pair per line. Most values are fixed; only the cfg
                            // location depends on the workspace.
                            lines.Add("workSetTemplateName = 000000_SOLRIMEX_Template");
                            lines.Add("allowWorkSetCFGsSel = false");
                            // With configuration turned off, the cfg location key is written with
                            // an empty value. Otherwise it takes the sub tab's strWorkSetCFGDir
                            // exactly as entered.
                            if (WorkSpace.boolDontConfigure)
                            {
                                lines.Add("workSetCFGsLoc = ");
                            }
                            else
                            {
                                lines.Add("workSetCFGsLoc = " + WorkSpace.strWorkSetCFGDir);
                            }
                            lines.Add("allowWorkSetLocSel = true");
                            lines.Add("workSetLoc = ");
                            lines.Add("allowNonPID = true");
                            lines.Add("PWUseDSWorkAreaTemplatesLoc = false");
                            lines.Add("DefaultCONNECTProduct = ");

                            string[] strLines = lines.ToArray();
                            // Written in one call. A failure is logged and does not stop this
                            // workspace's setup.
                            File.WriteAllLines((WorkSpace.strWorkSpaceDir + strLocalSlash + "\\ApplicationSettings\\SOLRIMEXCreateWorkSetDefaults.txt"), strLines);

                            GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "Created SOLRIMEXCreateWorkSetDefaults.txt file, " + WorkSpace.strWorkSpaceDir + strLocalSlash + "\\ApplicationSettings\\SOLRIMEXCreateWorkSetDefaults.txt" });
                        }
                        catch (Exception ex)
                        {
                            GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to create SOLRIMEXCreateWorkSetDefaults.txt file, " + WorkSpace.strWorkSpaceDir + strLocalSlash + "\\ApplicationSettings\\SOLRIMEXCreateWorkSetDefaults.txt (CADD Admin should create this file manually!)\n    " + ex.Message.ToString() });
                        }

                    }

                    // The continue in this folder's catch also skips the setup file and cfg steps
                    // below.
                    string strSyncDataSlash = "";
                    if (WorkSpace.strWorkSpaceDir.Trim().EndsWith("\\"))
                    {
                        strSyncDataSlash = "SyncData";
                    }
                    else
                    {
                        strSyncDataSlash = "\\SyncData";
                    }
                    if (!Directory.Exists(WorkSpace.strWorkSpaceDir + strSyncDataSlash))
                    {
                        try
                        {
                            Directory.CreateDirectory(WorkSpace.strWorkSpaceDir + strSyncDataSlash);
                            GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "Created folder, " + WorkSpace.strWorkSpaceDir + strSyncDataSlash });
                        }
                        catch (Exception ex)
                        {
                            GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to create folder, " + WorkSpace.strWorkSpaceDir + strSyncDataSlash + ", WorkSpace setup aborted!\n    " + ex.Message.ToString() });
                            continue;
                        }
                    }
                    else
                    {
                        GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "Folder already exists, " + WorkSpace.strWorkSpaceDir + strSyncDataSlash });
                    }
                    //setupworkspace file
                    if (File.Exists(WorkSpace.strWorkSpaceDir + strSyncDataSlash + "\\SetUpInfo.xml"))
                    {
                        // When the file exists but no old description was recorded, nothing is
                        // written and nothing is logged.
                        if (WorkSpace.oldDesc != "")
                        {
                            // Equal descriptions mean the file already matches, so it is left
                            // untouched.
                            if (WorkSpace.oldDesc == WorkSpace.Desc)
                            {
                                GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "SetUpInfo.xml file already exists, leaving file as is, " + WorkSpace.strWorkSpaceDir + strSyncDataSlash + "\\SetUpInfo.xml" });
                            }
                            else
                            {
                                try
                                {
                                    XmlDocument doc = new XmlDocument();
                                    // Loaded from disk, changed in memory and saved to the same
                                    // path, so the file's other content is kept. A load or save
                                    // error is logged, and setup goes on to the cfg step.
                                    doc.Load(WorkSpace.strWorkSpaceDir + strSyncDataSlash + "\\SetUpInfo.xml");

                                    // Selects the root element by the name used when the file is
                                    // created below. A file with a different root matches nothing,
                                    // so it is neither saved nor logged.
                                    XmlNodeList nodes = doc.SelectNodes("OHDOTCEv02WorkSpaceInfo");
                                    foreach (XmlNode node in nodes)
                                    {
                                        XmlAttribute att = node.Attributes["Description"];
                                        if (att != null)
                                        {
                                            att.Value = WorkSpace.Desc;
                                        }
                                        // Saving inside the loop, followed by the break below,
                                        // means only the first matching element triggers a save.
                                        // The update is logged even when the element has no
                                        // Description attribute.
                                        doc.Save(WorkSpace.strWorkSpaceDir + strSyncDataSlash + "\\SetUpInfo.xml");
                                        GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "SetUpInfo.xml file already exists, updated file for change in workspace description from " + WorkSpace.oldDesc + " to " + WorkSpace.Desc + ", " + WorkSpace.strWorkSpaceDir + strSyncDataSlash + "\\SetUpInfo.xml" });
                                        break;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Error, BrushColor = Brushes.Red, message = "SetUpInfo.xml file already exists, Failed to update file for workspace description change from " + WorkSpace.oldDesc + " to " + WorkSpace.Desc + ", " + WorkSpace.strWorkSpaceDir + strSyncDataSlash + "\\SetUpInfo.xml\n    " + ex.Message.ToString() });
                                }
                            }


                        }

                    }
                    else
                    {
                        try
                        {
                            // Four-space indentation with an XML declaration. CloseOutput makes
                            // disposing the writer also close the file.
                            XmlWriterSettings settings = new XmlWriterSettings();
                            settings.Indent = true;
                            settings.IndentChars = "    ";
                            settings.CloseOutput = true;
                            settings.OmitXmlDeclaration = false;

                            // The using block disposes the writer before the success message, so
                            // the file is complete and closed when it is logged.
                            using (XmlWriter xmlWriter = XmlWriter.Create(WorkSpace.strWorkSpaceDir + strSyncDataSlash + "\\SetUpInfo.xml", settings))
                            {
                                xmlWriter.WriteStartDocument();

                                xmlWriter.WriteStartElement("OHDOTCEv02WorkSpaceInfo");
                                // Desc becomes the Description attribute that later runs compare
                                // with the recorded old description.
                                xmlWriter.WriteAttributeString("Description", WorkSpace.Desc);
                                xmlWriter.WriteAttributeString("Type", "Local_Network");
                                xmlWriter.WriteAttributeString("XMLSchemaVersion", "1.0.0.0");
                                // A fixed child element is written; its value is the same for
                                // every workspace.
                                xmlWriter.WriteElementString("CivilVersionControl", "2~10.10.01.03");
                                xmlWriter.WriteEndElement();

                                xmlWriter.WriteEndDocument();
                                xmlWriter.Flush();
                            }
                            GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "Created SetUpInfo.xml file, " + WorkSpace.strWorkSpaceDir + strSyncDataSlash + "\\SetUpInfo.xml" });
                        }
                        catch (Exception ex)
                        {
                            GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to create SetUpInfo.xml file, " + WorkSpace.strWorkSpaceDir + strSyncDataSlash + "\\SetUpInfo.xml WorkSpace setup aborted!\n    " + ex.Message.ToString() });
                            // Without a setup file, the cfg step is skipped for this workspace.
                            continue;
                        }

                    }

                    // Don't Configure skips the cfg file entirely, whether or not one exists.
                    if (!WorkSpace.boolDontConfigure)
                    {
                        //cfg file for workspace, at same location as workspace folder
                        string strWorkSpaceName = "";
                        string strWorkSpaceCFGLoc = "";
                        // Places the cfg file beside the workspace folder. D:\Proj\WS\ is trimmed
                        // to D:\Proj\WS, which gives the name WS and the path D:\Proj\WS.cfg.
                        if (WorkSpace.strWorkSpaceDir.Trim().EndsWith("\\"))
                        {
                            strWorkSpaceName = Path.GetFileName(WorkSpace.strWorkSpaceDir.Trim().TrimEnd('\\'));
                            strWorkSpaceCFGLoc = Directory.GetParent(WorkSpace.strWorkSpaceDir.Trim().TrimEnd('\\')).FullName + "\\" + strWorkSpaceName + ".cfg";
                        }
                        else
                        {
                            strWorkSpaceName = Path.GetFileName(WorkSpace.strWorkSpaceDir.Trim());
                            strWorkSpaceCFGLoc = Directory.GetParent(WorkSpace.strWorkSpaceDir.Trim()).FullName + "\\" + strWorkSpaceName + ".cfg";
                        }

                        // An existing cfg file is kept as it is, so reruns do not replace a
                        // customised file.
                        if (File.Exists(strWorkSpaceCFGLoc))
                        {
                            GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "WorkSpace cfg file already exists, leaving file as is, " + strWorkSpaceCFGLoc });
                        }
                        else
                        {
                            // The template is fetched from the FTP location built from GlobalVars
                            // and saved straight to the cfg path.
                            bool boolNetConnection = GlobalMethods.downloadFTPFile(GlobalVars.FTPWebPrefix + GlobalVars.FTPDomain + GlobalVars.FTPWorkSpaceLoc + "Standards/Config/TemplateWorkSpaceCFG/OHDOTCEv02.cfg", strWorkSpaceCFGLoc);
                            if (!boolNetConnection)
                            {
                                boolDownloaded = false;
                                // A failed download makes the method return false. It is the last
                                // step for the workspace, so the continue skips nothing else.
                                continue;
                            }

                        }
                    }
                    else
                    {
                        // Logged once per workspace so the log shows the cfg step was skipped on
                        // purpose.
                        GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "Did not check for, create, or update WorkSpace cfg file since Don't Configure workspace was selected" });
                    }


                }
            }
            return boolDownloaded;
        }

        /// <summary>
        /// Repeats the workspace setup on the document server for each datasource in the snapshot,
        /// using PWWrappers instead of file system calls. Folders are looked up by path and created
        /// when missing. Files are written to the temp folder and uploaded as documents, and an
        /// existing setup file is checked out, edited and checked in. Unless configuration is off,
        /// it then ensures the cfg document and renames configuration blocks after a change. It
        /// also makes sure the predefined block exists and links it to the workset template
        /// folders. Returns false when a cfg template download failed.
        /// </summary>
        public static bool setupPWWorkSpaces(taskData curData)
        {
            bool boolDownloaded = true;
            if (curData.boolPWExplorerSetup)
            {
                foreach (PWWorkSpace pWWs in curData.PWExplorerDataSources)
                {
                    // Later lookups and creations act on the active datasource, so it is switched
                    // before each group of folders.
                    PWWrappers.aaApi_ActivateDatasourceByHandle(pWWs.DSHandle);
                    GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "Setting up workspaces within DataSource: " + pWWs.strPWDSName });
                    foreach (PWWorkSpaceDir pWWsd in pWWs.WorkSpaceDirs)
                    {
                        // Stays -1 unless the folder can be selected. It becomes the folder where
                        // the cfg document is searched for and uploaded.
                        int WorkspaceParentFolderID = -1;
                        // Returns a positive id when the folder path exists. Zero or less is
                        // treated as missing.
                        int workSpaceFolderID = PWWrappers.aaApi_GetProjectIdByNamePath(pWWsd.strPWWorkSpaceDir);
                        if (workSpaceFolderID > 0)
                        {
                            GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "WorkSpace folder already exists, " + pWWsd.strPWWorkSpaceDir });
                            //get WorkspaceParentFolderID
                            if (PWWrappers.aaApi_SelectProject(workSpaceFolderID) > 0)
                            {
                                // The select call must succeed first, because the property read
                                // takes row 0 of the selection. Numeric property 22 of that row is
                                // kept as the parent id for the cfg document.
                                WorkspaceParentFolderID = PWWrappers.aaApi_GetProjectNumericProperty(22, 0);
                            }
                            else
                            {
                                string strErr = PWWrappers.aaApi_GetLastErrorMessage() + ": " + PWWrappers.aaApi_GetLastErrorDetail();
                                GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to get workspace parent folder for " + pWWsd.strPWWorkSpaceDir + " WorkSpace setup aborted!\n    " + strErr });
                                // Without the parent id, the rest of this folder's setup is
                                // skipped, including Local and SyncData.
                                continue;
                            }
                        }
                        else
                        {
                            // createMissingPWFolder returns -1 on failure, which skips this
                            // folder. No message is logged here for that case.
                            workSpaceFolderID = GlobalMethods.createMissingPWFolder(pWWsd.strPWWorkSpaceDir, true);
                            if (workSpaceFolderID == -1)
                            {
                                continue;
                            }
                            else
                            {
                                if (PWWrappers.aaApi_SelectProject(workSpaceFolderID) > 0)
                                {
                                    WorkspaceParentFolderID = PWWrappers.aaApi_GetProjectNumericProperty(22, 0);
                                }
                                else
                                {
                                    string strErr = PWWrappers.aaApi_GetLastErrorMessage() + ": " + PWWrappers.aaApi_GetLastErrorDetail();
                                    GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to get workspace parent folder for " + pWWsd.strPWWorkSpaceDir + " WorkSpace setup aborted!\n    " + strErr });
                                    continue;
                                }

                            }

                        }

                        string strLocalSlash = "";
                        // Same separator rule as the local setup: a trailing backslash decides
                        // whether Local gets one in front.
                        if (pWWsd.strPWWorkSpaceDir.Trim().EndsWith("\\"))
                        {
                            strLocalSlash = "Local";
                        }
                        else
                        {
                            strLocalSlash = "\\Local";
                        }
                        //create local folder
                        int LocalFolderID = PWWrappers.aaApi_GetProjectIdByNamePath(pWWsd.strPWWorkSpaceDir + strLocalSlash);
                        // Checked by path first, so an existing folder is only logged and not
                        // created again.
                        if (LocalFolderID > 0)
                        {
                            GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "WorkSpace Local folder already exists, " + pWWsd.strPWWorkSpaceDir + strLocalSlash });
                        }
                        else
                        {
                            LocalFolderID = GlobalMethods.createMissingPWFolder(pWWsd.strPWWorkSpaceDir + strLocalSlash, true);
                        }

                        //create application settings folder
                        int AppSettingsFolderID = PWWrappers.aaApi_GetProjectIdByNamePath(pWWsd.strPWWorkSpaceDir + strLocalSlash + "\\ApplicationSettings");
                        // ApplicationSettings is the folder where the defaults document is
                        // searched for and uploaded, so its id feeds both steps below.
                        if (AppSettingsFolderID > 0)
                        {
                            GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "WorkSpace Local\\ApplicationSettings folder already exists, " + pWWsd.strPWWorkSpaceDir + strLocalSlash });
                        }
                        else
                        {
                            AppSettingsFolderID = GlobalMethods.createMissingPWFolder(pWWsd.strPWWorkSpaceDir + strLocalSlash + "\\ApplicationSettings", true);
                        }

                        bool boolSOLRIMEXCreateWorkSetDefaultExists = false;
                        //check for SOLRIMEXCreateWorkSetDefaults.txt to existance
                        int documentCount = PWWrappers.aaApi_SelectDocumentsByProjectId(AppSettingsFolderID);
                        if (documentCount > 0)
                        {
                            for (int i = 0; i <= documentCount - 1; i++)
                            {
                                // Properties are read by row index from the set that the select
                                // call above just loaded. The name comparison below ignores case.
                                string docName = PWWrappers.aaApi_GetDocumentStringProperty((int)PWDocProperty.WSDM_VERSIONED_FILE_NAME, i);
                                if (docName.ToUpper() == "SOLRIMEXCreateWorkSetDefaults.txt".ToUpper())
                                {
                                    boolSOLRIMEXCreateWorkSetDefaultExists = true;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            boolSOLRIMEXCreateWorkSetDefaultExists = false;
                        }

                        // An existing defaults document is never replaced. This matches the local
                        // setup.
                        if (boolSOLRIMEXCreateWorkSetDefaultExists)
                        {

                            //log message, already exists, leaving file as is
                            GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "SOLRIMEXCreateWorkSetDefaults.txt file already exists, leaving file as is (CADD admin should verify file contents!), " + pWWsd.strPWWorkSpaceDir + strLocalSlash + "\\ApplicationSettings\\SOLRIMEXCreateWorkSetDefaults.txt" });
                        }
                        else
                        {
                            try
                            {
                                //create file and upload it to location
                                List<string> lines = new List<string>();

                                // Same content as the local defaults file, except that the cfg
                                // location key is always empty here.
                                lines.Add("workSetTemplateName = 000000_SOLRIMEX_Template");
                                lines.Add("allowWorkSetCFGsSel = false");
                                lines.Add("workSetCFGsLoc = ");
                                lines.Add("allowWorkSetLocSel = true");
                                lines.Add("workSetLoc = ");
                                lines.Add("allowNonPID = true");
                                lines.Add("PWUseDSWorkAreaTemplatesLoc = false");
                                lines.Add("DefaultCONNECTProduct = ");

                                string[] strLines = lines.ToArray();

                                string tempPath = System.IO.Path.GetTempPath();
                                // The temp copy is only the upload source. It is written under the
                                // same name every time, so each folder overwrites the previous
                                // one.
                                File.WriteAllLines(tempPath + "\\SOLRIMEXCreateWorkSetDefaults.txt", strLines);

                                int NewDocid = 0;
                                int SourceDocument = 0;
                                StringBuilder FileExtension = new StringBuilder();
                                FileExtension.Append("txt");
                                int FileTypeId = PWWrappers.aaApi_GetFExtensionApplication(FileExtension);
                                int CreatedByUserId = 0;
                                int ModifiedByUserId = 0;
                                string DocumentName = "SOLRIMEXCreateWorkSetDefaults.txt";
                                string DocumentDescription = null;
                                StringBuilder strWorkingFile = new StringBuilder(2048, 2048);
                                int AttributeId = 0;
                                // Uploads the temp file into ApplicationSettings under a fixed
                                // name, with no description and zero user ids. The working-file
                                // buffer is passed with its own MaxCapacity of 2048.
                                if (PWWrappers.aaApi_CreateDocument(ref NewDocid, AppSettingsFolderID, SourceDocument, 0, 0, FileTypeId, CreatedByUserId, ModifiedByUserId, tempPath + "\\SOLRIMEXCreateWorkSetDefaults.txt", DocumentName, DocumentName, DocumentDescription, DocumentDescription, false, 2u, strWorkingFile, strWorkingFile.MaxCapacity, ref AttributeId))
                                {
                                    GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "Created SOLRIMEXCreateWorkSetDefaults.txt file, " + pWWsd.strPWWorkSpaceDir + strLocalSlash + "\\ApplicationSettings\\SOLRIMEXCreateWorkSetDefaults.txt" });

                                }
                                else
                                {

                                    // The library's last error message and detail are joined with
                                    // a colon. Setup of this folder continues after the failure.
                                    string strErrMsg = PWWrappers.aaApi_GetLastErrorMessage() + ": " + PWWrappers.aaApi_GetLastErrorDetail();
                                    GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to create SOLRIMEXCreateWorkSetDefaults.txt file, " + pWWsd.strPWWorkSpaceDir + strLocalSlash + "\\ApplicationSettings\\SOLRIMEXCreateWorkSetDefaults.txt (CADD Admin should create this file manually!)\n    " + strErrMsg });
                                }
                            }
                            catch (Exception ex)
                            {
                                GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to create SOLRIMEXCreateWorkSetDefaults.txt file, " + pWWsd.strPWWorkSpaceDir + strLocalSlash + "\\ApplicationSettings\\SOLRIMEXCreateWorkSetDefaults.txt (CADD Admin should create this file manually!)\n    " + ex.Message.ToString() });

                            }
                        }

                        string strSyncDataSlash = "";
                        if (pWWsd.strPWWorkSpaceDir.Trim().EndsWith("\\"))
                        {
                            strSyncDataSlash = "SyncData";
                        }
                        else
                        {
                            strSyncDataSlash = "\\SyncData";
                        }
                        //create syncdata folder
                        int SyncDataFolderID = PWWrappers.aaApi_GetProjectIdByNamePath(pWWsd.strPWWorkSpaceDir + strSyncDataSlash);
                        // SyncData holds the setup document. It is created when missing, in the
                        // same way as Local.
                        if (SyncDataFolderID > 0)
                        {
                            GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "WorkSpace SyncData folder already exists, " + pWWsd.strPWWorkSpaceDir + strSyncDataSlash });
                        }
                        else
                        {
                            SyncDataFolderID = GlobalMethods.createMissingPWFolder(pWWsd.strPWWorkSpaceDir + strSyncDataSlash, true);
                        }
                        bool boolSetupInfoxmlExists = false;
                        //check for SetUpInfo.xml existance
                        int documentCount2 = PWWrappers.aaApi_SelectDocumentsByProjectId(SyncDataFolderID);
                        if (documentCount2 > 0)
                        {
                            for (int i = 0; i <= documentCount2 - 1; i++)
                            {
                                string docName = PWWrappers.aaApi_GetDocumentStringProperty((int)PWDocProperty.WSDM_VERSIONED_FILE_NAME, i);
                                // The document number of each row is read so that the matching one
                                // can be checked out and checked in below.
                                int docid = PWWrappers.aaApi_GetDocumentNumericProperty((int)PWDocProperty.DM_DOCNUM, i);
                                if (docName.ToUpper() == "SetUpInfo.xml".ToUpper())
                                {
                                    boolSetupInfoxmlExists = true;



                                    // Nothing is rewritten when neither an old description nor an
                                    // old name was recorded for this folder.
                                    if ((pWWsd.oldstrPWWorkspaceDesc != "") || (pWWsd.oldstrPWWorkSpaceName != ""))
                                    {

                                        //get current folder name
                                        string strWorkspaceFileName = pWWsd.strPWWorkSpaceDir;
                                        //check for ending slash, if ending slash, remove it
                                        if (strWorkspaceFileName.EndsWith("\\"))
                                        {
                                            strWorkspaceFileName = strWorkspaceFileName.TrimEnd('\\');
                                        }
                                        // The current name is the last segment of the workspace
                                        // path. Config\WS\Proj\ is trimmed and gives Proj.
                                        string curWorkSpaceFileName = Path.GetFileName(strWorkspaceFileName);

                                        // Both values must match for the document to be left
                                        // alone. A change in either one triggers the update.
                                        if ((pWWsd.oldstrPWWorkspaceDesc == pWWsd.strPWWorkspaceDesc) && pWWsd.oldstrPWWorkSpaceName == curWorkSpaceFileName)
                                        {
                                            GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "SetUpInfo.xml file already exists, leaving file as is, " + pWWsd.strPWWorkSpaceDir + strSyncDataSlash + "\\SetUpInfo.xml" });

                                        }
                                        else
                                        {
                                            StringBuilder retLocation = new StringBuilder(1024);
                                            // retLocation receives the local path of the
                                            // checked-out copy, which is loaded and saved in
                                            // place.
                                            if (PWWrappers.aaApi_CheckOutDocument(SyncDataFolderID, docid, null, retLocation, 1024))
                                            {
                                                try
                                                {
                                                    XmlDocument doc = new XmlDocument();
                                                    doc.Load(retLocation.ToString());
                                                    XmlNodeList nodes = doc.SelectNodes("OHDOTCEv02WorkSpaceInfo");

                                                    foreach (XmlNode node in nodes)
                                                    {
                                                        // Only an old description that was recorded and
                                                        // differs changes the Description attribute.
                                                        if (pWWsd.oldstrPWWorkspaceDesc != "")
                                                        {
                                                            if (pWWsd.oldstrPWWorkspaceDesc == pWWsd.strPWWorkspaceDesc)
                                                            {
                                                                //do nothing
                                                            }
                                                            else
                                                            {
                                                                XmlAttribute att = node.Attributes["Description"];
                                                                if (att != null)
                                                                {
                                                                    att.Value = pWWsd.strPWWorkspaceDesc;
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // An empty old description is filled with the
                                                            // current one on this snapshot copy. The log line
                                                            // then shows a value, and the block rename below
                                                            // compares equal for it.
                                                            pWWsd.oldstrPWWorkspaceDesc = pWWsd.strPWWorkspaceDesc;
                                                        }

                                                        // Same rule for the workspace name, compared with
                                                        // the current last path segment.
                                                        if (pWWsd.oldstrPWWorkSpaceName != "")
                                                        {
                                                            if (pWWsd.oldstrPWWorkSpaceName == curWorkSpaceFileName)
                                                            {
                                                                //do nothing
                                                            }
                                                            else
                                                            {
                                                                XmlAttribute att = node.Attributes["WorkSpaceName"];
                                                                if (att != null)
                                                                {
                                                                    att.Value = curWorkSpaceFileName;
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Filled in the same way, so the block rename below
                                                            // sees the current name as unchanged.
                                                            pWWsd.oldstrPWWorkSpaceName = curWorkSpaceFileName;
                                                        }
                                                        // Saved to the checked-out copy. The check-in below
                                                        // sends it back to the server.
                                                        doc.Save(retLocation.ToString());
                                                        GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "SetUpInfo.xml file already exists, updated file for change in workspace description or WorkSpace name: " + pWWsd.oldstrPWWorkspaceDesc + " to " + pWWsd.strPWWorkspaceDesc + ", " + pWWsd.oldstrPWWorkSpaceName + " to " + curWorkSpaceFileName + ", " + pWWsd.strPWWorkSpaceDir + strSyncDataSlash + "\\SetUpInfo.xml" });
                                                        // Only the first matching element is updated and
                                                        // logged.
                                                        break;
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Error, BrushColor = Brushes.Red, message = "SetUpInfo.xml file already exists, Failed to update file for workspace description or WorkSpace name change:" + pWWsd.oldstrPWWorkspaceDesc + " to " + pWWsd.strPWWorkspaceDesc + ", " + pWWsd.oldstrPWWorkSpaceName + " to " + curWorkSpaceFileName + ", " + pWWsd.strPWWorkSpaceDir + strSyncDataSlash + "\\SetUpInfo.xml\n    " + ex.Message.ToString() });
                                                }

                                                //check doc back in
                                                if (PWWrappers.aaApi_CheckInDocument(SyncDataFolderID, docid))
                                                {

                                                }
                                                else
                                                {
                                                    // A failed check-in is logged apart from an edit
                                                    // failure. The edit runs in its own try, and the
                                                    // check-in is tried either way.
                                                    string strErrMsg = PWWrappers.aaApi_GetLastErrorMessage() + ": " + PWWrappers.aaApi_GetLastErrorDetail();
                                                    GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Error, BrushColor = Brushes.Red, message = "SetUpInfo.xml file already exists, Failed to update file (FAILED TO CHECK IN) for workspace description or WorkSpace name change:" + pWWsd.oldstrPWWorkspaceDesc + " to " + pWWsd.strPWWorkspaceDesc + ", " + pWWsd.oldstrPWWorkSpaceName + " to " + curWorkSpaceFileName + ", " + pWWsd.strPWWorkSpaceDir + strSyncDataSlash + "\\SetUpInfo.xml\n    " + strErrMsg });
                                                }

                                            }
                                            else
                                            {
                                                string strErrMsg = PWWrappers.aaApi_GetLastErrorMessage() + ": " + PWWrappers.aaApi_GetLastErrorDetail();
                                                // A failed check-out skips the edit but not the rest
                                                // of this folder's setup.
                                                GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Error, BrushColor = Brushes.Red, message = "SetUpInfo.xml file already exists, Failed to update file (FAILED TO CHECK OUT) for workspace description or WorkSpace name change:" + pWWsd.oldstrPWWorkspaceDesc + " to " + pWWsd.strPWWorkspaceDesc + ", " + pWWsd.oldstrPWWorkSpaceName + " to " + curWorkSpaceFileName + ", " + pWWsd.strPWWorkSpaceDir + strSyncDataSlash + "\\SetUpInfo.xml\n    " + strErrMsg });
                                            }
                                        }
                                    }
                                    // Stops at the first SetUpInfo.xml found, whether or not an
                                    // update was needed.
                                    break;
                                }
                            }

                        }
                        else
                        {
                            boolSetupInfoxmlExists = false;
                        }

                        // Created only when the scan above found no document with that name,
                        // including when the folder was empty.
                        if (!boolSetupInfoxmlExists)
                        {
                            try
                            {

                                XmlWriterSettings settings = new XmlWriterSettings();
                                settings.Indent = true;
                                settings.IndentChars = "    ";
                                settings.CloseOutput = true;
                                settings.OmitXmlDeclaration = false;
                                string tempPath = System.IO.Path.GetTempPath();

                                using (XmlWriter xmlWriter = XmlWriter.Create(tempPath + "\\SetUpInfo.xml", settings))
                                {
                                    xmlWriter.WriteStartDocument();

                                    xmlWriter.WriteStartElement("OHDOTCEv02WorkSpaceInfo");
                                    // Unlike the local file, this one also records the folder's
                                    // last path segment as WorkSpaceName. Later runs compare it
                                    // with the current name.
                                    xmlWriter.WriteAttributeString("Description", pWWsd.strPWWorkspaceDesc);
                                    xmlWriter.WriteAttributeString("Type", "PWExplorer");
                                    xmlWriter.WriteAttributeString("XMLSchemaVersion", "1.0.0.0");

                                    string strWorkspaceFileName = pWWsd.strPWWorkSpaceDir;
                                    //check for ending slash, if ending slash, remove it
                                    if (strWorkspaceFileName.EndsWith("\\"))
                                    {
                                        strWorkspaceFileName = strWorkspaceFileName.TrimEnd('\\');
                                    }

                                    // The trailing backslash is removed first so that GetFileName
                                    // returns the last folder name and not an empty string.
                                    xmlWriter.WriteAttributeString("WorkSpaceName", Path.GetFileName(strWorkspaceFileName));

                                    xmlWriter.WriteElementString("CivilVersionControl", "2~10.10.01.03");
                                    xmlWriter.WriteEndElement();

                                    xmlWriter.WriteEndDocument();
                                    xmlWriter.Flush();
                                }

                                int NewDocid = 0;
                                int SourceDocument = 0;
                                StringBuilder FileExtension = new StringBuilder();
                                FileExtension.Append("xml");
                                int FileTypeId = PWWrappers.aaApi_GetFExtensionApplication(FileExtension);
                                int CreatedByUserId = 0;
                                int ModifiedByUserId = 0;
                                string DocumentName = "SetUpInfo.xml";
                                string DocumentDescription = null;
                                StringBuilder strWorkingFile = new StringBuilder(2048, 2048);
                                int AttributeId = 0;
                                // Uploaded into the SyncData folder under the fixed file name,
                                // with the same arguments as the defaults document upload.
                                if (PWWrappers.aaApi_CreateDocument(ref NewDocid, SyncDataFolderID, SourceDocument, 0, 0, FileTypeId, CreatedByUserId, ModifiedByUserId, tempPath + "\\SetUpInfo.xml", DocumentName, DocumentName, DocumentDescription, DocumentDescription, false, 2u, strWorkingFile, strWorkingFile.MaxCapacity, ref AttributeId))
                                {
                                    GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "Created SetUpInfo.xml file, " + pWWsd.strPWWorkSpaceDir + strSyncDataSlash + "\\SetUpInfo.xml" });

                                }
                                else
                                {

                                    string strErrMsg = PWWrappers.aaApi_GetLastErrorMessage() + ": " + PWWrappers.aaApi_GetLastErrorDetail();
                                    GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to create SetUpInfo.xml file, " + pWWsd.strPWWorkSpaceDir + strSyncDataSlash + "\\SetUpInfo.xml, WorkSpace Setup aborted!\n    " + strErrMsg });
                                    // A missing setup document ends this folder's setup, skipping
                                    // the cfg and configuration block steps.
                                    continue;
                                }
                            }
                            catch (Exception ex)
                            {
                                GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to create SetUpInfo.xml file, " + pWWsd.strPWWorkSpaceDir + strSyncDataSlash + "\\SetUpInfo.xml WorkSpace Setup aborted!\n    " + ex.Message.ToString() });
                                // Any exception while writing or uploading the temp file also ends
                                // this folder's setup.
                                continue;
                            }
                        }

                        // Everything from here on, including configuration blocks and template
                        // folders, is skipped when Don't Configure is set.
                        if (!pWWsd.boolDontConfigure)
                        {
                            //cfg file for workspace, at same location as workspace folder
                            string strWorkSpaceName = "";
                            string strWorkSpaceCFGLoc = "";
                            if (pWWsd.strPWWorkSpaceDir.Trim().EndsWith("\\"))
                            {
                                strWorkSpaceName = Path.GetFileName(pWWsd.strPWWorkSpaceDir.Trim().TrimEnd('\\'));
                                // GetDirectoryName gives the parent's server path.
                                // Config\WorkSpaces\Proj\ yields Config\WorkSpaces\Proj.cfg, which
                                // is used only in log messages.
                                strWorkSpaceCFGLoc = Path.GetDirectoryName(pWWsd.strPWWorkSpaceDir.Trim().TrimEnd('\\')) + "\\" + strWorkSpaceName + ".cfg";
                            }
                            else
                            {
                                strWorkSpaceName = Path.GetFileName(pWWsd.strPWWorkSpaceDir.Trim());
                                strWorkSpaceCFGLoc = Path.GetDirectoryName(pWWsd.strPWWorkSpaceDir.Trim()) + "\\" + strWorkSpaceName + ".cfg";
                            }

                            bool boolWorkSpaceCFGExists = false;
                            // The cfg document is searched among the documents of the parent
                            // folder read earlier, not by path. Every way of reaching this line
                            // has set that id.
                            int cfgDocumentCount = PWWrappers.aaApi_SelectDocumentsByProjectId(WorkspaceParentFolderID);
                            if (cfgDocumentCount > 0)
                            {
                                for (int i = 0; i <= cfgDocumentCount - 1; i++)
                                {
                                    string docName = PWWrappers.aaApi_GetDocumentStringProperty((int)PWDocProperty.WSDM_VERSIONED_FILE_NAME, i);
                                    // Both sides are upper-cased, so Proj.CFG and proj.cfg both
                                    // count as present.
                                    if (docName.ToUpper() == strWorkSpaceName.ToUpper() + ".cfg".ToUpper())
                                    {
                                        boolWorkSpaceCFGExists = true;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                boolWorkSpaceCFGExists = false;
                            }

                            if (!boolWorkSpaceCFGExists)
                            {
                                try
                                {
                                    string tempPath = System.IO.Path.GetTempPath();

                                    bool boolNetConnection = true;
                                    // The template is saved to the temp folder as the workspace
                                    // name plus .cfg, which also becomes the uploaded document's
                                    // name.
                                    boolNetConnection = GlobalMethods.downloadFTPFile(GlobalVars.FTPWebPrefix + GlobalVars.FTPDomain + GlobalVars.FTPWorkSpaceLoc + "Standards/Config/TemplateWorkSpaceCFG/OHDOTCEv02.cfg", tempPath + "\\" + strWorkSpaceName + ".cfg");
                                    if (boolNetConnection)
                                    {

                                        int NewDocid = 0;
                                        int SourceDocument = 0;
                                        StringBuilder FileExtension = new StringBuilder();
                                        FileExtension.Append("txt");
                                        int FileTypeId = PWWrappers.aaApi_GetFExtensionApplication(FileExtension);
                                        int CreatedByUserId = 0;
                                        int ModifiedByUserId = 0;
                                        string DocumentName = strWorkSpaceName + ".cfg";
                                        string DocumentDescription = null;
                                        StringBuilder strWorkingFile = new StringBuilder(2048, 2048);
                                        int AttributeId = 0;
                                        // Uploaded to the parent folder, beside the workspace
                                        // folder, as with the local cfg file.
                                        if (PWWrappers.aaApi_CreateDocument(ref NewDocid, WorkspaceParentFolderID, SourceDocument, 0, 0, FileTypeId, CreatedByUserId, ModifiedByUserId, tempPath + "\\" + strWorkSpaceName + ".cfg", DocumentName, DocumentName, DocumentDescription, DocumentDescription, false, 2u, strWorkingFile, strWorkingFile.MaxCapacity, ref AttributeId))
                                        {
                                            GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "Created workspace cfg file, " + strWorkSpaceCFGLoc });

                                        }
                                        else
                                        {
                                            string strErrMsg = PWWrappers.aaApi_GetLastErrorMessage() + ": " + PWWrappers.aaApi_GetLastErrorDetail();
                                            GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to create workspace cfg file, " + strWorkSpaceCFGLoc + "\n    " + strErrMsg });
                                        }
                                    }
                                    else
                                    {
                                        // Only a failed download clears the result. The block and
                                        // template steps below still run.
                                        boolDownloaded = false;
                                    }


                                }
                                catch (Exception ex)
                                {
                                    // An exception here is logged without changing the result, and
                                    // the block steps continue.
                                    GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to create workspace cfg file, " + strWorkSpaceCFGLoc + "\n    " + ex.Message.ToString() });

                                }
                            }
                            else
                            {
                                //log message, already exists, leaving file as is
                                GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "WorkSpace cfg file already exists, leaving file as is, " + strWorkSpaceCFGLoc });
                            }


                            // The folder name is worked out again from the current path, in the
                            // same way as for the setup document.
                            string strWorkSpaceNameFromPath = "";
                            string strpWWsdWorkSpaceDir = pWWsd.strPWWorkSpaceDir;
                            //check for ending slash, if ending slash, remove it
                            if (strpWWsdWorkSpaceDir.EndsWith("\\"))
                            {
                                strpWWsdWorkSpaceDir = strpWWsdWorkSpaceDir.TrimEnd('\\');
                            }
                            strWorkSpaceNameFromPath = Path.GetFileName(strpWWsdWorkSpaceDir);
                            // Block names join the folder name and the description with a hyphen.
                            // Folder Proj and description Main give Proj-Main.
                            string strBlockName = strWorkSpaceNameFromPath + "-" + pWWsd.strPWWorkspaceDesc;
                            if (pWWsd.oldstrPWWorkspaceDesc != "" || pWWsd.oldstrPWWorkSpaceName != "")
                            {
                                // Renames only when a recorded old value differs. For example, old
                                // name Proj with an empty old description and description Main
                                // renames Proj- to Proj-Main, unless the setup document step
                                // filled the old description in.
                                if (pWWsd.oldstrPWWorkspaceDesc != pWWsd.strPWWorkspaceDesc || pWWsd.oldstrPWWorkSpaceName != strWorkSpaceNameFromPath)
                                {
                                    string strOldBlockName = pWWsd.oldstrPWWorkSpaceName + "-" + pWWsd.oldstrPWWorkspaceDesc;
                                    // The workspace-level block and the predefined block share the
                                    // name and are renamed in turn. Their results are not checked.
                                    modifyWorkSpaceBlockName(strOldBlockName, strBlockName);
                                    modifyWorkSpacePreDefinedBlockName(strOldBlockName, strBlockName);
                                }

                            }


                            // Returns the predefined block's id, or -1 if it could not be found or
                            // created. The out value is the id of the matching workspace-level
                            // block, or -1.
                            int preDefinedCSBID = addWorkSpaceBlock(strBlockName, pWWsd.strPWWorkSpaceDir, out int foundWorkSpaceCSB);
                            if (preDefinedCSBID > -1)
                            {
                                // Template folders are processed only when a predefined block is
                                // available to link them to.
                                setupWorkAreaTemplates(pWWsd.strPWWorkSpaceDir, preDefinedCSBID, foundWorkSpaceCSB);
                            }


                        }
                        else
                        {
                            // Logged per folder, so the log shows the cfg and block steps were
                            // skipped on purpose.
                            GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "Did not check for, create, or update WorkSpace cfg file since Don't Configure workspace was selected" });
                        }




                    }

                }
            }

            // False means at least one cfg template download failed. Other failures show only in
            // the log.
            return boolDownloaded;
        }

        /// <summary>
        /// Finds the workspace-level configuration block whose name equals the old name exactly,
        /// including case, and renames it. Returns true on a rename. Returns false when nothing
        /// matched, the rename failed or anything threw.
        /// </summary>
        public static bool modifyWorkSpaceBlockName(string stroldBlockName, string strBlockName)
        {
            try
            {
                // The selection returns a buffer. The count, names and ids are read from it by row
                // index.
                IntPtr wb = PWWrappers.workspace_selectConfBlocksByLevel(PWConstants.eWorkspaceLevelType_t.GB___WORKSPACE_LEVEL_t);
                int iCnt = PWWrappers.workspace_getItemCountInDataBuffer(wb);

                if (iCnt > 0)
                {
                    for (int p = 0; p < iCnt; p++)
                    {
                        string str = PWWrappers.workspace_getDataBufferStringProperty(wb, PWConstants.CONFBLOCK_FIELD_t.ocfld_name, p);
                        int id = PWWrappers.workspace_getDataBufferNumericProperty(wb, PWConstants.CONFBLOCK_FIELD_t.ocfld_internalid, p);
                        // Stops at the first match, so a second block with the same name is not
                        // renamed.
                        if (str == stroldBlockName)
                        {
                            // Only the name is changed; the null and 0 arguments are passed for
                            // the other fields.
                            if (PWWrappers.workspace_modifyConfBlock(id, strBlockName, null, 0u))
                            {
                                GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "Renamed workspace block file from " + stroldBlockName + " to " + strBlockName });
                                return true;
                            }
                            else
                            {
                                string strErrMsg = PWWrappers.aaApi_GetLastErrorMessage() + ": " + PWWrappers.aaApi_GetLastErrorDetail();
                                GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to name workspace block file from " + stroldBlockName + " to " + strBlockName + ", WorkSpace Setup aborted!\n    " + strErrMsg });
                                return false;
                            }

                        }
                    }
                }



            }
            catch (Exception ex)
            {
            }

            // Reached when no block matched or when an exception was thrown above.
            return false;
        }
        /// <summary>
        /// Same as modifyWorkSpaceBlockName, but over predefined-level blocks. It is called right
        /// after it with the same names.
        /// </summary>
        public static bool modifyWorkSpacePreDefinedBlockName(string stroldBlockName, string strBlockName)
        {
            try
            {
                IntPtr wb = PWWrappers.workspace_selectConfBlocksByLevel(PWConstants.eWorkspaceLevelType_t.GB___PRE_DEFINED_LEVEL_t);
                int iCnt = PWWrappers.workspace_getItemCountInDataBuffer(wb);

                if (iCnt > 0)
                {
                    for (int p = 0; p < iCnt; p++)
                    {
                        string str = PWWrappers.workspace_getDataBufferStringProperty(wb, PWConstants.CONFBLOCK_FIELD_t.ocfld_name, p);
                        int id = PWWrappers.workspace_getDataBufferNumericProperty(wb, PWConstants.CONFBLOCK_FIELD_t.ocfld_internalid, p);
                        // Exact, case-sensitive match, unlike the case-insensitive search in
                        // addWorkSpaceBlock.
                        if (str == stroldBlockName)
                        {
                            if (PWWrappers.workspace_modifyConfBlock(id, strBlockName, null, 0u))
                            {
                                GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "Renamed predefined workspace block file from " + stroldBlockName + " to " + strBlockName });
                                return true;
                            }
                            else
                            {
                                string strErrMsg = PWWrappers.aaApi_GetLastErrorMessage() + ": " + PWWrappers.aaApi_GetLastErrorDetail();
                                GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to rename predefined workspace block file from " + stroldBlockName + " to " + strBlockName + ", WorkSpace Setup aborted!\n    " + strErrMsg });
                                return false;
                            }

                        }
                    }
                }



            }
            catch (Exception ex)
            {
            }
            return false;
        }

        /// <summary>
        /// Makes the configuration blocks for one workspace path consistent. The path is split into
        /// the parent chain, the folder holding the workspaces and the workspace name. A
        /// workspace-level block with the given name, if any, is checked first, then a predefined
        /// one; their three variables are corrected through SQL updates. When no predefined block
        /// exists, it is created with those variables. Returns the predefined block's id, or -1
        /// when none could be found or made.
        /// </summary>
        public static int addWorkSpaceBlock(string strBlockName, string WorkSpaceDir, out int foundWorkSpaceCSB)
        {
            int blockid = -1;
            // Set only if a workspace-level block matches. setupWorkAreaTemplates uses it to
            // unlink that block from template folders.
            foundWorkSpaceCSB = -1;
            try
            {
                // A trailing backslash would leave an empty last part after the split, so it is
                // removed first.
                if (WorkSpaceDir.EndsWith("\\"))
                {
                    WorkSpaceDir = WorkSpaceDir.TrimEnd('\\');
                }
                string[] strSplitParts = WorkSpaceDir.Split('\\');
                string strWorkSpaceBase = "";
                string strWorkSpaceFolder = "";
                string strWorkSpaceFolderParent = "";
                int workSpaceFolderParentID = -1;
                // Root\Config\WorkSpaces\Proj splits into four parts. Index 0 starts the parent as
                // Root. Index 1 is not among the last two, so the parent becomes Root\Config.
                // Index 2 is the workspaces folder, WorkSpaces, and index 3 is the name, Proj. A
                // two-part path A\B gives parent A, name B and an empty workspaces folder.
                for (int i = 0; i < strSplitParts.Count(); i++)
                {
                    if (i == 0)
                    {
                        strWorkSpaceFolderParent = strSplitParts[i];
                    }
                    else
                    {
                        if (i >= strSplitParts.Count() - 2)
                        {
                            if (i >= strSplitParts.Count() - 1)
                            {
                                //last part of WorkSpaceDir, the workspace name
                                strWorkSpaceBase = strSplitParts[i];
                            }
                            else
                            {
                                //second to last part of WorkSpaceDir, the workspaces folder
                                strWorkSpaceFolder = strSplitParts[i];
                            }
                        }
                        else
                        {
                            //not last two parts of WorkSpaceDir, just starter folders
                            strWorkSpaceFolderParent = strWorkSpaceFolderParent + "\\" + strSplitParts[i];
                        }
                    }
                }
                // get workspace parent folder
                workSpaceFolderParentID = PWWrappers.aaApi_GetProjectIdByNamePath(strWorkSpaceFolderParent);

                // The parent id just looked up is the value the configuration variable must hold.
                // This first pass checks the workspace-level blocks, matched by name without
                // regard to case.
                IntPtr WorkSpaceCSBs = PWWrappers.workspace_selectConfBlocksByLevel(PWConstants.eWorkspaceLevelType_t.GB___WORKSPACE_LEVEL_t);
                int iCnt2 = PWWrappers.workspace_getItemCountInDataBuffer(WorkSpaceCSBs);
                if (iCnt2 > 0)
                {
                    for (int p = 0; p < iCnt2; p++)
                    {
                        string blockName = PWWrappers.workspace_getDataBufferStringProperty(WorkSpaceCSBs, PWConstants.CONFBLOCK_FIELD_t.ocfld_name, p);
                        int id = PWWrappers.workspace_getDataBufferNumericProperty(WorkSpaceCSBs, PWConstants.CONFBLOCK_FIELD_t.ocfld_internalid, p);
                        if (blockName.ToUpper() == strBlockName.ToUpper())
                        {
                            GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = strBlockName + " CSB already exists" });

                            bool boolWorkSpaceRootExists = false;
                            // Recorded for the caller. This block is only corrected here and never
                            // created.
                            foundWorkSpaceCSB = id;

                            //check the variables are correct
                            IntPtr wscbVars = PWWrappers.workspace_selectConfBlockVars(foundWorkSpaceCSB);

                            int varscount = PWWrappers.workspace_getItemCountInDataBuffer(wscbVars);
                            bool boolWorkSpaceWSD = false;
                            // Holds the id of one root variable to delete. Only the last one found
                            // is remembered.
                            int deleteWorkspaceWSDCSB = 0;
                            if (varscount > 0)
                            {
                                for (int q = 0; q < varscount; q++)
                                {
                                    string varname = PWWrappers.workspace_getDataBufferStringProperty(wscbVars, PWConstants.CONFBLOCK_VAR_FIELD_t.ocfld_confblockvar_varname, q);
                                    int varid = PWWrappers.workspace_getDataBufferNumericProperty(wscbVars, PWConstants.CONFBLOCK_VAR_FIELD_t.ocfld_confblockvar_varvalueid, q);
                                    // Variable names are compared upper-cased, so their case in
                                    // the block does not matter.
                                    if (varname.ToUpper() == "_USTN_CONFIGURATION")
                                    {
                                        IntPtr wp = default(IntPtr);
                                        int SqlLimit = 0, currentWorkSpaceParentID;
                                        // Reads the stored integer with a direct query on the
                                        // variable value table, then takes row 0, column 0 of the
                                        // result.
                                        int SqlNumResultsAvail = PWWrappers.aaApi_SqlSelect("select o_valueInt from workspace_mgt_varvalues where LINKEDID = " + varid, wp, ref SqlLimit);
                                        // int.Parse throws on an empty, missing or non-numeric
                                        // result. The outer catch then ends the whole method and
                                        // returns the id found so far.
                                        currentWorkSpaceParentID = int.Parse(PWWrappers.aaApi_SqlSelectGetData(0, 0));
                                        // Equal ids need no change. Otherwise the stored integer
                                        // is overwritten with the parent folder id.
                                        if (currentWorkSpaceParentID == workSpaceFolderParentID)
                                        {
                                            //value correct, do nothing

                                        }
                                        else
                                        {
                                            if (PWWrappers.aaApi_ExecuteSqlStatement("UPDATE workspace_mgt_varvalues SET o_valueInt = " + workSpaceFolderParentID + " WHERE LINKEDID = " + varid))
                                            {
                                                GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "Updated " + strBlockName + " CSB _USTN_CONFIGURATION variable value to " + strWorkSpaceFolderParent });
                                            }
                                            else
                                            {
                                                string strErrMsg = PWWrappers.aaApi_GetLastErrorMessage() + ": " + PWWrappers.aaApi_GetLastErrorDetail();
                                                GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to update " + strBlockName + " CSB _USTN_CONFIGURATION variable value to " + strWorkSpaceFolderParent + "\n    " + strErrMsg });
                                            }
                                        }
                                    }
                                    else if (varname.ToUpper() == "_USTN_WORKSPACESROOT")
                                    {
                                        boolWorkSpaceRootExists = true;
                                        // The root variable is kept only when the workspaces
                                        // folder is not named WORKSPACES, in any case. With that
                                        // name, it is marked for removal instead.
                                        if (strWorkSpaceFolder.ToUpper() != "WORKSPACES")
                                        {
                                            IntPtr wp = default(IntPtr);
                                            int SqlLimit = 0;
                                            int SqlNumResultsAvail = PWWrappers.aaApi_SqlSelect("select  o_valueText from workspace_mgt_varvalues where LINKEDID = " + varid, wp, ref SqlLimit);
                                            string strResults = PWWrappers.aaApi_SqlSelectGetData(0, 0);
                                            // The expected text is the configuration variable
                                            // reference, then the workspaces folder, then a
                                            // backslash. Folder MyWS gives
                                            // $(_USTN_CONFIGURATION)MyWS\.
                                            if (strResults != "$(_USTN_CONFIGURATION)" + strWorkSpaceFolder + "\\")
                                            {
                                                // Single quotes in the folder name are doubled so
                                                // that the SQL text literal keeps its shape.
                                                if (PWWrappers.aaApi_ExecuteSqlStatement("UPDATE workspace_mgt_varvalues SET o_valueText = '$(_USTN_CONFIGURATION)" + strWorkSpaceFolder.Replace("'", "''") + "\\' WHERE LINKEDID = " + varid))
                                                {
                                                    GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "Updated " + strBlockName + " CSB _USTN_WORKSPACESROOT variable value to $(_USTN_CONFIGURATION)" + strWorkSpaceFolder + "\\" });
                                                }
                                                else
                                                {
                                                    string strErrMsg = PWWrappers.aaApi_GetLastErrorMessage() + ": " + PWWrappers.aaApi_GetLastErrorDetail();
                                                    GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to update " + strBlockName + " CSB _USTN_WORKSPACESROOT variable value to $(_USTN_CONFIGURATION)" + strWorkSpaceFolder + "\\\n    " + strErrMsg });
                                                }
                                            }



                                        }
                                        else
                                        {
                                            //mark this variable for deleting, it is not used
                                            boolWorkSpaceWSD = true;
                                            // Deleted after the loop, once the variable buffer is
                                            // no longer read.
                                            deleteWorkspaceWSDCSB = varid;
                                        }
                                    }
                                    else if (varname.ToUpper() == "_USTN_WORKSPACENAME")
                                    {
                                        IntPtr wp = default(IntPtr);
                                        int SqlLimit = 0;
                                        int SqlNumResultsAvail = PWWrappers.aaApi_SqlSelect("select  o_valueText from workspace_mgt_varvalues where LINKEDID = " + varid, wp, ref SqlLimit);
                                        string strResults = PWWrappers.aaApi_SqlSelectGetData(0, 0);
                                        // The workspace name variable must equal the last path
                                        // segment, e.g. Proj.
                                        if (strResults != strWorkSpaceBase)
                                        {
                                            if (PWWrappers.aaApi_ExecuteSqlStatement("UPDATE workspace_mgt_varvalues SET o_valueText = '" + strWorkSpaceBase.Replace("'", "''") + "' WHERE LINKEDID = " + varid))
                                            {
                                                GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "Updated " + strBlockName + " CSB _USTN_WORKSPACENAME variable value to " + strWorkSpaceBase });
                                            }
                                            else
                                            {
                                                string strErrMsg = PWWrappers.aaApi_GetLastErrorMessage() + ": " + PWWrappers.aaApi_GetLastErrorDetail();
                                                GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to update " + strBlockName + " CSB _USTN_WORKSPACENAME variable value to " + strWorkSpaceBase + "\n    " + strErrMsg });
                                            }


                                        }
                                    }
                                }
                            }

                            // Runs only when a root variable was marked during the loop above.
                            if (boolWorkSpaceWSD)
                            {
                                bool boolDelsuccess = PWWrappers.workspace_deleteConfBlockVars(deleteWorkspaceWSDCSB);
                                if (boolDelsuccess)
                                {
                                    GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "Updated " + strBlockName + " CSB to remove _USTN_WORKSPACENAME variable as its on longer needed" });
                                }
                                else
                                {
                                    string strErrMsg = PWWrappers.aaApi_GetLastErrorMessage() + ": " + PWWrappers.aaApi_GetLastErrorDetail();
                                    GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to update " + strBlockName + " CSB to remove _USTN_WORKSPACENAME variable as its on longer needed\n    " + strErrMsg });
                                }
                            }


                            //add _USTN_WORKSPACESROOT if missing
                            if (strWorkSpaceFolder.ToUpper() != "WORKSPACES")
                            {
                                if (!boolWorkSpaceRootExists)
                                {
                                    // Marshals an empty value record into unmanaged memory. The
                                    // create call below fills it with the string value and reports
                                    // its size through udwDatasize.
                                    PWConstants.WorkspaceValueInfo emptyVarInfo = default(PWConstants.WorkspaceValueInfo);
                                    int MarsallSz = Marshal.SizeOf(typeof(PWConstants.WorkspaceValueInfo));
                                    IntPtr pVarInfo = Marshal.AllocHGlobal(MarsallSz);
                                    Marshal.StructureToPtr(emptyVarInfo, pVarInfo, false);
                                    uint udwDatasize = 0;

                                    bool boolWorkSpaceInfo;
                                    // The value is the same $(_USTN_CONFIGURATION) + folder +
                                    // backslash text the update branch above expects.
                                    boolWorkSpaceInfo = PWWrappers.workspace_createVarStringValue(ref pVarInfo, ref udwDatasize, "$(_USTN_CONFIGURATION)" + strWorkSpaceFolder + "\\", PWConstants.eWorkspaceOperation_t.GB___EQUAL_t, PWConstants.eWorkspaceValue_t.GB___STRING_VALUE_t);

                                    if (boolWorkSpaceInfo)
                                    {
                                        int blId = 0;
                                        uint wkspaceOp = 1u;
                                        // Attaches the value record to the found workspace-level
                                        // block as a new variable. The operation code and -3 are
                                        // the same as in every other variable creation here.
                                        bool boolCBV = PWWrappers.workspace_createConfBlockVar(foundWorkSpaceCSB, wkspaceOp, "_USTN_WORKSPACESROOT", "", pVarInfo, udwDatasize, -3, ref blId);
                                        if (boolCBV)
                                        {
                                            GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "Updated " + strBlockName + " CSB to add new variable, _USTN_WORKSPACENAME = $(_USTN_CONFIGURATION)" + strWorkSpaceFolder + "\\" });
                                        }
                                        else
                                        {
                                            string strErrMsg = PWWrappers.aaApi_GetLastErrorMessage() + ": " + PWWrappers.aaApi_GetLastErrorDetail();
                                            GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to update " + strBlockName + " CSB to add new variable, _USTN_WORKSPACENAME = $(_USTN_CONFIGURATION)" + strWorkSpaceFolder + "\\\n    " + strErrMsg });
                                        }

                                    }
                                    else
                                    {
                                        string strErrMsg = PWWrappers.aaApi_GetLastErrorMessage() + ": " + PWWrappers.aaApi_GetLastErrorDetail();
                                        GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to update " + strBlockName + " CSB to add new variable, _USTN_WORKSPACENAME = $(_USTN_CONFIGURATION)" + strWorkSpaceFolder + "\\\n    " + strErrMsg });
                                    }
                                    // Freed whether or not the variable was created.
                                    Marshal.FreeHGlobal(pVarInfo);

                                }

                            }

                            // Only the first block matching the name is processed.
                            break;
                        }
                    }
                }




                //Do it all over again for predefined CSBs
                bool boolPreDefinedExists = false;
                // Second pass: the same checks over predefined-level blocks. Here a match sets
                // blockid, which becomes the return value.
                IntPtr Prewb = PWWrappers.workspace_selectConfBlocksByLevel(PWConstants.eWorkspaceLevelType_t.GB___PRE_DEFINED_LEVEL_t);
                int PreiCnt2 = PWWrappers.workspace_getItemCountInDataBuffer(Prewb);
                if (PreiCnt2 > 0)
                {

                    for (int p = 0; p < PreiCnt2; p++)
                    {
                        string blockName = PWWrappers.workspace_getDataBufferStringProperty(Prewb, PWConstants.CONFBLOCK_FIELD_t.ocfld_name, p);
                        int id = PWWrappers.workspace_getDataBufferNumericProperty(Prewb, PWConstants.CONFBLOCK_FIELD_t.ocfld_internalid, p);
                        if (blockName.ToUpper() == strBlockName.ToUpper())
                        {
                            boolPreDefinedExists = true;

                            GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = strBlockName + "Predefined CSB already exists" });

                            bool boolWorkSpaceRootExists = false;
                            // Returned to the caller. setupWorkAreaTemplates links the template
                            // folders to this block.
                            blockid = id;

                            //check the variables are correct
                            IntPtr wscbVars = PWWrappers.workspace_selectConfBlockVars(blockid);

                            int varscount = PWWrappers.workspace_getItemCountInDataBuffer(wscbVars);
                            bool boolWorkSpaceWSD = false;
                            int deleteWorkspaceWSDCSB = 0;
                            if (varscount > 0)
                            {
                                for (int q = 0; q < varscount; q++)
                                {
                                    string varname = PWWrappers.workspace_getDataBufferStringProperty(wscbVars, PWConstants.CONFBLOCK_VAR_FIELD_t.ocfld_confblockvar_varname, q);
                                    int varid = PWWrappers.workspace_getDataBufferNumericProperty(wscbVars, PWConstants.CONFBLOCK_VAR_FIELD_t.ocfld_confblockvar_varvalueid, q);
                                    if (varname.ToUpper() == "_USTN_CONFIGURATION")
                                    {
                                        IntPtr wp = default(IntPtr);
                                        int SqlLimit = 0, currentWorkSpaceParentID;
                                        int SqlNumResultsAvail = PWWrappers.aaApi_SqlSelect("select o_valueInt from workspace_mgt_varvalues where LINKEDID = " + varid, wp, ref SqlLimit);
                                        currentWorkSpaceParentID = int.Parse(PWWrappers.aaApi_SqlSelectGetData(0, 0));
                                        // Same comparison as in the first pass, written the other
                                        // way round.
                                        if (currentWorkSpaceParentID != workSpaceFolderParentID)
                                        {
                                            if (PWWrappers.aaApi_ExecuteSqlStatement("UPDATE workspace_mgt_varvalues SET o_valueInt = " + workSpaceFolderParentID + " WHERE LINKEDID = " + varid))
                                            {
                                                GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "Updated Predefined " + strBlockName + " CSB _USTN_CONFIGURATION variable value to " + strWorkSpaceFolderParent });
                                            }
                                            else
                                            {
                                                string strErrMsg = PWWrappers.aaApi_GetLastErrorMessage() + ": " + PWWrappers.aaApi_GetLastErrorDetail();
                                                GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to update Predefined " + strBlockName + " CSB _USTN_CONFIGURATION variable value to " + strWorkSpaceFolderParent + "\n    " + strErrMsg });
                                            }
                                        }
                                        else
                                        {
                                            //value correct, do nothing

                                        }
                                    }
                                    else if (varname.ToUpper() == "_USTN_WORKSPACESROOT")
                                    {
                                        boolWorkSpaceRootExists = true;
                                        // Same WORKSPACES rule as the workspace-level pass: keep
                                        // and correct the variable, or mark it for deletion.
                                        if (strWorkSpaceFolder.ToUpper() != "WORKSPACES")
                                        {
                                            IntPtr wp = default(IntPtr);
                                            int SqlLimit = 0;
                                            int SqlNumResultsAvail = PWWrappers.aaApi_SqlSelect("select  o_valueText from workspace_mgt_varvalues where LINKEDID = " + varid, wp, ref SqlLimit);
                                            string strResults = PWWrappers.aaApi_SqlSelectGetData(0, 0);
                                            if (strResults != "$(_USTN_CONFIGURATION)" + strWorkSpaceFolder + "\\")
                                            {
                                                if (PWWrappers.aaApi_ExecuteSqlStatement("UPDATE workspace_mgt_varvalues SET o_valueText = '$(_USTN_CONFIGURATION)" + strWorkSpaceFolder.Replace("'", "''") + "\\' WHERE LINKEDID = " + varid))
                                                {
                                                    GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "Updated Predefined " + strBlockName + " CSB _USTN_WORKSPACESROOT variable value to $(_USTN_CONFIGURATION)" + strWorkSpaceFolder + "\\" });
                                                }
                                                else
                                                {
                                                    string strErrMsg = PWWrappers.aaApi_GetLastErrorMessage() + ": " + PWWrappers.aaApi_GetLastErrorDetail();
                                                    GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to update Predefined " + strBlockName + " CSB _USTN_WORKSPACESROOT variable value to $(_USTN_CONFIGURATION)" + strWorkSpaceFolder + "\\\n    " + strErrMsg });
                                                }
                                            }



                                        }
                                        else
                                        {
                                            //mark this variable for deleting, it is not used
                                            boolWorkSpaceWSD = true;
                                            deleteWorkspaceWSDCSB = varid;
                                        }




                                    }
                                    else if (varname.ToUpper() == "_USTN_WORKSPACENAME")
                                    {
                                        IntPtr wp = default(IntPtr);
                                        int SqlLimit = 0;
                                        int SqlNumResultsAvail = PWWrappers.aaApi_SqlSelect("select  o_valueText from workspace_mgt_varvalues where LINKEDID = " + varid, wp, ref SqlLimit);
                                        string strResults = PWWrappers.aaApi_SqlSelectGetData(0, 0);
                                        if (strResults != strWorkSpaceBase)
                                        {
                                            if (PWWrappers.aaApi_ExecuteSqlStatement("UPDATE workspace_mgt_varvalues SET o_valueText = '" + strWorkSpaceBase.Replace("'", "''") + "' WHERE LINKEDID = " + varid))
                                            {
                                                GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "Updated Predefined " + strBlockName + " CSB _USTN_WORKSPACENAME variable value to " + strWorkSpaceBase });
                                            }
                                            else
                                            {
                                                string strErrMsg = PWWrappers.aaApi_GetLastErrorMessage() + ": " + PWWrappers.aaApi_GetLastErrorDetail();
                                                GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to update Predefined " + strBlockName + " CSB _USTN_WORKSPACENAME variable value to " + strWorkSpaceBase + "\n    " + strErrMsg });
                                            }


                                        }

                                    }
                                }
                            }

                            if (boolWorkSpaceWSD)
                            {
                                bool boolDelsuccess = PWWrappers.workspace_deleteConfBlockVars(deleteWorkspaceWSDCSB);
                                if (boolDelsuccess)
                                {
                                    GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "Updated Predefined " + strBlockName + " CSB to remove _USTN_WORKSPACENAME variable as its on longer needed" });
                                }
                                else
                                {
                                    string strErrMsg = PWWrappers.aaApi_GetLastErrorMessage() + ": " + PWWrappers.aaApi_GetLastErrorDetail();
                                    GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to update Predefined " + strBlockName + " CSB to remove _USTN_WORKSPACENAME variable as its on longer needed\n    " + strErrMsg });
                                }
                            }



                            //add _USTN_WORKSPACESROOT if missing
                            if (strWorkSpaceFolder.ToUpper() != "WORKSPACES")
                            {
                                // Adds the root variable to an existing predefined block that
                                // lacks it, in the same way as for the workspace-level block.
                                if (!boolWorkSpaceRootExists)
                                {
                                    PWConstants.WorkspaceValueInfo emptyVarInfo = default(PWConstants.WorkspaceValueInfo);
                                    int MarsallSz = Marshal.SizeOf(typeof(PWConstants.WorkspaceValueInfo));
                                    IntPtr pVarInfo = Marshal.AllocHGlobal(MarsallSz);
                                    Marshal.StructureToPtr(emptyVarInfo, pVarInfo, false);
                                    uint udwDatasize = 0;
                                    bool boolWorkSpaceInfo;
                                    boolWorkSpaceInfo = PWWrappers.workspace_createVarStringValue(ref pVarInfo, ref udwDatasize, "$(_USTN_CONFIGURATION)" + strWorkSpaceFolder + "\\", PWConstants.eWorkspaceOperation_t.GB___EQUAL_t, PWConstants.eWorkspaceValue_t.GB___STRING_VALUE_t);
                                    if (boolWorkSpaceInfo)
                                    {
                                        int blId = 0;
                                        uint wkspaceOp = 1u;
                                        bool boolCBV = PWWrappers.workspace_createConfBlockVar(blockid, wkspaceOp, "_USTN_WORKSPACESROOT", "", pVarInfo, udwDatasize, -3, ref blId);
                                        if (boolCBV)
                                        {
                                            GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "Updated Predefined " + strBlockName + " CSB to add new variable, _USTN_WORKSPACENAME = $(_USTN_CONFIGURATION)" + strWorkSpaceFolder + "\\" });
                                        }
                                        else
                                        {
                                            string strErrMsg = PWWrappers.aaApi_GetLastErrorMessage() + ": " + PWWrappers.aaApi_GetLastErrorDetail();
                                            GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to update Predefined " + strBlockName + " CSB to add new variable, _USTN_WORKSPACENAME = $(_USTN_CONFIGURATION)" + strWorkSpaceFolder + "\\\n    " + strErrMsg });
                                        }

                                    }
                                    else
                                    {
                                        string strErrMsg = PWWrappers.aaApi_GetLastErrorMessage() + ": " + PWWrappers.aaApi_GetLastErrorDetail();
                                        GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to update Predefined " + strBlockName + " CSB to add new variable, _USTN_WORKSPACENAME = $(_USTN_CONFIGURATION)" + strWorkSpaceFolder + "\\\n    " + strErrMsg });
                                    }
                                    Marshal.FreeHGlobal(pVarInfo);

                                }

                            }

                            // Only the first predefined block with the name is checked.
                            break;
                        }
                    }
                }





                // An existing predefined block is returned after the variable fixes above, and no
                // new block is created.
                if (boolPreDefinedExists)
                {
                    return blockid;
                }
                else
                {
                    //create CSB
                    bool boolVarCreated = false;
                    bool boolProcessRtn = false;
                    int value = 0;

                    uint intFlags = 0u;

                    // Creates the predefined block with a fixed description and no flags. The new
                    // id comes back through value.
                    boolProcessRtn = PWWrappers.workspace_createConfBlock(strBlockName, "Load NorleLorCEv02 Workspace", intFlags, PWConstants.eWorkspaceLevelType_t.GB___PRE_DEFINED_LEVEL_t, ref value);
                    if (boolProcessRtn == true)
                    {
                        blockid = value;
                        GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "Created Predefined " + strBlockName + " CSB" });

                        //create _USTN_CONFIGURATION
                        PWConstants.WorkspaceValueInfo emptyVarInfo = default(PWConstants.WorkspaceValueInfo);
                        int MarsallSz = Marshal.SizeOf(typeof(PWConstants.WorkspaceValueInfo));
                        IntPtr pVarInfo = Marshal.AllocHGlobal(MarsallSz);
                        Marshal.StructureToPtr(emptyVarInfo, pVarInfo, false);
                        uint udwDatasize = 0;
                        bool boolWorkSpaceInfo;
                        // The value record is first built from the parent path with the integer
                        // value type.
                        boolWorkSpaceInfo = PWWrappers.workspace_createVarStringValue(ref pVarInfo, ref udwDatasize, strWorkSpaceFolderParent, PWConstants.eWorkspaceOperation_t.GB___EQUAL_t, PWConstants.eWorkspaceValue_t.GB___INT_VALUE_t);

                        if (boolWorkSpaceInfo)
                        {
                            // The record is read back so that its integer field can be set to the
                            // parent folder id and its text cleared, then written to the same
                            // memory.
                            var _var = (PWConstants.WorkspaceValueInfo)Marshal.PtrToStructure(pVarInfo,
                            typeof(PWConstants.WorkspaceValueInfo));

                            int blId = 0;
                            _var.valInt = workSpaceFolderParentID;
                            _var.valText = '\0';
                            Marshal.StructureToPtr(_var, pVarInfo, false);
                            uint wkspaceOp = 1u;

                            // The configuration variable goes onto the new block. Its success
                            // gates the two variables that follow.
                            bool boolCBV = PWWrappers.workspace_createConfBlockVar(value, wkspaceOp, "_USTN_CONFIGURATION", "", pVarInfo, udwDatasize, -3, ref blId);
                            if (boolCBV)
                            {
                                boolVarCreated = true;
                                GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "Created _USTN_CONFIGURATION variable in Predefined " + strBlockName + " CSB" });
                            }
                            else
                            {
                                boolVarCreated = false;
                                string strErrMsg = PWWrappers.aaApi_GetLastErrorMessage() + ": " + PWWrappers.aaApi_GetLastErrorDetail();
                                GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to create _USTN_CONFIGURATION variable in Predefined " + strBlockName + " CSB\n    " + strErrMsg });
                            }



                        }
                        else
                        {
                            boolVarCreated = false;
                            string strErrMsg = PWWrappers.aaApi_GetLastErrorMessage() + ": " + PWWrappers.aaApi_GetLastErrorDetail();
                            GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to create _USTN_CONFIGURATION variable in Predefined " + strBlockName + " CSB\n    " + strErrMsg });
                        }
                        // The first buffer is freed here. The name variable below allocates a new
                        // one into the same pointer variable.
                        Marshal.FreeHGlobal(pVarInfo);

                        //create _USTN_WORKSPACESROOT
                        if (strWorkSpaceFolder.ToUpper() != "WORKSPACES")
                        {
                            // The root variable is created only when the configuration variable
                            // succeeded and the folder is not named WORKSPACES.
                            if (boolVarCreated)
                            {
                                boolVarCreated = false;
                                boolProcessRtn = false;

                                PWConstants.WorkspaceValueInfo emptyVarInfo2 = default(PWConstants.WorkspaceValueInfo);
                                int MarsallSz2 = Marshal.SizeOf(typeof(PWConstants.WorkspaceValueInfo));
                                IntPtr pVarInfo2 = Marshal.AllocHGlobal(MarsallSz2);
                                Marshal.StructureToPtr(emptyVarInfo2, pVarInfo2, false);
                                uint udwDatasize2 = 0;
                                boolProcessRtn = PWWrappers.workspace_createVarStringValue(ref pVarInfo2, ref udwDatasize2, "$(_USTN_CONFIGURATION)" + strWorkSpaceFolder + "\\", PWConstants.eWorkspaceOperation_t.GB___EQUAL_t, PWConstants.eWorkspaceValue_t.GB___STRING_VALUE_t);
                                if (boolProcessRtn == true)
                                {
                                    int blId2 = 0;
                                    uint intVarType = 1u;
                                    bool boolCBV = PWWrappers.workspace_createConfBlockVar(value, intVarType, "_USTN_WORKSPACESROOT", "", pVarInfo2, udwDatasize2, -3, ref blId2);
                                    if (boolCBV)
                                    {
                                        boolVarCreated = true;
                                        GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "Created _USTN_WORKSPACESROOT variable in Predefined " + strBlockName + " CSB" });
                                    }
                                    else
                                    {
                                        boolVarCreated = false;
                                        string strErrMsg = PWWrappers.aaApi_GetLastErrorMessage() + ": " + PWWrappers.aaApi_GetLastErrorDetail();
                                        GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to create _USTN_WORKSPACESROOT variable in Predefined " + strBlockName + " CSB\n    " + strErrMsg });
                                    }
                                }
                                else
                                {
                                    boolVarCreated = false;
                                    string strErrMsg = PWWrappers.aaApi_GetLastErrorMessage() + ": " + PWWrappers.aaApi_GetLastErrorDetail();
                                    GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to create _USTN_WORKSPACESROOT variable in Predefined " + strBlockName + " CSB\n    " + strErrMsg });
                                }
                                // Freed whether or not the root variable was created.
                                Marshal.FreeHGlobal(pVarInfo2);
                            }
                        }

                        //create _USTN_WORKSPACENAME
                        if (boolVarCreated)
                        {
                            // The name variable needs every earlier creation to have succeeded.
                            // When the root variable is not needed, only the configuration
                            // variable's success counts.
                            boolVarCreated = false;
                            PWConstants.WorkspaceValueInfo emptyVarInfo3 = default(PWConstants.WorkspaceValueInfo);
                            int MarsallSz3 = Marshal.SizeOf(typeof(PWConstants.WorkspaceValueInfo));
                            pVarInfo = Marshal.AllocHGlobal(MarsallSz3);
                            Marshal.StructureToPtr(emptyVarInfo3, pVarInfo, false);
                            uint udwDatasize3 = 0;

                            // The value is the workspace name, the last path segment.
                            boolWorkSpaceInfo = PWWrappers.workspace_createVarStringValue(ref pVarInfo, ref udwDatasize3, strWorkSpaceBase, PWConstants.eWorkspaceOperation_t.GB___EQUAL_t, PWConstants.eWorkspaceValue_t.GB___STRING_VALUE_t);

                            if (boolWorkSpaceInfo == true)
                            {
                                int blId3 = 0;
                                uint intVarType3 = 1u;
                                // Unlike the other variables, this one is created with a
                                // description string.
                                bool boolCBV = PWWrappers.workspace_createConfBlockVar(value, intVarType3, "_USTN_WORKSPACENAME", "NorleLor CONNECT v2 WorkSpace", pVarInfo, udwDatasize3, -3, ref blId3);
                                if (boolCBV)
                                {
                                    boolVarCreated = true;
                                    GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "Created _USTN_WORKSPACENAME variable in Predefined " + strBlockName + " CSB" });
                                }
                                else
                                {
                                    boolVarCreated = false;
                                    string strErrMsg = PWWrappers.aaApi_GetLastErrorMessage() + ": " + PWWrappers.aaApi_GetLastErrorDetail();
                                    GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to create _USTN_WORKSPACENAME variable in Predefined " + strBlockName + " CSB\n    " + strErrMsg });

                                }
                            }
                            else
                            {
                                boolVarCreated = false;
                                string strErrMsg = PWWrappers.aaApi_GetLastErrorMessage() + ": " + PWWrappers.aaApi_GetLastErrorDetail();
                                GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to create _USTN_WORKSPACENAME variable in Predefined " + strBlockName + " CSB\n    " + strErrMsg });
                            }
                            // Frees the second allocation made into pVarInfo.
                            Marshal.FreeHGlobal(pVarInfo);
                        }
                    }
                    else
                    {
                        boolVarCreated = false;
                        string strErrMsg = PWWrappers.aaApi_GetLastErrorMessage() + ": " + PWWrappers.aaApi_GetLastErrorDetail();
                        GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to Create Predefined CSB " + strBlockName + "\n    " + strErrMsg });
                    }


                    // Both branches return the new block's id, so a partly set up block is still
                    // returned and linked to template folders.
                    if (boolVarCreated)
                    {
                        return blockid;
                    }
                    else
                    {
                        return blockid;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception lands here, including a failed int.Parse above. The id returned is
                // whatever blockid held: -1 if the predefined pass had not matched.
                GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to Create Predefined CSB " + strBlockName + "\n    " + ex.Message.ToString() });
                return blockid;
            }

        }

        /// <summary>
        /// For each folder listed under the FTP WorkSetTemplates location, except sub templates,
        /// ensures a matching server folder exists under the workspace. A plain folder is upgraded
        /// to a work area, and the predefined block is linked to it. A workspace-level block linked
        /// to the folder earlier is unlinked first. Always returns true; problems are logged per
        /// folder.
        /// </summary>
        public static bool setupWorkAreaTemplates(string workspaceDir, int CSBID, int olderWorkSpaceCSBID)
        {
            //for each folder in standards/worksettemplates,
            List<string> filteredFolderList = new List<string>();

            // A null or empty listing means no template folder is touched.
            filteredFolderList = GlobalMethods.getHtmlFolders(GlobalVars.FTPWebPrefix + GlobalVars.FTPDomain + GlobalVars.FTPWorkSpaceLoc + "Standards/WorkSetTemplates/", false);
            if (filteredFolderList != null)
            {
                if (filteredFolderList.Count > 0)
                {
                    foreach (string folder in filteredFolderList)
                    {
                        // Folder names that contain _SubTemplate, in any case, are left untouched.
                        if (!folder.ToUpper().Contains("_SubTemplate".ToUpper()))
                        {
                            // workspaceDir is joined without a separator, so it must end with a
                            // backslash. Config\WS\ and Civil give
                            // Config\WS\Standards\WorkSetTemplates\Civil.
                            int curFolderID = PWWrappers.aaApi_GetProjectIdByNamePath(workspaceDir + "Standards\\WorkSetTemplates\\" + folder);
                            if (curFolderID > 0)
                            {
                                GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "Workset template folder arleady exists, " + workspaceDir + "Standards\\WorkSetTemplates\\" + folder });
                            }
                            else
                            {
                                // Creates the folder along its path when the lookup found nothing.
                                curFolderID = GlobalMethods.createMissingPWFolder(workspaceDir + "Standards\\WorkSetTemplates\\" + folder, true);
                            }

                            // A failed creation leaves the id at or below zero, which skips both
                            // the upgrade and the block link for this folder.
                            if (curFolderID > 0)
                            {
                                //  Upgrade folder to workarea
                                PWWrappers.aaApi_SelectProject(curFolderID);
                                // The folder is selected first so that property 9 can be read from
                                // row 0. Only the value 0 leads to an upgrade.
                                int folderType = PWWrappers.aaApi_GetProjectNumericProperty(9, 0);
                                if (folderType == 0)
                                {

                                    // "Upgrade to a WorkArea"

                                    int envID = PWWrappers.aaApi_GetProjectNumericProperty(21, 0);
                                    int workspaceProfileId = PWWrappers.aaApi_GetProjectNumericProperty(27, 0);
                                    int storageid = PWWrappers.aaApi_GetProjectNumericProperty(4, 0);

                                    IntPtr blUpgradeOutcome = default(IntPtr);

                                    // The upgrade record carries the folder's ids read just above,
                                    // plus fixed flag and type values. It is marshalled to
                                    // unmanaged memory for the call.
                                    int UpdateOption = 2091;
                                    PWWrappers.AADMSPROJITEM uProjRecord;
                                    uProjRecord = default(PWWrappers.AADMSPROJITEM);
                                    uProjRecord.ulFlags = (uint)UpdateOption;
                                    uProjRecord.lProjectId = curFolderID;
                                    uProjRecord.lEnvironmentId = envID;
                                    uProjRecord.lStorageId = storageid;
                                    uProjRecord.lTypeId = 2;
                                    uProjRecord.lWorkspaceProfileId = workspaceProfileId;

                                    int MarsallSz = Marshal.SizeOf(typeof(PWWrappers.AADMSPROJITEM));
                                    IntPtr pProj = Marshal.AllocHGlobal(MarsallSz);
                                    Marshal.StructureToPtr(uProjRecord, pProj, false);

                                    // The upgrade result is only logged. The block steps below run
                                    // either way.
                                    bool boolUpgrade = PWWrappers.aaApi_UpgradeFolderToRichProject(pProj, blUpgradeOutcome, false);
                                    if (boolUpgrade)
                                    {
                                        GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "Upgraded workset template folder to WorkArea, " + workspaceDir + "Standards\\WorkSetTemplates\\" + folder });
                                    }
                                    else
                                    {
                                        string strErrMsg = PWWrappers.aaApi_GetLastErrorMessage() + ": " + PWWrappers.aaApi_GetLastErrorDetail();
                                        GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to upgrade workset template folder to WorkArea, " + workspaceDir + "Standards\\WorkSetTemplates\\" + folder + "\n    " + strErrMsg });
                                    }



                                    // Freed after the call whether or not the upgrade worked.
                                    Marshal.FreeHGlobal(pProj);



                                }
                                else
                                {
                                    //is workarea already
                                    GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "Workset template folder is already a WorkArea, " + workspaceDir + "Standards\\WorkSetTemplates\\" + folder });
                                }






                                // Counts the predefined blocks already linked to the folder, so
                                // that a link made elsewhere is detected and left in place.
                                int numPredCSBsAss = 0;

                                bool boolSetPreDefExists = false;
                                bool boolSetWorkSpaceExists = false;
                                Guid keyguid = new Guid();
                                int iProjId = curFolderID;
                                // Finds the work area's association object. When none exists, its
                                // id stays 0 and the block list below is selected for 0.
                                IntPtr rownamesrslt = PWWrappers.workspace_selectDmsAssocObjectByID(PWConstants.eWorkspaceAssocObjectType_t.ocWorkArea_t, ref keyguid, iProjId);
                                int iCntroutrows = PWWrappers.workspace_getItemCountInDataBuffer(rownamesrslt);
                                int DMSAssocObjId = 0;
                                if (iCntroutrows > 0)
                                {
                                    DMSAssocObjId = PWWrappers.workspace_getDataBufferNumericProperty(rownamesrslt, PWConstants.WORKSPACE_DMSASSOCIATEDOBJS_FIELD_t.ocfld_internalid, 0);
                                }

                                IntPtr rownames = PWWrappers.workspace_selectConfBlocksByAssocObject(DMSAssocObjId);

                                int iCnt = PWWrappers.workspace_getItemCountInDataBuffer(rownames);
                                if (iCnt > 0)
                                {
                                    for (int p = 0; p < iCnt; p++)
                                    {
                                        string blockName = PWWrappers.workspace_getDataBufferStringProperty(rownames, PWConstants.CONFBLOCK_FIELD_t.ocfld_name, p);
                                        int id = PWWrappers.workspace_getDataBufferNumericProperty(rownames, PWConstants.CONFBLOCK_FIELD_t.ocfld_internalid, p);
                                        int blockLevel = PWWrappers.workspace_getDataBufferNumericProperty(rownames, PWConstants.CONFBLOCK_FIELD_t.ocfld_level, p);
                                        // Each linked block is sorted by level. Predefined blocks
                                        // are counted and compared with CSBID; workspace-level
                                        // blocks are compared with the old workspace block id.
                                        if (blockLevel == (int)PWConstants.eWorkspaceLevelType_t.GB___PRE_DEFINED_LEVEL_t)
                                        {
                                            numPredCSBsAss = numPredCSBsAss + 1;
                                            if (id == CSBID)
                                            {
                                                boolSetPreDefExists = true;
                                            }
                                        }
                                        else if (blockLevel == (int)PWConstants.eWorkspaceLevelType_t.GB___WORKSPACE_LEVEL_t)
                                        {
                                            if (id == olderWorkSpaceCSBID)
                                            {
                                                boolSetWorkSpaceExists = true;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    //no csbs associated
                                    boolSetPreDefExists = false;
                                    numPredCSBsAss = 0;
                                }
                                // The old workspace-level link is removed before the predefined
                                // check. A failed unlink only logs a warning.
                                if (boolSetWorkSpaceExists)
                                {
                                    //Unassign workspace level CSB
                                    if (PWWrappers.workspace_unlinkDmsAssocObjFromConfBlock(DMSAssocObjId, olderWorkSpaceCSBID))
                                    {
                                        GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "Removed workspace level CSB from Workset template folder (switching to predefined csb), " + workspaceDir + "Standards\\WorkSetTemplates\\" + folder });
                                    }
                                    else
                                    {
                                        GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Warning, BrushColor = Brushes.Orange, message = "Failed to remove workspace level CSB from Workset template folder, will need to manually remove association (still switching to predefined csb), " + workspaceDir + "Standards\\WorkSetTemplates\\" + folder });
                                    }
                                }


                                // Our predefined block already linked means there is nothing to
                                // do.
                                if (boolSetPreDefExists)
                                {
                                    GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "Workset template folder already has Predefined CSB assigned, " + workspaceDir + "Standards\\WorkSetTemplates\\" + folder });
                                }
                                else if (numPredCSBsAss > 0)
                                {
                                    // Another predefined block already linked blocks the new link,
                                    // so a folder never gets a second predefined block from here.
                                    GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Warning, BrushColor = Brushes.Orange, message = "Workset template folder has Predefined CSB assigned from outside this program, leaving it as is, " + workspaceDir + "Standards\\WorkSetTemplates\\" + folder });
                                }
                                else
                                {
                                    //assign predefined CSB
                                    int selectrslt = PWWrappers.aaApi_SelectProject(curFolderID);
                                    // The folder must be selected again (result 1) before the
                                    // link. Otherwise nothing is linked and nothing is logged.
                                    if (selectrslt == 1)
                                    {
                                        string strProjectName = PWWrappers.aaApi_GetProjectStringProperty(25, 0);
                                        Guid keyguid2 = new Guid();
                                        int iProjId2 = curFolderID;
                                        IntPtr rownamesrslt2 = PWWrappers.workspace_selectDmsAssocObjectByID(PWConstants.eWorkspaceAssocObjectType_t.ocWorkArea_t, ref keyguid2, iProjId2);
                                        int iCntroutrows2 = PWWrappers.workspace_getItemCountInDataBuffer(rownamesrslt2);
                                        int DMSAssocObjId2 = 0;
                                        uint Count = 0;
                                        // Reuses an existing association object or creates one.
                                        // When creation fails, the id stays 0 and the link below
                                        // is skipped.
                                        if (iCntroutrows2 > 0)
                                        {
                                            DMSAssocObjId2 = PWWrappers.workspace_getDataBufferNumericProperty(rownamesrslt2, PWConstants.WORKSPACE_DMSASSOCIATEDOBJS_FIELD_t.ocfld_internalid, 0);
                                        }
                                        else
                                        {
                                            //create it
                                            if (!PWWrappers.workspace_createDmsAssocObject(PWConstants.eWorkspaceAssocObjectType_t.ocWorkArea_t, ref keyguid2, iProjId2, Count, ref DMSAssocObjId2))
                                            {
                                                string strErrMsg = PWWrappers.aaApi_GetLastErrorMessage() + ": " + PWWrappers.aaApi_GetLastErrorDetail();
                                                GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to assign Predefined CSB to Workset template folder, " + workspaceDir + "Standards\\WorkSetTemplates\\" + folder + "\n    " + strErrMsg });
                                            }
                                        }
                                        if (DMSAssocObjId2 > 0)
                                        {
                                            // Links the predefined block to the folder's
                                            // association object. -3 is passed as in the variable
                                            // calls.
                                            if (PWWrappers.workspace_linkDmsAssocObjToConfBlock(DMSAssocObjId2, CSBID, -3))
                                            {
                                                GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = " Assigned Predefined CSB to Workset template folder, " + workspaceDir + "Standards\\WorkSetTemplates\\" + folder });
                                            }
                                            else
                                            {
                                                string strErrMsg = PWWrappers.aaApi_GetLastErrorMessage() + ": " + PWWrappers.aaApi_GetLastErrorDetail();
                                                GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to assign Predefined CSB to Workset template folder, " + workspaceDir + "Standards\\WorkSetTemplates\\" + folder + "\n    " + strErrMsg });

                                            }
                                        }
                                    }
                                }
                            }

                        }
                        else
                        {
                            //_SubTemplate folder, do not alter it
                        }


                    }
                }
            }

            // Returns true whatever happened. Failures show only in the log.
            return true;
        }

        /// <summary>
        /// Rewrites the list of SyncData locations from the whole snapshot. Server folders come
        /// first, each prefixed with its datasource name and a Documents segment, then local
        /// folders: D:\WS\ gives D:\WS\SyncData\. Entries are written whether or not their setup
        /// succeeded. Errors are logged, and the result is always true.
        /// </summary>
        public static bool updateAllWorkSpaceLocFile(taskData curData)
        {


            try
            {
                // The false argument truncates the file, so it holds only this run's workspaces.
                using (TextWriter tw = new StreamWriter("C:\\ProgramData\\NorleLor\\OHDOTCEv02_WorkSpaceTools\\WorkSpacesSyncDataLocations.txt", false))
                {
                    foreach (PWWorkSpace pWWS in curData.PWExplorerDataSources)
                    {
                        foreach (PWWorkSpaceDir pWWSD in pWWS.WorkSpaceDirs)
                        {
                            // Trailing backslashes are trimmed first, so Config\WS and Config\WS\
                            // both end in a single \SyncData\.
                            tw.WriteLine("pw:\\\\" + pWWS.strPWDSName + "\\Documents\\" + pWWSD.strPWWorkSpaceDir.TrimEnd('\\') + "\\SyncData\\");
                        }
                    }
                    foreach (WorkSpaceData curWD in curData.WorkSpaceDirs)
                    {
                        // The same trim for local folders: D:\WS and D:\WS\ both give
                        // D:\WS\SyncData\.
                        tw.WriteLine(curWD.strWorkSpaceDir.TrimEnd('\\') + "\\SyncData\\");
                    }
                }
                GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "Updated, C:\\ProgramData\\NorleLor\\OHDOTCEv02_WorkSpaceTools\\WorkSpacesSyncDataLocations.txt" });

            }
            catch (Exception ex)
            {
                GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to update, C:\\ProgramData\\NorleLor\\OHDOTCEv02_WorkSpaceTools\\WorkSpacesSyncDataLocations.txt\n    " + ex.Message.ToString() });

            }
            return true;
        }

        /// <summary>
        /// Appends the whole in-memory log to a text file, one line per entry using each entry's
        /// ToString. The success or failure message is added only after writing, so it shows on the
        /// final page but not in the file for this run.
        /// </summary>
        public static bool saveLog(taskData curData)
        {

            try
            {
                // true opens the file in append mode, so each run adds its own block.
                using (TextWriter tw = new StreamWriter("C:\\ProgramData\\NorleLor\\OHDOTCEv02_WorkSpaceTools\\WorkSpaceSetupLog.txt", true))
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (Logger curLogline in GlobalVars.Log)
                    {
                        sb.AppendLine(curLogline.ToString());
                    }
                    // AppendLine leaves a trailing newline and WriteLine adds another, so runs are
                    // separated by a blank line.
                    tw.WriteLine(sb.ToString());
                }
                GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Message, BrushColor = Brushes.White, message = "Saved Install Log to C:\\ProgramData\\NorleLor\\OHDOTCEv02_WorkSpaceTools\\WorkSpaceSetupLog.txt" });

                return true;


            }
            catch (Exception ex)
            {

                GlobalVars.Log.Add(new Logger() { Type = Models.LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to save install log to, C:\\ProgramData\\NorleLor\\OHDOTCEv02_WorkSpaceTools\\WorkSpaceSetupLog.txt\n    " + ex.Message.ToString() });
                return false;

            }
        }


        #endregion
    }
}
