/*
 * Page for choosing the install folder; the chosen path is held in its InstallDirViewModel.
 */
using System.Windows.Controls;

namespace VelvoDor.Pages
{
    /// <summary>
    /// Interaction logic for InstallDir.xaml
    /// </summary>
    public partial class InstallDir : Page
    {
        public InstallDir()
        {
            InitializeComponent();
        }
    }
}
