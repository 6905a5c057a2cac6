/*
 * Holds the page choices that getDeepDataCopy gathers and passes to the install steps.
 */
namespace VelvoDor.Models
{
    /// <summary>
    /// The choices made on the installer pages
    /// </summary>
    public class taskData
    {
        public bool boolAgreement { get; set; } = false;
        public bool boolAnalytics { get; set; } = true;
        public string strInstallDir { get; set; } = "";
    }
}
