using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using Microsoft.Win32;
using VelvoDor.Globals;
using VelvoDor.ViewModels;

namespace VelvoDor
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Set the version, installed version and mode, then open the main window
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            GlobalVars.newestVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            GlobalVars.curInstalledVersion = getInstalledVersion();
            if (e.Args.Any(arg => arg.ToUpper() == "/UNINSTALL"))
            {
                GlobalVars.runas = runasTypes.Uninstall;
            }
            else if (GlobalVars.curInstalledVersion == "")
            {
                GlobalVars.runas = runasTypes.Install;
            }
            else if (Version.Parse(GlobalVars.curInstalledVersion) < Version.Parse(GlobalVars.newestVersion))
            {
                GlobalVars.runas = runasTypes.Update;
            }
            else
            {
                GlobalVars.runas = runasTypes.Modify;
            }
            MainWindow mainWindow = new MainWindow();
            mainWindow.DataContext = new MainWindowViewModel();
            mainWindow.Show();
        }

        /// <summary>
        /// DisplayVersion of the uninstall entry, "" when there is none
        /// </summary>
        private static string getInstalledVersion()
        {
            using (RegistryKey regkey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\{" + GlobalVars.ProgramGuid + "}"))
            {
                if (regkey == null)
                {
                    return "";
                }
                return regkey.GetValue("DisplayVersion")?.ToString() ?? "";
            }
        }
    }
}
