/*
 * WPF user control whose content comes only from its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenlaZa.Views
{
    /// <summary>
    /// Interaction logic for PWTabView.xaml
    /// </summary>
    public partial class PWTabView : UserControl
    {
        public PWTabView()
        {
            // Builds the elements declared in markup.
            InitializeComponent();
        }
    }
}
