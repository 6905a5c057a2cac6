/*
 * Copies what the worker threads need from a TabViewModel into a standalone object, so background
 * work reads values fixed at construction instead of the live view model. The constructor is the
 * only place data comes in.
 */
using System.Collections.Generic;
using RenbeTix.ViewModels;

namespace RenbeTix.Models
{
    /// <summary>
    /// Snapshot of a tab's data, read by the worker threads
    /// </summary>
    public class TabData
    {
        /// <summary>
        /// Both passedTab and availableVersions must be non-null: a null tab fails at the first
        /// property read, and a null list makes the List constructor throw ArgumentNullException.
        /// </summary>
        public TabData(TabViewModel passedTab, string programDataLocation, List<Version> availableVersions)
        {
            TabType = passedTab.TabType;
            WorkSpaceDirectory = passedTab.WorkSpaceDirectory;
            WorkSpaceSyncDirectory = passedTab.WorkSpaceSyncDirectory;
            WorkSpaceSyncPWFolderID = passedTab.WorkSpaceSyncPWFolderID;
            DSsession = passedTab.DSsession;
            CivilVersionControl = passedTab.CivilVersionControl;
            prevCivilVersionControl = passedTab.prevCivilVersionControl;
            // Stored exactly as passed, so the trailing backslash described below is the caller's
            // responsibility.
            ProgramDataLocation = programDataLocation;
            // The list is copied, so later adds or removes on the caller's list leave this
            // snapshot unchanged, though the Version elements themselves are not duplicated.
            AvailableVersions = new List<Version>(availableVersions);
        }

        /// <summary>
        /// Local_Network or PWExplorer
        /// </summary>
        public TabTypes TabType { get; set; }

        /// <summary>
        /// WorkSpace folder, ending in \
        /// </summary>
        public string WorkSpaceDirectory { get; set; }

        /// <summary>
        /// SyncData folder of a local or network workspace, ending in \
        /// </summary>
        public string WorkSpaceSyncDirectory { get; set; }

        /// <summary>
        /// ProjectWise id of the SyncData folder
        /// </summary>
        public int WorkSpaceSyncPWFolderID { get; set; }

        /// <summary>
        /// ProjectWise session
        /// </summary>
        public uint DSsession { get; set; }

        /// <summary>
        /// Version control selected for the workspace
        /// </summary>
        public Version CivilVersionControl { get; set; }

        /// <summary>
        /// Version control the workspace had
        /// </summary>
        public Version prevCivilVersionControl { get; set; }

        /// <summary>
        /// Local folder the standards zips are downloaded to, ending in \
        /// </summary>
        public string ProgramDataLocation { get; set; }

        /// <summary>
        /// Versions the server offers, ascending
        /// </summary>
        public List<Version> AvailableVersions { get; set; }
    }
}
