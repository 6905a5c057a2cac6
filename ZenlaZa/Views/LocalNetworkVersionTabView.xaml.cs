/*
 * Code-behind for a WPF user control whose constructor only builds the element tree declared in
 * its XAML markup.
 */
using System.Windows.Controls;
using ZenlaZa.Globals;


namespace ZenlaZa.Views
{
    /// <summary>
    /// Interaction logic for LocalNetworkVersionTabView.xaml
    /// </summary>
    public partial class LocalNetworkVersionTabView : UserControl
    {
        public LocalNetworkVersionTabView()
        {
            InitializeComponent();
        }
    }
}
