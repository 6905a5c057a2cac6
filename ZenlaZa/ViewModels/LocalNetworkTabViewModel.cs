/*
 * Holds the local or network workspace sub tabs and keeps each one's remove request wired to this
 * list. New entries come from a command that works only while the tab's setup flag is on, and the
 * new entry is selected. Removal starts in the sub tab: it raises RemoveWSRequested, this class
 * drops it from SubTabs, and the collection's change handler then detaches the handler from it.
 */
using ZenlaZa.Commands;
using ZenlaZa.interfaces;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Input;

namespace ZenlaZa.ViewModels
{
    /// <summary>
    /// The "Local or Network Setup" tab, holds one sub tab per local or network workspace
    /// </summary>
    public class LocalNetworkTabViewModel : Tab, INotifyPropertyChanged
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

        private bool _boolSetup = false;
        /// <summary>
        /// Entries added to the collection created in the constructor are subscribed when added and
        /// unsubscribed when removed, through the CollectionChanged handler.
        /// </summary>
        private ObservableCollection<LocalNetworkVersionTabViewModel> _SubTabs;
        private int _subTabSelectedIndex = 0;

        // -- constructors
        public LocalNetworkTabViewModel()
        {
            this._SubTabs = new ObservableCollection<LocalNetworkVersionTabViewModel>();
            // Hooked before any entry exists, so every later Add passes through the subscription
            // logic.
            _SubTabs.CollectionChanged += _SubTabs_CollectionChanged;
            this.Name = "Local or Network Setup";
            // The second lambda is the can-execute check, so the add command is disabled while
            // boolSetup is false.
            this.AddWorkSpaceCommand = new ActionCommand(p => AddWorkSpace(), p => boolSetup);
        }

        private void _SubTabs_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Takes only the first new or old item. This matches the single-item Add and
                    // Remove calls made in this class.
                    LocalNetworkVersionTabViewModel subTab = (LocalNetworkVersionTabViewModel)e.NewItems[0];
                    subTab.RemoveWSRequested += OnWSRemoveRequested;
                    break;
                case NotifyCollectionChangedAction.Remove:
                    subTab = (LocalNetworkVersionTabViewModel)e.OldItems[0];
                    subTab.RemoveWSRequested -= OnWSRemoveRequested;
                    break;
            }
        }

        private void OnWSRemoveRequested(object sender, EventArgs e)
        {
            // The sender is the sub tab that raised the request. Removing it fires the Remove case
            // above, which unhooks this handler so the removed tab holds no reference back here.
            SubTabs.Remove((LocalNetworkVersionTabViewModel)sender);
        }

        // --- properties
        public bool boolSetup
        {
            get { return _boolSetup; }
            set
            {
                _boolSetup = value;
                this.OnPropertyChanged("boolSetup");
            }
        }

        public ObservableCollection<LocalNetworkVersionTabViewModel> SubTabs
        {
            get { return _SubTabs; }
            set
            {
                _SubTabs = value;
                this.OnPropertyChanged("SubTabs");
            }
        }

        public int subTabSelectedIndex
        {
            get { return _subTabSelectedIndex; }
            set
            {
                _subTabSelectedIndex = value;
                this.OnPropertyChanged("subTabSelectedIndex");
            }
        }

        public ICommand AddWorkSpaceCommand { get; private set; }

        // --- methods

        /// <summary>
        /// Adds a new local or network workspace and selects it
        /// </summary>
        public void AddWorkSpace()
        {
            SubTabs.Add(new LocalNetworkVersionTabViewModel("Name"));
            // Selects the entry just appended. With two existing tabs, the new one is at index 2.
            subTabSelectedIndex = SubTabs.Count - 1;
        }
    }
}
