/*
 * Holds the state that every part of the installer shares: the log that each step appends to and
 * the Final page lists, the run mode read when the main view model is built, the installed and new
 * version strings, and fixed folder paths and registry names. The folder paths end in a backslash
 * because callers append file names to them directly.
 */
using System;
using System.Collections.ObjectModel;
using VelvoDor.Models;

namespace VelvoDor.Globals
{
    /// <summary>
    /// The modes the installer can run as
    /// </summary>
    public enum runasTypes
    {
        /// <summary>
        /// Install is the enum's zero value, so runas reads as Install until startup assigns it.
        /// </summary>
        Install,
        Update,
        Modify,
        Uninstall
    }

    public static class GlobalVars
    {
        /// <summary>
        /// A list of type ObservableCollection<Logger>
        /// any class can manipulate/use this collection
        ///  collection changes notify the UI
        /// </summary>
        public static ObservableCollection<Logger> Log = new ObservableCollection<Logger>();

        /// <summary>
        /// The mode the installer runs as, set on start up
        /// </summary>
        public static runasTypes runas;

        /// <summary>
        /// DisplayVersion of the installed product, "" when not installed
        /// </summary>
        public static string curInstalledVersion = "";

        /// <summary>
        /// Version of this installer
        /// </summary>
        public static string newestVersion;

        /// <summary>
        /// NorleLor-CADD folder of the common start menu
        /// </summary>
        public static string strStartMenu = Environment.GetFolderPath(Environment.SpecialFolder.CommonPrograms) + "\\NorleLor-CADD\\";

        /// <summary>
        /// ProgramData folder of the tools
        /// </summary>
        public static string strProgramData = "C:\\ProgramData\\NorleLor\\OHDOTCEv02_WorkSpaceTools\\";

        public static string regConnectKey = "SOFTWARE\\NorleLor\\CADD\\Connect";
        public static string regKeyOrgName = "OHDOTCEv02_AdminTools";
        public static string regKey11Name = "OHDOTCEv02_WorkSpaceTools";

        /// <summary>
        /// Registry key of the product, read by ZenlaZa
        /// </summary>
        public static string regkeyLoc2 = regConnectKey + "\\" + regKey11Name;

        /// <summary>
        /// Uninstall entry of the product, {ProgramGuid}
        /// </summary>
        public static string ProgramGuid = "F56926E5-4ABD-4239-A3FF-22CC85A049DF";
    }
}
