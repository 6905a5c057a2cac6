/*
 * Holds the licence checkbox state for the Agreement page. It pushes every change to the main view
 * model's nextEnabled, so Next can be used only while the licence is accepted.
 */
using System.ComponentModel;

namespace VelvoDor.ViewModels
{
    public class AgreementViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private bool _isAgreement = false;

        public MainWindowViewModel mwVM { get; set; }

        /// <summary>
        /// The licence agreement is accepted, Next is enabled only then
        /// </summary>
        public bool isAgreement
        {
            get => _isAgreement;
            set
            {
                _isAgreement = value;
                OnPropertyChanged("isAgreement");
                // mwVM must be assigned before this setter first runs, or it throws; Agreement's
                // constructor sets it right after loading the page.
                mwVM.nextEnabled = value;
            }
        }
    }
}
