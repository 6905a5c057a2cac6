/*
 * Licence page. After loading its XAML it hands the shared MainWindowViewModel to its
 * AgreementViewModel, whose isAgreement setter needs that reference to toggle Next.
 */
using System.Windows.Controls;
using VelvoDor.ViewModels;

namespace VelvoDor.Pages
{
    /// <summary>
    /// Interaction logic for Agreement.xaml
    /// </summary>
    public partial class Agreement : Page
    {
        AgreementViewModel _AgreementViewModel;

        public Agreement(MainWindowViewModel mwVM)
        {
            InitializeComponent();
            _AgreementViewModel = (AgreementViewModel)this.DataContext;
            _AgreementViewModel.mwVM = mwVM;
        }
    }
}
