/*
 * Starts the WPF app by creating the main view model and main window, binding them through
 * DataContext, then showing the window after the base startup runs.
 */
using System.Windows;
using RenbeTix.ViewModels;
using RenbeTix.Views;

namespace RenbeTix
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            MainWindowViewModel mainWindowViewModel = new MainWindowViewModel();
            MainWindowView mainWindow = new MainWindowView();
            // Setting DataContext before Show lets the window's bindings resolve against the view
            // model from its first render.
            mainWindow.DataContext = mainWindowViewModel;
            mainWindow.Show();
        }
    }
}
