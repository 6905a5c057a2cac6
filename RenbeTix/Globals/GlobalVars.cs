/*
 * Holds process-wide settings that any code can read or change: the ProjectWise initialization
 * flag, the server address parts and the standards zips already fetched this session. The prefix
 * and domain read their environment variables once, when the class is first used, so later changes
 * to those variables are ignored.
 */
using System.Collections.Generic;

namespace RenbeTix.Globals
{
    public static class GlobalVars
    {
        /// <summary>
        /// Determines if PW as initialized
        /// </summary>
        public static bool isPWInitialized;

        /// <summary>
        /// Server is reached over HTTPS, the site no longer supports the FTP protocol
        /// </summary>
        public static bool useHTTPS = true;

        /// <summary>
        /// The server, unless the environment variables of the same names point elsewhere
        /// </summary>
        public static string FTPWebPrefix = System.Environment.GetEnvironmentVariable("FTPWebPrefix") ?? "HTTPS://";
        public static string FTPDomain = System.Environment.GetEnvironmentVariable("FTPDomain") ?? "ftp.cadd-sync.example";
        /// <summary>
        /// Unlike the prefix and domain, the workspace location has no environment override.
        /// </summary>
        public static string FTPWorkSpaceLoc = "/pub/CADD/CADDSync/OHDOTCEv02/";

        /// <summary>
        /// Standards zips already downloaded and unzipped in this session
        /// </summary>
        public static List<string> downloadedzips = new List<string>();
    }
}
