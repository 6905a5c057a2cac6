/*
 * Models one logged-in ProjectWise datasource on the tab: its names, handle and session, plus the
 * collection of workspace directories configured under it. AddWorkSpace creates rows that share
 * this datasource's handle. Each row's removal request is wired through the collection's change
 * events, so the row is taken out of WorkSpaceDirs. The datasource itself is removed only by
 * whatever listens to RemoveDSRequested.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Input;
using ZenlaZa.Commands;
using ZenlaZa.Globals;
using ZenlaZa.Views;

namespace ZenlaZa.Models
{
    public class PWWorkSpace : INotifyPropertyChanged
    {

        private string _strPWDSName;
        private string _strPWDSDisplayName;
        private string _strPWUserName;
        private string _strPWUserPassword;

        private nint _DSHandle;
        public uint _DSsession;
        /// <summary>
        /// Set at construction; when true, rows added later cannot use the don't-configure option.
        /// </summary>
        public bool asNonAdmin = false;

        private ObservableCollection<PWWorkSpaceDir> _WorkSpaceDirs;

        // Property change notification handling
        public event PropertyChangedEventHandler PropertyChanged;


        public void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {

                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public PWWorkSpace(bool asNonAdmin)
        {
            _strPWDSName = "";
            _strPWDSDisplayName = "";
            _strPWUserName = "";
            _strPWUserPassword = "";
            _DSHandle = new nint();
            this.asNonAdmin = false;

            _WorkSpaceDirs = new ObservableCollection<PWWorkSpaceDir>();

            this.asNonAdmin = asNonAdmin;

            // The remove command only raises RemoveDSRequested; its listeners do the actual
            // removal.
            RemoveDSCommand = new ActionCommand(p => RemoveDSRequested?.Invoke(this, EventArgs.Empty));
            AddWorkSpaceCommand = new PWAddWorkSpaceCommand(this);



            _WorkSpaceDirs = new ObservableCollection<PWWorkSpaceDir>();
            // This subscription is what wires each new row's remove request back to this
            // datasource.
            _WorkSpaceDirs.CollectionChanged += _WorkSpaceDirs_CollectionChanged;
        }

        private void _WorkSpaceDirs_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Only the first item of each change is handled, which matches the single-item
                    // events raised by Add and Remove. Subscribing on add and unsubscribing on
                    // remove stops removed rows from keeping a handler.
                    PWWorkSpaceDir wsd = (PWWorkSpaceDir)e.NewItems[0];
                    wsd.RemoveWSRequested += OnWSRemoveRequested;
                    break;
                case NotifyCollectionChangedAction.Remove:
                    wsd = (PWWorkSpaceDir)e.OldItems[0];
                    wsd.RemoveWSRequested -= OnWSRemoveRequested;
                    break;
            }
        }

        void OnWSRemoveRequested(object sender, EventArgs e)
        {
            // sender is the row that raised RemoveWSRequested. Removing it fires the Remove branch
            // above, which detaches the handler.
            WorkSpaceDirs.Remove((PWWorkSpaceDir)sender);
        }

        public ObservableCollection<PWWorkSpaceDir> WorkSpaceDirs
        {
            get { return _WorkSpaceDirs; }
            set
            {
                _WorkSpaceDirs = value;
                OnPropertyChanged("WorkSpaceDirs");
            }
        }

        public String strPWDSName
        {
            get { return _strPWDSName; }
            set
            {
                _strPWDSName = value;
                OnPropertyChanged("strPWDSName");
                OnPropertyChanged("strPWDSLabel");
            }

        }
        public String strPWDSDisplayName
        {
            get { return _strPWDSDisplayName; }
            set
            {
                _strPWDSDisplayName = value;
                OnPropertyChanged("strPWDSDisplayName");
                OnPropertyChanged("strPWDSLabel");
            }

        }

        /// <summary>
        /// Computed on every read: name dsA and display name Alpha give "dsA (Alpha)". Both name
        /// setters raise its change so bound labels refresh.
        /// </summary>
        public String strPWDSLabel { get { return _strPWDSName + " (" + _strPWDSDisplayName + ")"; } }

        public nint DSHandle
        {
            get { return _DSHandle; }
            set
            {
                _DSHandle = value;
                OnPropertyChanged("DSHandle");
            }

        }

        public uint DSsession
        {
            get { return _DSsession; }
            set
            {
                _DSsession = value;
                OnPropertyChanged("DSsession");
            }

        }


        public String strPWUserName
        {
            get { return _strPWUserName; }
            set
            {
                _strPWUserName = value;
                OnPropertyChanged("strPWUserName");
            }

        }

        public String strPWUserPassword
        {
            get { return _strPWUserPassword; }
            set
            {
                _strPWUserPassword = value;
                OnPropertyChanged("strPWUserPassword");
            }

        }


        public ICommand RemoveDSCommand { get; }
        public event EventHandler RemoveDSRequested;


        public ICommand AddWorkSpaceCommand { get; private set; }
        public bool canAddWorkSpace { get { return true; } }

        public void AddWorkSpace()
        {
            PWWorkSpaceDir wsd = new PWWorkSpaceDir();

            wsd.strPWWorkSpaceDir = "";
            // The handle is copied so the row's folder picker can activate this datasource before
            // browsing.
            wsd.DSHandle = DSHandle;
            wsd.strPWWorkspaceDesc = "Name";
            if (asNonAdmin)
            {
                // Setting this to false also clears boolDontConfigure, so rows added in non-admin
                // mode always start marked for configuration.
                wsd.boolEnableDontConfigure = false;
            }
            WorkSpaceDirs.Add(wsd);
        }
        private void RemoveDS(object p)
        {
            RemoveDSRequested?.Invoke(this, EventArgs.Empty);
        }

    }
}
