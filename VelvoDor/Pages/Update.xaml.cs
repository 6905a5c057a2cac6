/*
 * First page in update mode, shown with only the Update button visible.
 */
using System.Windows.Controls;

namespace VelvoDor.Pages
{
    /// <summary>
    /// Interaction logic for Update.xaml
    /// </summary>
    public partial class Update : Page
    {
        public Update()
        {
            InitializeComponent();
        }
    }
}
