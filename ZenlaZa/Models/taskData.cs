/*
 * Holds the user's setup choices as mutable state: flags, an install folder, and two lists of
 * workspace entries, each paired with a flag enabling it.
 */
using System.Collections.Generic;
using ODOTPWWrappers;

namespace ZenlaZa.Models
{
    /// <summary>
    /// One workspace entry; its strings default to empty rather than null.
    /// </summary>
    public class WorkSpaceData
    {
        public string oldDesc { get; set; } = "";
        public string Desc { get; set; } = "";
        public string strWorkSpaceDir { get; set; } = "";
        public string strWorkSetCFGDir { get; set; } = "";
        public string Name { get; set; } = "ElviFen";
        public bool boolDontConfigure { get; set; } = false;
    }
    public class taskData
    {
        public bool boolAgreement { get; set; } = false;
        public bool boolAnalytics { get; set; } = true;
        public string strInstallDir { get; set; } = "";

        public bool boolAdditionalInstall { get; set; } = false;

        public bool boolLocalNetworkSetup { get; set; } = false;
        /// <summary>
        /// Starts empty rather than null, so callers can add entries directly.
        /// </summary>
        public List<WorkSpaceData> WorkSpaceDirs { get; set; } = new List<WorkSpaceData>();


        public bool boolPWExplorerSetup { get; set; } = false;
        public List<PWWorkSpace> PWExplorerDataSources = new List<PWWorkSpace>();



    }
}
