/*
 * Supplies the install folder path. It starts from a default under Program Files and is replaced
 * by the installDir value of the product registry key when that value exists. It is the
 * DataContext of the InstallDir page, and getDeepDataCopy and the Final page build fresh instances
 * to re-read the current registry value.
 */
using System;
using System.ComponentModel;
using Microsoft.Win32;
using VelvoDor.Globals;

namespace VelvoDor.ViewModels
{
    public class InstallDirViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private string _strInstallDir;

        /// <summary>
        /// Starts as the installDir of the product registry key, else the suite's folder under Program Files
        /// </summary>
        public InstallDirViewModel()
        {
            // The default ends in a backslash because callers append file names such as
            // RenbeTix.exe directly.
            strInstallDir = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + "\\NorleLor\\" + GlobalVars.regKey11Name + "\\";
            try
            {
                // Reads through the 32-bit registry view, the same view that addInstallKeys
                // writes. Any failure is swallowed and the default stays.
                using (RegistryKey localHive = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                {
                    using (RegistryKey regKey = localHive.OpenSubKey(GlobalVars.regkeyLoc2))
                    {
                        if (regKey != null && regKey.GetValue("installDir") != null)
                        {
                            strInstallDir = regKey.GetValue("installDir").ToString();
                        }
                    }
                }
            }
            catch { }
        }

        public string strInstallDir
        {
            get => _strInstallDir;
            set
            {
                _strInstallDir = value;
                OnPropertyChanged("strInstallDir");
            }
        }
    }
}
