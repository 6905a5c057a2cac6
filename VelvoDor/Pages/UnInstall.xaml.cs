/*
 * First page in uninstall mode, shown with only the Uninstall button visible.
 */
using System.Windows.Controls;

namespace VelvoDor.Pages
{
    /// <summary>
    /// Interaction logic for UnInstall.xaml
    /// </summary>
    public partial class UnInstall : Page
    {
        public UnInstall()
        {
            InitializeComponent();
        }
    }
}
