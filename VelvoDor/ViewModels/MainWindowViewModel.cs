/*
 * Drives the installer wizard and does the installer's actual work. The constructor picks an
 * ordered page list from GlobalVars.runas, and curPage indexes that list while the next and prev
 * methods move through it and switch which buttons show. The Install, Update and Uninstall methods
 * run static steps in a fixed order: migrate a pre-1.1 install to the new names, snapshot the page
 * choices, copy files, write registry keys, save the log, then move to the Final page. Every step
 * reports through the shared GlobalVars.Log and returns a bool that the command methods combine
 * into an error flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using IWshRuntimeLibrary;
using Microsoft.Win32;
using VelvoDor.Commands;
using File = System.IO.File;
using Path = System.IO.Path;
using static VelvoDor.Globals.GlobalVars;
using static VelvoDor.Globals.runasTypes;
using VelvoDor.Globals;
using VelvoDor.Models;
using VelvoDor.Pages;

namespace VelvoDor.ViewModels
{
    public class MainWindowViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #region Variables
        /// <summary>
        /// Pages in wizard order, filled by the constructor according to runas. curPage indexes
        /// this list, and the navigation methods keep that index between 0 and Count - 1.
        /// </summary>
        private List<Page> _PageOrder = new List<Page>();
        private int _curPage = 0;
        private Page _currentPage;
        /// <summary>
        /// All action and navigation buttons start collapsed; the constructor reveals the ones the
        /// first page needs.
        /// </summary>
        private Visibility _prevVis = Visibility.Collapsed;
        private Visibility _nextVis = Visibility.Collapsed;
        private Visibility _InstallVis = Visibility.Collapsed;
        private Visibility _UpdateVis = Visibility.Collapsed;
        private Visibility _UnInstallVis = Visibility.Collapsed;
        /// <summary>
        /// Next starts enabled; only the Agreement page turns it off until the licence box is
        /// ticked.
        /// </summary>
        private bool _nextEnabled = true;
        private String _installbtnText = "Install";
        #endregion
        #region Constructor
        /// <summary>
        /// GlobalVars.runas must be set before construction, since it alone decides the page list.
        /// Each of the four modes adds its pages plus Final here, so PageOrder[0] exists below.
        /// </summary>
        public MainWindowViewModel()
        {
            // Agreement and Final receive this instance and hand it to their view models, which is
            // how the licence checkbox reaches nextEnabled.
            if (GlobalVars.runas == runasTypes.Install)
            {
                installbtnText = "Install";
                this.PageOrder.Add(new Welcome());
                this.PageOrder.Add(new Agreement(this));
                this.PageOrder.Add(new InstallDir());
                this.PageOrder.Add(new Final(this));
            } else if (GlobalVars.runas == runasTypes.Update)
            {
                this.PageOrder.Add(new Update());
                this.PageOrder.Add(new Final(this));
            } else if (GlobalVars.runas == runasTypes.Modify)
            {
                // Modify reuses the Install command under a different label, with only Welcome
                // before Final.
                installbtnText = "Modify";
                this.PageOrder.Add(new Welcome());
                this.PageOrder.Add(new Final(this));
            }
            else if (GlobalVars.runas == runasTypes.Uninstall)
            {                
                this.PageOrder.Add(new UnInstall());
                this.PageOrder.Add(new Final(this));
            }

            // The button setup compares Page.Title with fixed strings, so each page's Title must
            // match these literals exactly, or its buttons stay collapsed.
            this.currentPage = PageOrder[curPage];
            if (PageOrder[curPage].Title == "Welcome")
            {
                this.prevVis = Visibility.Hidden;
                this.nextVis = Visibility.Visible;
                // In Modify mode the page after Welcome is Final, so Next is swapped for the
                // Install button labelled Modify.
                if (GlobalVars.runas == runasTypes.Modify) { this.nextVis = Visibility.Hidden; this.InstallVis = Visibility.Visible; }
            } else if (PageOrder[curPage].Title == "Update")
            {
                this.prevVis = Visibility.Hidden;
                this.nextVis = Visibility.Hidden;
                this.UpdateVis = Visibility.Visible;
            }
            else if (PageOrder[curPage].Title == "UnInstall")
            {
                this.prevVis = Visibility.Hidden;
                this.nextVis = Visibility.Hidden;
                this.UnInstallVis = Visibility.Visible;
            }
            // These command properties raise no change notification, so they are assigned once
            // here and never replaced.
            nextCommand = new nextCommand(this);
            prevCommand = new prevCommand(this);
            InstallCommand = new InstallCommand(this);
            UpdateCommand = new UpdateCommand(this);
            UninstallCommand = new UninstallCommand(this);
        }
        #endregion

        #region Properties
        public List<Page> PageOrder
        {
            get => _PageOrder;
            set
            {
                _PageOrder = value;
                OnPropertyChanged("PageOrder");
            }
        }

        /// <summary>
        /// curPage is the index and currentPage is the page object shown; the navigation and action
        /// methods change them together.
        /// </summary>
        public int curPage
        {
            get => _curPage;
            set
            {
                _curPage = value;
                OnPropertyChanged("curPage");
            }
        }

        public Page currentPage
        {
            get => _currentPage;
            set
            {
                _currentPage = value;
                OnPropertyChanged("currentPage");
            }
        }
        public Visibility prevVis
        {
            get => _prevVis;
            set
            {
                _prevVis = value;
                OnPropertyChanged("prevVis");
            }
        }

        public Visibility nextVis
        {
            get => _nextVis;
            set
            {

                _nextVis = value;
                OnPropertyChanged("nextVis");
            }
        }

        public Visibility InstallVis
        {
            get => _InstallVis;
            set
            {

                _InstallVis = value;
                OnPropertyChanged("InstallVis");
            }
        }

        public Visibility UpdateVis
        {
            get => _UpdateVis;
            set
            {

                _UpdateVis = value;
                OnPropertyChanged("UpdateVis");
            }
        }
        public Visibility UnInstallVis
        {
            get => _UnInstallVis;
            set
            {

                _UnInstallVis = value;
                OnPropertyChanged("UnInstallVis");
            }
        }

        public String installbtnText
        {
            get => _installbtnText;
            set
            {
                _installbtnText = value;
                OnPropertyChanged("installbtnText");
            }
        }

        /// <summary>
        /// Toggled by AgreementViewModel whenever the licence checkbox changes, and recomputed on
        /// every navigation step.
        /// </summary>
        public bool nextEnabled
        {
            get => _nextEnabled;
            set
            {
                _nextEnabled = value;
                OnPropertyChanged("nextEnabled");
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Moves forward one page unless already on the last one. For example, in Install mode with
        /// four pages, curPage 3 returns here because 3 + 1 &gt; 3.
        /// </summary>
        public void nextCommandMethod()
        {
            if (this.curPage + 1 > this.PageOrder.Count() - 1) { return; }
            curPage++;
            currentPage = PageOrder[curPage];
            // Returning to Agreement restores Next from the view model's stored isAgreement, so
            // moving back and forth keeps the earlier choice. Every other page re-enables Next.
            if (PageOrder[curPage].Title == "Agreement")
            {
                Agreement p = (Agreement)PageOrder[curPage];
                AgreementViewModel vm = (AgreementViewModel)p.DataContext;
                if (vm.isAgreement)
                {
                    nextEnabled = true;
                } else
                {
                    nextEnabled = false;
                }
            } else
            {
                nextEnabled = true;
            }
            if (PageOrder[curPage].Title != "Welcome")
            {
                prevVis = Visibility.Visible;
            }
            // On the folder page the next action is the work itself, so Next gives way to the
            // Install button.
            if (PageOrder[curPage].Title == "InstallDir")
            {
                this.nextVis = Visibility.Hidden;
                this.InstallVis = Visibility.Visible;
            }
            if (PageOrder[curPage].Title == "Welcome" && GlobalVars.runas == runasTypes.Modify)
            {
                this.nextVis = Visibility.Hidden;
                this.InstallVis = Visibility.Visible;
            }
        }
        /// <summary>
        /// cannextCommand is a constant true; Next is blocked on the Agreement page through
        /// nextEnabled instead.
        /// </summary>
        public ICommand nextCommand { get; private set; }

        public bool cannextCommand => true;

        /// <summary>
        /// Steps back one page unless already on the first. The Agreement check here reads the
        /// page's checkBoxAgreement directly, and GetValueOrDefault treats a null IsChecked as not
        /// accepted.
        /// </summary>
        public void prevCommandMethod()
        {
            if (this.curPage - 1 < 0) { return; }
            curPage--;
            currentPage = PageOrder[curPage];
            if (PageOrder[curPage].Title == "Agreement")
            {
                Agreement p = (Agreement)PageOrder[curPage];
                if (p.checkBoxAgreement.IsChecked.GetValueOrDefault())
                {
                    nextEnabled = true;
                }
                else
                {
                    nextEnabled = false;
                }
            }
            else
            {
                nextEnabled = true;
            }
            // Prev hides on Welcome because no page comes before it; on any other page it stays
            // visible.
            if (PageOrder[curPage].Title == "Welcome")
            {
                prevVis = Visibility.Hidden;
            }
            if (PageOrder[curPage].Title != "Welcome")
            {
                prevVis = Visibility.Visible;
            }
            if (PageOrder[curPage].Title != "ConfigSetup" || PageOrder[curPage].Title != "Update" || PageOrder[curPage].Title != "UnInstall")
            {
                this.nextVis = Visibility.Visible;
                this.InstallVis = Visibility.Hidden;
                this.UpdateVis = Visibility.Hidden;
                this.UnInstallVis = Visibility.Hidden;
            }
        }
        public ICommand prevCommand { get; private set; }

        public bool canprevCommand => true;

        /// <summary>
        /// Runs for both Install and Modify, since both modes show this button. Every step runs
        /// synchronously on the calling thread, which is why the wait cursor covers the whole
        /// method.
        /// </summary>
        public void InstallCommandMethod()
        {
            Mouse.OverrideCursor = Cursors.Wait;
            bool haveerror = false;
            // Migration runs first, and a failure skips every later step, because files and keys
            // are written only under the new names.
            bool renameDone = Updateto11();
            if (!renameDone) { haveerror=true; }
            if (!haveerror)
            {
                // The snapshot comes after migration, so a fallback InstallDirViewModel reads the
                // renamed registry value. installFiles may append a backslash to
                // newData.strInstallDir, and addInstallKeys then stores that adjusted path.
                taskData newData = getDeepDataCopy();
                // Only a fresh install writes registry keys. The else branch, reached in Modify
                // mode, refreshes the files and leaves the registry alone.
                if (GlobalVars.runas == runasTypes.Install)
                {
                    bool filesDone = installFiles(newData);
                    if (!filesDone) { haveerror = true; }
                    if (!haveerror)
                    {
                        bool keysDone = addInstallKeys(newData);
                        if (!keysDone) { haveerror = true; }
                        if (!haveerror)
                        {
                            setupGA(newData);
                        }
                    }
                }else
                {
                    bool filesDone = installFiles(newData);
                    if (!filesDone) { haveerror = true; }
                    if (!haveerror)
                    {
                        setupGA(newData);
                    }
                }
            } else
            {
                //Do nothing
            }
            // The log is saved whether or not a step failed, so failures are also recorded in
            // InstallLog.txt.
            saveLog();
            // Moves on to Final when a page follows and hides every navigation button there,
            // leaving no button to go back or run again.
            if (this.curPage + 1 <= this.PageOrder.Count() - 1)
            {
                curPage++;
                currentPage = PageOrder[curPage];
                prevVis = Visibility.Hidden;
                nextVis = Visibility.Hidden;
                InstallVis = Visibility.Hidden;
                UpdateVis = Visibility.Hidden;
                UnInstallVis = Visibility.Hidden;
                Final p = (Final)PageOrder[curPage];
                FinalViewModel vm = (FinalViewModel)p.DataContext;
                // Results gets the live GlobalVars.Log collection, which already holds the entry
                // saveLog just added.
                vm.Results = GlobalVars.Log;
                // The sync button shows only after a run in which no step failed.
                if (haveerror)
                {
                    vm.visSyncButton = Visibility.Collapsed;
                } else
                {
                    vm.visSyncButton = Visibility.Visible;
                }
            }
            
            Mouse.OverrideCursor = null;
        }
        public ICommand InstallCommand { get; private set; }

        public bool canInstallCommand => true;

        /// <summary>
        /// Unlike the install path, every step runs even when an earlier one failed; haveerror only
        /// collects the failures for the Final page. The keys are always rewritten, so installDir
        /// and the version in the uninstall entry match this installer.
        /// </summary>
        public void UpdateCommandMethod()
        {
            Mouse.OverrideCursor = Cursors.Wait;
            bool renameDone = Updateto11();
            taskData newData = getDeepDataCopy();
            Boolean haveerror = !renameDone;
            bool filesDone = installFiles(newData);
            if (!filesDone) { haveerror = true; }
            bool keysDone = addInstallKeys(newData);
            if (!keysDone) { haveerror = true; }
            saveLog();
            if (this.curPage + 1 <= this.PageOrder.Count() - 1)
            {
                curPage++;
                currentPage = PageOrder[curPage];
                prevVis = Visibility.Hidden;
                nextVis = Visibility.Hidden;
                InstallVis = Visibility.Hidden;
                UpdateVis = Visibility.Hidden;
                UnInstallVis = Visibility.Hidden;
                Final p = (Final)PageOrder[curPage];
                FinalViewModel vm = (FinalViewModel)p.DataContext;
                vm.Results = GlobalVars.Log;
                if (haveerror)
                {
                    vm.visSyncButton = Visibility.Collapsed;
                }
                else
                {
                    vm.visSyncButton = Visibility.Visible;
                }
            }

            Mouse.OverrideCursor = null;
        }
        public ICommand UpdateCommand { get; private set; }

        public bool canUpdateCommand => true;

        /// <summary>
        /// Step results are ignored and no log is saved here; removeinstallFiles deletes the
        /// ProgramData folder that holds InstallLog.txt.
        /// </summary>
        public void UninstallCommandMethod()
        {
            Mouse.OverrideCursor = Cursors.Wait;
            // Migration runs first so that an older install carries the new names the removal
            // steps look for.
            Updateto11();
            removeinstallFiles();
            removeregKeys();
            if (this.curPage + 1 <= this.PageOrder.Count() - 1)
            {
                curPage++;
                currentPage = PageOrder[curPage];
                prevVis = Visibility.Hidden;
                nextVis = Visibility.Hidden;
                InstallVis = Visibility.Hidden;
                UpdateVis = Visibility.Hidden;
                UnInstallVis = Visibility.Hidden;
                Final p = (Final)PageOrder[curPage];
                FinalViewModel vm = (FinalViewModel)p.DataContext;
                vm.Results = GlobalVars.Log;
                // The install folder has just been removed, so the sync button stays collapsed.
                vm.visSyncButton = Visibility.Collapsed;
            }
            Mouse.OverrideCursor = null;
        }
        public ICommand UninstallCommand { get; private set; }

        public bool canUninstallCommand => true;
        #endregion
        /// <summary>
        /// Builds a new taskData from the view models of the pages in PageOrder. A choice whose
        /// page is absent comes from a fresh view model instead: Optin is false, and installDir
        /// comes from the registry or the Program Files default. Without an Agreement page,
        /// boolAgreement keeps its false default. None of the constructor's page lists holds an
        /// Analytics page, so boolAnalytics comes out false.
        /// </summary>
        public taskData getDeepDataCopy()
        {
            bool found_AnalyticsPage = false;
            bool found_InstallDirPage = false;
            taskData newData = new taskData();
            foreach (Page page in this.PageOrder)
            {
                if (page is Agreement)
                {
                    AgreementViewModel vm = (AgreementViewModel)page.DataContext;
                    newData.boolAgreement = vm.isAgreement;
                } else if (page is Analytics)
                {
                    found_AnalyticsPage = true;
                    AnalyticsViewModel vm = (AnalyticsViewModel)page.DataContext;
                    newData.boolAnalytics = vm.Optin;
                } else if (page is InstallDir)
                {
                    found_InstallDirPage = true;
                    InstallDirViewModel vm = (InstallDirViewModel)page.DataContext;
                    newData.strInstallDir = vm.strInstallDir;
                }
            }
            if (!found_AnalyticsPage)
            {
                AnalyticsViewModel vm = new AnalyticsViewModel();
                newData.boolAnalytics = vm.Optin;
            }
            if (!found_InstallDirPage)
            {
                // A new InstallDirViewModel reads the registry at this moment, so in Update and
                // Modify the folder reflects a rename done just before.
                InstallDirViewModel vm = new InstallDirViewModel();
                newData.strInstallDir = vm.strInstallDir;
            }
            return newData;
        }
        #region Install/Update Methods
        /// <summary>
        /// Stops RenbeTix, makes sure the install, start menu and ProgramData folders exist,
        /// extracts the embedded files, removes two retired files and creates two start menu
        /// shortcuts. A failure to stop the process or to create a folder returns false before any
        /// file is written. After that point only extraction failures change the result, and
        /// shortcut errors are logged without affecting it.
        /// </summary>
        public static bool installFiles(taskData curData)
        {
            //first kill any running processes of tool
            try
            {
                // Running RenbeTix processes are killed so that files in the install folder can be
                // replaced. Any exception while listing or killing them aborts the install before
                // anything is written.
                var proc = Process.GetProcesses().Where(pr => pr.ProcessName == "RenbeTix");
                foreach (var pr in proc) {
                    pr.Kill();
                    GlobalVars.Log.Add(new Logger { Type = LogTypes.Message, BrushColor = Brushes.White, message = "Stopped RenbeTix Process!" });
                }
            } catch
            {
                GlobalVars.Log.Add(new Logger { Type = LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to stopped a running RenbeTix Process, Process Aborted!" });
                return false;
            }
            //Install the files to directory and update versioned files in their directories
            //check if directories already exist
            if (Directory.Exists(curData.strInstallDir))
            {
                GlobalVars.Log.Add(new Logger { Type = LogTypes.Message, BrushColor = Brushes.White, message = "Install folder already exists, " + curData.strInstallDir });
            }
            else//doesnt exist
            {
                try
                {
                    // CreateDirectory also creates every missing parent, so a nested path such as
                    // C:\A\B\C\ needs only one call.
                    Directory.CreateDirectory(curData.strInstallDir);
                    GlobalVars.Log.Add(new Logger { Type = LogTypes.Message, BrushColor = Brushes.White, message = "Created Install folder, " + curData.strInstallDir });
                }
                catch (Exception ex)
                {
                    GlobalVars.Log.Add(new Logger { Type = LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to create Install folder, " + curData.strInstallDir + "!, Process Aborted!\n    " + ex.Message.ToString() });
                    return false;
                }
            }
            if (Directory.Exists(GlobalVars.strStartMenu))
            {
                GlobalVars.Log.Add(new Logger { Type = LogTypes.Message, BrushColor = Brushes.White, message = "NorleLor-CADD start menu already exists"});
            } else
            {
                try
                {
                    Directory.CreateDirectory(GlobalVars.strStartMenu);
                    GlobalVars.Log.Add(new Logger { Type = LogTypes.Message, BrushColor = Brushes.White, message = "Created NorleLor-CADD start menu folder"});
                }
                catch (Exception ex)
                {
                    GlobalVars.Log.Add(new Logger { Type = LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to create NorleLor-CADD start menu folder!, Process Aborted!\n    " + ex.Message.ToString() });
                    return false;
                }
            }
            if (Directory.Exists(GlobalVars.strProgramData))
            {
                GlobalVars.Log.Add(new Logger { Type = LogTypes.Message, BrushColor = Brushes.White, message = "OHDOTCEv02_WorkSpaceTools folder already exists in ProgramData" });
            }
            else
            {
                try
                {
                    Directory.CreateDirectory(GlobalVars.strProgramData);
                    GlobalVars.Log.Add(new Logger { Type = LogTypes.Message, BrushColor = Brushes.White, message = "Created OHDOTCEv02_WorkSpaceTools folder in ProgramData, " + GlobalVars.strProgramData });
                }
                catch (Exception ex)
                {
                    GlobalVars.Log.Add(new Logger { Type = LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to create OHDOTCEv02_WorkSpaceTools folder in ProgramData!, Process Aborted!\n    " + ex.Message.ToString() });
                    return false;
                }
            }

            //add access to programdata folder
            GlobalMethods.AddAccess(GlobalVars.strProgramData);

            // Every manifest resource whose name contains EmbeddedFiles, in any letter case, is
            // extracted. Only the assembly prefix is cut, so dots stay in the file name:
            // VelvoDor.EmbeddedFiles.RenbeTix.exe becomes RenbeTix.exe, and
            // VelvoDor.EmbeddedFiles.InstallFiles.x.url becomes InstallFiles.x.url, both placed
            // directly in the install folder.
            string[] resources = Assembly.GetExecutingAssembly().GetManifestResourceNames();
            Boolean allDone = true;
            foreach(String resource in resources)
            {
                Boolean boolDone = false;
                if (resource.ToUpper().Contains("EmbeddedFiles".ToUpper()))
                {
                    String curFilepath = resource.Replace("VelvoDor.EmbeddedFiles.", "");
                    // The backslash is appended to curData itself, and since taskData is a class,
                    // the caller's object keeps it; addInstallKeys later stores the
                    // backslash-terminated path.
                    if (curData.strInstallDir.Trim().EndsWith("\\"))
                    {
                        //dont do anything
                    }
                    else
                    {
                        curData.strInstallDir = curData.strInstallDir.Trim() + "\\";
                    }
                    boolDone = GlobalMethods.extractFile(curData.strInstallDir + curFilepath, resource);
                    // The four link files under InstallFiles are also copied into the start menu
                    // folder, and if either copy fails the resource counts as failed. extractFile
                    // is the left operand of &&, so it runs even when boolDone is already false.
                    if (resource.ToUpper().Contains("InstallFiles.Bentley Communities - NORVERIO.url".ToUpper()))
                    {
                        boolDone = GlobalMethods.extractFile(GlobalVars.strStartMenu + curFilepath, resource) && boolDone;
                    } else if (resource.ToUpper().Contains("InstallFiles.CADD Services - Main.url".ToUpper()))
                    {
                        boolDone = GlobalMethods.extractFile(GlobalVars.strStartMenu + curFilepath, resource) && boolDone;
                    }
                    else if (resource.ToUpper().Contains("InstallFiles.CADD Services - Request for Support.url".ToUpper()))
                    {
                        boolDone = GlobalMethods.extractFile(GlobalVars.strStartMenu + curFilepath, resource) && boolDone;
                    }
                    else if (resource.ToUpper().Contains("InstallFiles.CADD Services - YouTube Channel".ToUpper()))
                    {
                        boolDone = GlobalMethods.extractFile(GlobalVars.strStartMenu + curFilepath, resource) && boolDone;
                    }
                    // A failed resource clears allDone, but the loop goes on, so the remaining
                    // files are still extracted.
                    if (!boolDone) { allDone = false; }
                }
            }
            try
            {
                // Two retired files are removed if present; delete failures are ignored and never
                // change the result.
                if (File.Exists(curData.strInstallDir + "WinSCP.exe"))
                {
                    try
                    {
                        File.Delete(curData.strInstallDir + "WinSCP.exe");
                        GlobalVars.Log.Add(new Logger { Type = LogTypes.Message, BrushColor = Brushes.White, message = "Removed WinSCP.exe from install directory, no longer used" });
                    } catch
                    {

                    }
                }
                if (File.Exists(curData.strInstallDir + "WinSCPnet.dll"))
                {
                    try
                    {
                        File.Delete(curData.strInstallDir + "WinSCPnet.dll");
                        GlobalVars.Log.Add(new Logger { Type = LogTypes.Message, BrushColor = Brushes.White, message = "Removed WinSCPnet.dll from install directory, no longer used" });
                    }
                    catch
                    {

                    }
                }
            }
            catch
            {

            }
            try
            {
                // Shortcuts are made through the Windows Script Host COM object. Each one targets
                // an exe in the install folder, with that folder as its working directory, and a
                // failure is logged without changing allDone.
                string shortcutLocation = GlobalVars.strStartMenu;
                WshShell wshShell = new WshShell();
                string shortcutNameEV = System.IO.Path.Combine(shortcutLocation, "RenbeTix.lnk");
                IWshShortcut shortcutEV = (IWshShortcut)wshShell.CreateShortcut(shortcutNameEV);
                shortcutEV.Description = "Sync Tool for NorleLorCEv02 CADD Standards";
                shortcutEV.WorkingDirectory = curData.strInstallDir;
                shortcutEV.TargetPath = curData.strInstallDir + "RenbeTix.exe";
                shortcutEV.Save();
                GlobalVars.Log.Add(new Logger { Type = LogTypes.Message, BrushColor = Brushes.White, message = "Created shortcut in Start Menu for SyncTool"});
            }
            catch (Exception e)
            {
                GlobalVars.Log.Add(new Logger { Type = LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to add shortcut for Sync Tool to Start Menu\n    " + e.Message.ToString() });
            }

            try
            {
                string shortcutLocation = GlobalVars.strStartMenu;
                WshShell wshShell = new WshShell();
                string shortcutNameEV = System.IO.Path.Combine(shortcutLocation, "ZenlaZa.lnk");
                IWshShortcut shortcutEV = (IWshShortcut)wshShell.CreateShortcut(shortcutNameEV);
                shortcutEV.Description = "Tool used to set up/modify NorleLorCEv02 CADD workspacess";
                shortcutEV.WorkingDirectory = curData.strInstallDir;
                shortcutEV.TargetPath = curData.strInstallDir + "ZenlaZa.exe";
                shortcutEV.Save();
                GlobalVars.Log.Add(new Logger { Type = LogTypes.Message, BrushColor = Brushes.White, message = "Created shortcut in Start Menu for WorkSpaceSetupTool" });
            }
            catch (Exception e)
            {
                GlobalVars.Log.Add(new Logger { Type = LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to add shortcut for WorkSpaceSetupTool to Start Menu\n    " + e.Message.ToString() });
            }
            return allDone;
        }

        public static bool setupGA(taskData curData)
        {
            return true;
        }

        /// <summary>
        /// Writes the product key that InstallDirViewModel reads and the uninstall entry that
        /// Windows lists. Only a failure writing the product key, or an exception opening the
        /// Uninstall key, returns false. Errors while filling in the entry itself are logged, and
        /// the result stays true.
        /// </summary>
        public static Boolean addInstallKeys(taskData curData)
        {
            try
            {
                using RegistryKey localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                using RegistryKey regKeyProduct = localKey.CreateSubKey(GlobalVars.regkeyLoc2);
                // installDir keeps the trailing backslash that installFiles added;
                // WorkSpacesSyncDataLocations names a text file inside strProgramData.
                regKeyProduct.SetValue("installDir", curData.strInstallDir);
                regKeyProduct.SetValue("WorkSpacesSyncDataLocations", GlobalVars.strProgramData + "WorkSpacesSyncDataLocations.txt");
                regKeyProduct.Close();
                localKey.Close();
                GlobalVars.Log.Add(new Logger { Type = LogTypes.Message, BrushColor = Brushes.White, message = "Created Registry keys and values for product" });
            } catch (Exception ex)
            {
                GlobalVars.Log.Add(new Logger { Type = LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to create registry keys and values for product, \n    " + ex.Message.ToString() });
                return false;
            }
            //x86 keys
            try
            {
                // The WOW6432Node path is spelled out through Registry.LocalMachine; that is where
                // 32-bit uninstall entries live on 64-bit Windows.
                using (RegistryKey regKeyUninstall = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall", true))
                {
                    try
                    {
                        RegistryKey regkey = null;
                        try
                        {
                            var guidSubkey = @"{" + GlobalVars.ProgramGuid + "}";
                            // An existing entry is reopened as writable, otherwise it is created,
                            // so reinstalls and updates overwrite the same GUID subkey.
                            regkey = regKeyUninstall.OpenSubKey(guidSubkey, true) ?? regKeyUninstall.CreateSubKey(guidSubkey);
                            // With installDir C:\Tools\, icon becomes "C:\Tools\VelvoDor.exe"
                            // including the quotes, so a path with spaces stays one argument. The
                            // uninstall command is that string plus /UNINSTALL.
                            var icon = "\"" + curData.strInstallDir.Replace("/", "\\\\") + "VelvoDor.exe\"";
                            GlobalMethods.copyInstaller(curData.strInstallDir);
                            regkey.SetValue("DisplayName", "OHDOTCEv02_WorkSpaceTools");
                            regkey.SetValue("ApplicationVersion", newestVersion);
                            regkey.SetValue("Publisher", "NorleLor");
                            regkey.SetValue("DisplayIcon", icon);
                            regkey.SetValue("DisplayVersion", newestVersion);
                            regkey.SetValue("Contact", "cadd.support@agency.example");
                            // InstallDate is written as eight digits, year then month then day,
                            // with no separators.
                            regkey.SetValue("InstallDate", DateTime.Now.ToString("yyyyMMdd"));
                            regkey.SetValue("UninstallString", icon + " /UNINSTALL");
                            regkey.SetValue("ModifyPath", icon);
                            GlobalVars.Log.Add(new Logger { Type = LogTypes.Message, BrushColor = Brushes.White, message = "Added Program to Registry" });
                        }
                        catch (Exception ex)
                        {
                            GlobalVars.Log.Add(new Logger { Type = LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to Add Program to Registry\n    " + ex.Message.ToString() });
                        }
                        finally
                        {
                            // Closed in finally so the handle is released even when a SetValue
                            // call throws.
                            if (regkey != null)
                            {
                                regkey.Close();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        GlobalVars.Log.Add(new Logger { Type = LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to Add Program to Registry\n    " + ex.Message.ToString() });
                    }
                }
            }
            catch (Exception ex)
            {
                GlobalVars.Log.Add(new Logger { Type = LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to Add Program to Registry\n    " + ex.Message.ToString() });
                return false;
            }
            return true;
        }

        public static bool Updateto11()
        {
            if (curInstalledVersion == "")
            {
                return true;//not an update
            }
            System.Version curVer = System.Version.Parse(curInstalledVersion);
            System.Version newVer = System.Version.Parse("1.1.0.0");

            if (curVer < newVer)
            {
                // Both folder renames run before the check, so one failing does not stop the
                // other. Either failing stops the migration before the registry is changed.
                bool installDirDone = updateInstallDirforNewName();
                bool programDataDone = updateProgramDataDirforNewName();
                if (!installDirDone || !programDataDone)
                {
                    GlobalVars.Log.Add(new Logger { Type = LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to update install to new name!" });
                    return false;
                }
                // The registry keys move only after both folders did, since the copied installDir
                // points at the renamed folder. The result of the shortcut removal is ignored.
                bool regKeysDone = updateRegKeysforNewName();
                UpdateStartMenuforNewName();
                if (!regKeysDone)
                {
                    GlobalVars.Log.Add(new Logger { Type = LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to update install to new name!" });
                    return false;
                }
                return true;
            } else
            {
                //no need to update
                return true;
            }
        }
        /// <summary>
        /// Reads installDir from the old regKeyOrgName key in the 32-bit view and moves that folder
        /// to the same path with the old name swapped for the new one. Returns false with an error
        /// entry when the value is missing or empty, the folder does not exist, or any step throws.
        /// A missing Connect key throws inside the using blocks and lands in the catch.
        /// </summary>
        public static bool updateInstallDirforNewName()
        {
            try
            {
                string fldr = "";
                //Grab info from registry key to get install directory
                using (RegistryKey localHive = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                {
                    using (RegistryKey regKeyConnect = localHive.OpenSubKey(@"SOFTWARE\NorleLor\CADD\Connect", true))
                    {
                        using (RegistryKey regKeyVers = regKeyConnect.OpenSubKey("OHDOTCEv02_AdminTools", true))
                        {
                            if (regKeyVers != null)
                            {
                                // The ?. operator leaves fldr null when the value is absent, and
                                // the null check below handles that case.
                                fldr = regKeyVers.GetValue("installDir")?.ToString();
                                regKeyVers.Close();
                            }
                            regKeyConnect.Close();
                            localHive.Close();
                        }
                    }
                }
                if (fldr != null)
                {
                    if (fldr != "")
                    {
                        if (Directory.Exists(fldr))
                        {
                            // For example, C:\Apps\OHDOTCEv02_AdminTools\ moves to
                            // C:\Apps\OHDOTCEv02_WorkSpaceTools\. Directory.Move throws if the
                            // target already exists, which ends in the catch and returns false.
                            Directory.Move(fldr, fldr.Replace("OHDOTCEv02_AdminTools", "OHDOTCEv02_WorkSpaceTools"));
                            try
                            {
                                // The old installer exe is deleted from the moved folder. The name
                                // is appended directly, so installDir must end in a backslash, and
                                // any failure here is ignored.
                                File.Delete(fldr.Replace("OHDOTCEv02_AdminTools", "OHDOTCEv02_WorkSpaceTools") + "OHDOTCEv02_AdminTools_Installer.exe");
                            } catch
                            {

                            }
                            GlobalVars.Log.Add(new Logger { Type = LogTypes.Message, BrushColor = Brushes.White, message = "Renamed Install Directory from " + fldr + " to " + fldr.Replace("OHDOTCEv02_AdminTools", "OHDOTCEv02_WorkSpaceTools") });
                            return true;
                        } else
                        {
                            GlobalVars.Log.Add(new Logger { Type = LogTypes.Error, BrushColor = Brushes.Red, message = "Couldnt find install directory to update, " });
                            return false;
                        }
                    } else
                    {
                        GlobalVars.Log.Add(new Logger { Type = LogTypes.Error, BrushColor = Brushes.Red, message = "Couldnt find install directory from registry key to update, " });
                        return false;
                    }
                } else
                {
                    GlobalVars.Log.Add(new Logger { Type = LogTypes.Error, BrushColor = Brushes.Red, message = "Couldnt find install directory from registry key to update, "});
                    return false;
                }
            }
            catch (Exception ex)
            {
                GlobalVars.Log.Add(new Logger { Type = LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to update install directory, \n    " + ex.Message.ToString() });
                return false;
            }
        }
        /// <summary>
        /// Moves the old ProgramData folder to strProgramData by swapping regKeyOrgName for
        /// regKey11Name in the path. An absent old folder returns false, which makes Updateto11
        /// report a failed migration, and Directory.Move also fails if the new folder already
        /// exists.
        /// </summary>
        public static bool updateProgramDataDirforNewName()
        {
            string fldr = @"C:\ProgramData\NorleLor\OHDOTCEv02_AdminTools\";
            try
            {
                if (Directory.Exists(fldr))
                {
                    Directory.Move(fldr, fldr.Replace(GlobalVars.regKeyOrgName, GlobalVars.regKey11Name));
                    GlobalVars.Log.Add(new Logger { Type = LogTypes.Message, BrushColor = Brushes.White, message = "Renamed ProgramData folder from " + fldr + " to " + fldr.Replace(GlobalVars.regKeyOrgName, GlobalVars.regKey11Name) });
                    return true;
                }
                else
                {
                    GlobalVars.Log.Add(new Logger { Type = LogTypes.Error, BrushColor = Brushes.Red, message = "Couldnt find ProgramData directory to update" });
                    return false;
                }
            } catch (Exception)
            {
                GlobalVars.Log.Add(new Logger { Type = LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to update ProgramData directory" });
                return false;
            }
        }
        /// <summary>
        /// Copies installDir and WorkSpacesSyncDataLocations from the old product key to a new
        /// regKey11Name key, replacing the old name in both values, and then deletes the old key
        /// tree. A missing old key skips this part. The second part renames the uninstall entry's
        /// name and paths.
        /// </summary>
        public static bool updateRegKeysforNewName()
        {
            try
            {
                using (RegistryKey localHive = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                {
                    using (RegistryKey regKeyConnect = localHive.OpenSubKey(GlobalVars.regConnectKey, true))
                    {
                        using (RegistryKey regKeyV = regKeyConnect.OpenSubKey(GlobalVars.regKeyOrgName, true))
                        {
                            if (regKeyV != null)
                            {
                                String oldInstallDir = regKeyV.GetValue("installDir")?.ToString();
                                String oldSyncDataLocations = regKeyV.GetValue("WorkSpacesSyncDataLocations")?.ToString();
                                RegistryKey regKeyProductNew = regKeyConnect.CreateSubKey(GlobalVars.regKey11Name);
                                // The values are copied before the old tree is deleted, so a throw
                                // here, such as a missing value making Replace run on null, leaves
                                // the old key in place and returns false.
                                regKeyProductNew.SetValue("installDir", oldInstallDir.Replace("OHDOTCEv02_AdminTools", "OHDOTCEv02_WorkSpaceTools"));
                                regKeyProductNew.SetValue("WorkSpacesSyncDataLocations", oldSyncDataLocations.Replace("OHDOTCEv02_AdminTools", "OHDOTCEv02_WorkSpaceTools"));
                                regKeyProductNew.Close();
                                regKeyV.Close();
                                regKeyConnect.DeleteSubKeyTree(GlobalVars.regKeyOrgName);
                                GlobalVars.Log.Add(new Logger { Type = LogTypes.Message, BrushColor = Brushes.White, message = "Renamed Registry key from " + GlobalVars.regKeyOrgName + " to " + GlobalVars.regKey11Name });
                            }                        
                            regKeyConnect.Close();
                            localHive.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                GlobalVars.Log.Add(new Logger { Type = LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to get registry keys for product to update, \n    " + ex.Message.ToString() });
                return false;
            }
            try
            {
                using (RegistryKey regKeyUninstall = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall", true))
                {
                    // The entry is looked up through the same WOW6432Node path that addInstallKeys
                    // writes; a missing Uninstall key or GUID entry logs an error and returns
                    // false.
                    if (regKeyUninstall == null)
                    {
                        GlobalVars.Log.Add(new Logger { Type = LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to find Local Machine Registry Key, " + @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall" });
                        return false;
                    }
                    try
                    {
                        var guidSubkey = @"{" + GlobalVars.ProgramGuid + "}";
                        using (RegistryKey regkey = regKeyUninstall.OpenSubKey(guidSubkey, true))
                        {
                            if (regkey == null)
                            {
                                GlobalVars.Log.Add(new Logger { Type = LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to find Local Machine Registry Key, " + @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\{" + GlobalVars.ProgramGuid + "}" });
                                return false;
                            }
                            else
                            {
                                // Only an entry still carrying the old DisplayName is rewritten;
                                // one that is already renamed is left as it is, and the method
                                // returns true.
                                if (regkey.GetValue("DisplayName")?.ToString() == "OHDOTCEv02_AdminTools")
                                {
                                    regkey.SetValue("DisplayName", "OHDOTCEv02_WorkSpaceTools");
                                    String icon = regkey.GetValue("DisplayIcon")?.ToString();
                                    icon = icon.Replace("OHDOTCEv02_AdminTools", "OHDOTCEv02_WorkSpaceTools");
                                    regkey.SetValue("DisplayIcon", icon);
                                    String uninstallstring = regkey.GetValue("UninstallString")?.ToString();
                                    uninstallstring = uninstallstring.Replace("OHDOTCEv02_AdminTools", "OHDOTCEv02_WorkSpaceTools");
                                    regkey.SetValue("UninstallString", uninstallstring);
                                    String modpath = regkey.GetValue("ModifyPath")?.ToString();
                                    modpath = modpath.Replace("OHDOTCEv02_AdminTools", "OHDOTCEv02_WorkSpaceTools");
                                    regkey.SetValue("ModifyPath", modpath);
                                    GlobalVars.Log.Add(new Logger { Type = LogTypes.Message, BrushColor = Brushes.White, message = "Updated Program Registry Key for new location" });
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        GlobalVars.Log.Add(new Logger { Type = LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to Update Program Registry Key for new location\n    " + ex.Message.ToString() });
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                GlobalVars.Log.Add(new Logger { Type = LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to Find Program Registry Key \n    " + ex.Message.ToString() });
                return false;
            }
            return true;
        }
        /// <summary>
        /// Deletes the start menu shortcut named after the old product name. Returns true when it
        /// is already gone, and false only if the delete throws.
        /// </summary>
        public static bool UpdateStartMenuforNewName()
        {
            if (File.Exists(GlobalVars.strStartMenu + "OHDOTCEv02_AdminTools.lnk"))
            {
                try
                {
                    File.Delete(GlobalVars.strStartMenu + "OHDOTCEv02_AdminTools.lnk");
                    GlobalVars.Log.Add(new Logger { Type = LogTypes.Message, BrushColor = Brushes.White, message = "Removed old start menu shortcut" });
                    return true;
                }
                catch (Exception ex)
                {
                    GlobalVars.Log.Add(new Logger { Type = LogTypes.Error, BrushColor = Brushes.Red,message = "Failed to remove old start menu shortcut, \n    " + ex.Message.ToString()});
                    return false;
                }
            }
            else
            {
                return true;//dont need to update
            }
        }
        /// <summary>
        /// Appends every current log entry, one ToString line each, to InstallLog.txt in
        /// strProgramData; append mode keeps earlier runs. WriteLine after the last AppendLine
        /// leaves an extra blank line after each block. The success entry is added after the file
        /// is closed, so it shows on the Final page but is not in the file. If the folder does not
        /// exist, the writer throws and an error entry is added instead.
        /// </summary>
        public static bool saveLog()
        {
            try
            {
                using (TextWriter tw = new StreamWriter(GlobalVars.strProgramData + "InstallLog.txt", true))
                {
                    StringBuilder input = new StringBuilder();
                    foreach (Logger curLog in GlobalVars.Log)
                    {
                        input.AppendLine(curLog.ToString());
                    }
                    tw.WriteLine(input.ToString());
                }
                GlobalVars.Log.Add(new Logger { Type = LogTypes.Message, BrushColor = Brushes.White, message = "Saved Install Log to " + GlobalVars.strProgramData + "InstallLog.txt" });
                return true;
            }
            catch (Exception ex)
            {
                GlobalVars.Log.Add(new Logger { Type = LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to save instal log to, " + GlobalVars.strProgramData + "InstallLog.txt\n    " + ex.Message.ToString() });
                return false;
            }
        }
        #endregion
        #region Uninstall Methods
        /// <summary>
        /// Stops RenbeTix, removes the install folder, cleans up the start menu and deletes the
        /// ProgramData folder. Each part catches its own errors, so one failure never stops the
        /// next part, and the method always returns true.
        /// </summary>
        public static bool removeinstallFiles()
        {
            try
            {
                var proc = Process.GetProcesses().Where(pr => pr.ProcessName == "RenbeTix");
                foreach (var pr in proc) 
                {
                    pr.Kill();
                }
            }catch { }
            try//to get the install projloc path and delete it
            {
                string installDir = "";
                try
                {
                    // CreateSubKey opens each level of the path, creating it when absent. If
                    // installDir cannot be read, the inner catch swallows the error and installDir
                    // keeps its initial value.
                    using (RegistryKey localHive = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                    {
                        using (RegistryKey regKeyOH = localHive.CreateSubKey(@"SOFTWARE\NorleLor\CADD"))
                        {
                            using(RegistryKey regKey = regKeyOH.CreateSubKey("Connect"))
                            {
                                using (RegistryKey regKeyQ = regKey.CreateSubKey("OHDOTCEv02_WorkSpaceTools"))
                                {
                                    installDir = regKeyQ.GetValue("installDir").ToString();
                                    regKeyQ.Close();
                                }
                                regKey.Close();
                            }
                            regKeyOH.Close();
                        }
                        localHive.Close();
                    }
                }
                catch { }                
                String strTempFolderLoc = System.IO.Path.GetTempPath();
                // Percent signs are doubled because cmd expands %name% in batch files; for
                // example, C:\A%B\ is written as C:\A%%B\.
                String strProjLoc = installDir.Replace("%", "%%");

                string strfileToCreate = strTempFolderLoc + "\\tempNorleLorCADD_PWselfdelete.bat";
                // The batch loops on RD /S /Q until the folder is gone and then deletes itself
                // through %0. This way the folder still disappears when files in it stay locked
                // until this process exits, such as the VelvoDor.exe that the uninstall entry
                // launches.
                string strCommand = "@echo off" + "\n" + ":loop" + "\n" + "RD /S /Q " + '"' + strProjLoc + '"' + "\n" + "if Exist " + '"' + strProjLoc + '"' + " GOTO loop" + "\n" + "del %0";
                StreamWriter sw = new StreamWriter(strfileToCreate);//Create and write the file to delete the install folder
                sw.Write(strCommand);
                sw.Close();

                Process proc = new Process();
                proc.StartInfo.FileName = strfileToCreate;
                proc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                proc.StartInfo.UseShellExecute = true;
                proc.Start();
                // The folder is also deleted right away in this process. If that throws, the catch
                // ends this block silently and the removal is left to the running batch.
                Directory.Delete(installDir, true);
                GlobalVars.Log.Add(new Logger { Type = LogTypes.Message, BrushColor = Brushes.White, message = "Removed install folder, " + installDir });
            }
            catch (Exception)
            {
            }
            try //to remove start menu shortcuts, or the whole folder if no other Connect programs are registered
            {
                RegistryKey localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                RegistryKey regKeyOH = localKey.OpenSubKey(@"SOFTWARE\NorleLor\CADD\Connect");
                // When other subkeys remain under Connect, only this product's start menu files
                // are removed. When there are none, the whole Connect tree, its two parent keys
                // and the start menu folder are removed. A missing Connect key throws, and the
                // outer catch skips the start menu step.
                int numOtherPrograms = 0;
                foreach (String subkey in regKeyOH.GetSubKeyNames())
                {
                    if (subkey != GlobalVars.regKey11Name) numOtherPrograms = numOtherPrograms + 1;
                }
                regKeyOH.Close();
                if (numOtherPrograms > 0)
                {
                    try
                    {
                        String[] files = System.IO.Directory.GetFiles(GlobalVars.strStartMenu);
                        foreach (String path in files)
                        {
                            // Matches any path containing OHDOTCEv02, ignoring case, plus the two
                            // shortcuts that installFiles creates.
                            if (path.ToUpper().Contains("OHDOTCEv02".ToUpper()) || System.IO.Path.GetFileName(path) == "RenbeTix.lnk" || System.IO.Path.GetFileName(path) == "ZenlaZa.lnk")
                            {
                                try
                                {
                                    File.Delete(path);
                                    GlobalVars.Log.Add(new Logger { Type = LogTypes.Message, BrushColor = Brushes.White, message = "Removed " + path });
                                }
                                catch (Exception ex)
                                {
                                    GlobalVars.Log.Add(new Logger { Type = LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to remove " + path + "\n    " + ex.Message.ToString() });
                                }
                            }
                        }
                    }
                    catch { }
                }
                else
                {
                    try
                    {
                        // DeleteSubKey throws when the key still has subkeys, so each parent is
                        // removed only if nothing else is under it, and the first throw ends this
                        // block.
                        localKey.DeleteSubKeyTree(@"SOFTWARE\NorleLor\CADD\Connect");
                        localKey.DeleteSubKey(@"SOFTWARE\NorleLor\CADD");
                        localKey.DeleteSubKey(@"SOFTWARE\NorleLor");
                    }
                    catch { }
                    try
                    {
                        Directory.Delete(GlobalVars.strStartMenu, true);
                        GlobalVars.Log.Add(new Logger { Type = LogTypes.Message, BrushColor = Brushes.White, message = "Removed NorleLor-CADD Start Menu Folder" });
                    }
                    catch (Exception ex)
                    {
                        GlobalVars.Log.Add(new Logger { Type = LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to remove NorleLor-CADD Start Menu Folder, \n    " + ex.Message.ToString() });
                    }
                }
                localKey.Close();
            }
            catch
            {
            }
            //remove main data folder
            try
            {
                // TrimEnd drops the trailing backslash before the recursive delete. InstallLog.txt
                // lives in this folder, so the log file goes with it.
                Directory.Delete(GlobalVars.strProgramData.TrimEnd('\\'), true);
                GlobalVars.Log.Add(new Logger { Type = LogTypes.Message, BrushColor = Brushes.White, message = "Removed Folder, " + GlobalVars.strProgramData });

            }
            catch (Exception ex)
            {
                GlobalVars.Log.Add(new Logger { Type = LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to remove folder, " + GlobalVars.strProgramData + "\n    " + ex.Message.ToString() });
            }
            return true;
        }
        /// <summary>
        /// Deletes the product key and the uninstall entry, logging the outcome of each, and always
        /// returns true.
        /// </summary>
        public static Boolean removeregKeys()
        {
            try
            {
                RegistryKey localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                // Passing false makes an already missing key a no-op, but a key that still has
                // subkeys throws.
                localKey.DeleteSubKey(GlobalVars.regkeyLoc2, false);
                localKey.Close();
                GlobalVars.Log.Add(new Logger { Type = LogTypes.Message, BrushColor = Brushes.White, message = "Removed Registry keys and values for product" });
            }
            catch (Exception ex)
            {
                GlobalVars.Log.Add(new Logger { Type = LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to remove registry keys and values for product, \n    " + ex.Message.ToString() });
            }
            try
            {
                RegistryKey localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                // The 32-bit view maps SOFTWARE\Microsoft\... to the WOW6432Node path on 64-bit
                // Windows, which is where addInstallKeys wrote the entry. This overload throws
                // when the entry is missing, and that case is logged as an error.
                localKey.DeleteSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{" + GlobalVars.ProgramGuid + "}");
                localKey.Close();
                GlobalVars.Log.Add(new Logger { Type = LogTypes.Message, BrushColor = Brushes.White, message = "Removed program from programs and features" });
            }catch (Exception ex)
            {
                GlobalVars.Log.Add(new Logger { Type = LogTypes.Error, BrushColor = Brushes.Red, message = "Failed to remove program from programs and features, \n    " + ex.Message.ToString() });
            }
            return true;
        }
        #endregion
    }
}
