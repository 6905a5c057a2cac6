/*
 * Backs the Final page. Results lists the install log, and visSyncButton holds the Visibility of
 * the sync button. MainWindowViewModel's Install, Update and Uninstall methods fill both once
 * their work ends.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using VelvoDor.Models;

namespace VelvoDor.ViewModels
{
    public class FinalViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Results is given the same GlobalVars.Log instance rather than a copy, so entries added
        /// later still appear through the collection's change notifications.
        /// </summary>
        private ObservableCollection<Logger> _Results;
        /// <summary>
        /// Collapsed by default. The install and update methods show the button only when no step
        /// failed, and uninstall keeps it collapsed.
        /// </summary>
        private Visibility _visSyncButton = Visibility.Collapsed;

        public MainWindowViewModel mwVM { get; set; }

        /// <summary>
        /// The log of the install, listed on the page
        /// </summary>
        public ObservableCollection<Logger> Results
        {
            get => _Results;
            set
            {
                _Results = value;
                OnPropertyChanged("Results");
            }
        }

        public Visibility visSyncButton
        {
            get => _visSyncButton;
            set
            {
                _visSyncButton = value;
                OnPropertyChanged("visSyncButton");
            }
        }
    }
}
