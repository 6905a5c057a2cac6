/*
 * WPF user control whose content is defined entirely in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenlaZa.Views
{
    /// <summary>
    /// Interaction logic for LocalNetworkTabView.xaml
    /// </summary>
    public partial class LocalNetworkTabView : UserControl
    {
        public LocalNetworkTabView()
        {
            // Without this call the control shows nothing.
            InitializeComponent();
        }
    }
}
