/*
 * Backs the PW tab. AddDS logs into a datasource through GlobalMethods, wraps the active
 * datasource in a PWWorkSpace that starts with one blank PWWorkSpaceDir, and adds it to
 * PWWorkSpaces. The constructor hooks PWWorkSpaces so that every workspace added, and every dir
 * later added to one, takes the tab's current boolSetup. A workspace's RemoveDSRequested logs out
 * its handle and drops it from the list. Setting boolSetup pushes the value down to every existing
 * dir and re-announces canAddDS, which simply mirrors it.
 */
using ZenlaZa.Commands;
using ZenlaZa.Globals;
using ZenlaZa.interfaces;
using ZenlaZa.Models;
using ZenlaZa.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace ZenlaZa.ViewModels
{
    public class PWTabViewModel : Tab, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        // --- fields

        private bool _boolSetup = false; // this is actually driven by the main tabs boolSetup field, and this is mapped to that one in the other setter, to make it a bit less complicated
        private ObservableCollection<PWWorkSpace> _PWWorkSpaces = new ObservableCollection<PWWorkSpace>();
        private bool _asNonAdmin =false;

        // -- constructors
        public PWTabViewModel()
        {
            this._PWWorkSpaces = new ObservableCollection<PWWorkSpace>();
            // This is attached before any workspace exists, so the Add case sees every workspace
            // that enters this collection.
            _PWWorkSpaces.CollectionChanged += _PWWorkSpaces_CollectionChanged;
            this.Name = "ProjectWise Setup";
            this.AddDSCommand = new PWAddDSCommand(this);
        }

        /// <summary>
        /// On Add, the tab subscribes to the new workspace's removal request and to its dir list,
        /// then copies boolSetup onto the dirs it already holds, so a workspace built elsewhere
        /// joins in the tab's current setup state. On Remove, only the removal subscription is
        /// undone.
        /// </summary>
        private void _PWWorkSpaces_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    // NewItems[0] is used because ObservableCollection.Add and Remove raise one
                    // event per item.
                    PWWorkSpace workspace = e.NewItems[0] as PWWorkSpace;
                    workspace.RemoveDSRequested += OnDSRemoveRequested;
                    workspace.WorkSpaceDirs.CollectionChanged += _PWWorkSpaceDirs_CollectionChanged;

                    foreach (PWWorkSpaceDir dir in workspace.WorkSpaceDirs)
                    {
                        dir.boolSetup = boolSetup;
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    PWWorkSpace ws = e.OldItems[0] as PWWorkSpace;
                    ws.RemoveDSRequested -= OnDSRemoveRequested;
                    break;
            }
        }

        /// <summary>
        /// Stamps each dir added to a tracked workspace with the tab's current boolSetup. For
        /// example, with boolSetup true, a dir added later to any listed workspace starts with
        /// boolSetup true.
        /// </summary>
        private void _PWWorkSpaceDirs_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    PWWorkSpaceDir dir = e.NewItems[0] as PWWorkSpaceDir;
                    dir.boolSetup = boolSetup;
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    break;
            }
        }

        private void OnDSRemoveRequested(object sender, EventArgs e)
        {            
            // The sender must be a PWWorkSpace. Its datasource is logged out before the removal,
            // and the removal reaches the Add/Remove handler above, which unsubscribes this method
            // from that workspace.
            ODOTPWWrappers.PWWrappers.aaApi_LogoutByHandle((sender as PWWorkSpace).DSHandle);
            PWWorkSpaces.Remove(sender as PWWorkSpace);
        }


        // --- properties
        public bool asNonAdmin
        {
            get { return _asNonAdmin; }
            set
            {
                _asNonAdmin = value;
                this.OnPropertyChanged("asNonAdmin");
            }

        }

        public bool boolSetup
        {
            get
            {
                return _boolSetup;
            }
            set
            {
                // Besides storing the flag, this walks every workspace's dirs and sets their
                // flags. canAddDS is raised too because its getter returns this flag.
                _boolSetup = value;
                //loop all workspaces to set there boolsetup values to this, and those will filter further down the objecttree, raising the proper events in the end.
                foreach (PWWorkSpace workspace in this.PWWorkSpaces)
                {
                    foreach (PWWorkSpaceDir dir in workspace.WorkSpaceDirs)
                    {
                        dir.boolSetup = value;
                    }

                }
                this.OnPropertyChanged("boolSetup");
                this.OnPropertyChanged("canAddDS");
            }
        }

        public ICommand AddDSCommand { get; private set; }

        public ObservableCollection<PWWorkSpace> PWWorkSpaces
        {
            get
            {
                return _PWWorkSpaces;
            }
            set
            {
                _PWWorkSpaces = value;
                this.OnPropertyChanged("PWWorkSpaces");

            }
        }

        public bool canAddDS
        {
            get { return boolSetup; }
        }

        // --- methods

        public void AddDS()
        {
            System.Windows.Interop.WindowInteropHelper helper = new System.Windows.Interop.WindowInteropHelper(MainWindowView.AppWindow);
            // The main window's native handle is passed to the login call.
            IntPtr helperHandle = helper.Handle;

            // asNonAdmin goes both to the login and to the new PWWorkSpace, so the workspace
            // records the mode that was in force at login.
            bool boolLoggedin = GlobalMethods.logintoPW(helperHandle, asNonAdmin);
            if (boolLoggedin)
            {
                PWWorkSpace workspace = new PWWorkSpace(asNonAdmin);

                // Reads the handle of whatever datasource is active after the login.
                workspace.DSHandle = ODOTPWWrappers.PWWrappers.aaApi_GetActiveDatasource();
                StringBuilder sbName = new StringBuilder(1024);
                // 1024 is both the StringBuilder capacity and the size handed to the native call,
                // so the two values must stay equal.
                int size = 1024;
                if (ODOTPWWrappers.PWWrappers.aaApi_GetActiveDatasourceName(sbName, size))
                {
                    workspace.strPWDSName = sbName.ToString();
                    IntPtr dataBuffer = IntPtr.Zero;
                    // The data buffer returned here is read once for the display name and then
                    // released with aaApi_DmsDataBufferFree.
                    dataBuffer = ODOTPWWrappers.PWWrappers.aaApi_SelectDataSourceDataBufferByHandle(workspace.DSHandle);
                    string dsDisplayName = ODOTPWWrappers.PWWrappers.aaApi_DmsDataBufferGetStringProperty(dataBuffer, 3, 0);
                    workspace.strPWDSDisplayName = dsDisplayName;
                    ODOTPWWrappers.PWWrappers.aaApi_DmsDataBufferFree(dataBuffer);

                    // add a new emtpy one first
                    PWWorkSpaceDir dir = new PWWorkSpaceDir()
                    {
                        strPWWorkSpaceDir = "",
                        DSHandle = workspace.DSHandle,
                        strPWWorkspaceDesc = "Name"
                    };

                    if (asNonAdmin)
                    {
                        // For a non-admin workspace, the starting dir's do-not-configure toggle is
                        // disabled.
                        dir.boolEnableDontConfigure = false;
                    }

                    // The dir is added before the workspace joins the collection. The Add
                    // handler's loop over existing dirs therefore stamps it with boolSetup; the
                    // dir handler does not.
                    workspace.WorkSpaceDirs.Add(dir);
                    this._PWWorkSpaces.Add(workspace);
                }
                else
                {
                    // If the name cannot be read, the session just opened is logged out and no
                    // workspace is added.
                    ODOTPWWrappers.PWWrappers.aaApi_LogoutByHandle(workspace.DSHandle);
                    MessageBox.Show("Failed to get Datasource Name, Process Aborted!");
                }
            }
        }

    }
}
