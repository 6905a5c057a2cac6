/*
 * Holds process-wide state shared by the models and helpers: the UI-bound log, the ProjectWise
 * initialization flag, and the web server settings used to fetch workspace files.
 */
using ZenlaZa.Models;
using System.Collections.ObjectModel;
using System.Windows;

namespace ZenlaZa.Globals
{
    public static class GlobalVars
    {

        /// <summary>
        /// A list of type ObservableCollection<Logger>
        /// any class can manipulate/use this collection
        ///  collection changes notify the UI
        /// </summary>
        public static ObservableCollection<Logger> Log = new ObservableCollection<Logger>();


        /// <summary>
        /// Determines if PW as initialized
        /// </summary>
        public static bool isPWInitialized;

        /// <summary>
        /// The server, unless the environment variables of the same names point elsewhere
        /// </summary>
        public static string FTPWebPrefix = System.Environment.GetEnvironmentVariable("FTPWebPrefix") ?? "HTTPS://";
        /// <summary>
        /// Prefix, domain and a root-relative path are joined with no separator added, so the
        /// prefix must end with the scheme separator.
        /// </summary>
        public static string FTPDomain = System.Environment.GetEnvironmentVariable("FTPDomain") ?? "ftp.cadd-sync.example";
        /// <summary>
        /// Unlike the two values above, this location is fixed and not read from the environment.
        /// </summary>
        public static string FTPWorkSpaceLoc = "/pub/CADD/CADDSync/OHDOTCEv02/";

    }
}
