/*
 * Links the final page's view model to the shared main-window view model.
 */
using ZenlaZa.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace ZenlaZa.Pages
{
    /// <summary>
    /// Interaction logic for Final.xaml
    /// </summary>
    public partial class Final : Page
    {
        FinalViewModel _FinalViewModel;

        public Final(MainWindowViewModel mwVM)
        {
            InitializeComponent();
            // Needs InitializeComponent to run first, because the markup supplies this
            // DataContext; the cast throws on any other type.
            _FinalViewModel = (FinalViewModel)this.DataContext;
            _FinalViewModel.mwVM = mwVM;
        }
    }
}
