/*
 * Opening page for the install and modify modes, shown with Prev hidden.
 */
using System.Windows.Controls;

namespace VelvoDor.Pages
{
    /// <summary>
    /// Interaction logic for Welcome.xaml
    /// </summary>
    public partial class Welcome : Page
    {
        public Welcome()
        {
            InitializeComponent();
        }
    }
}
