/*
 * Analytics page; it only loads its XAML, and the opt-in choice lives in AnalyticsViewModel.
 */
using System.Windows.Controls;

namespace VelvoDor.Pages
{
    /// <summary>
    /// Interaction logic for Analytics.xaml
    /// </summary>
    public partial class Analytics : Page
    {
        public Analytics()
        {
            InitializeComponent();
        }
    }
}
