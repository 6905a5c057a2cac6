/*
 * Holds the analytics opt-in, which is false until set. getDeepDataCopy copies Optin into
 * taskData.boolAnalytics and uses a fresh instance, so the value is false, when no Analytics page
 * is in the page order.
 */
using System.ComponentModel;

namespace VelvoDor.ViewModels
{
    public class AnalyticsViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private bool _Optin = false;

        public bool Optin
        {
            get => _Optin;
            set
            {
                _Optin = value;
                OnPropertyChanged("Optin");
            }
        }
    }
}
