namespace RenbeTix.Models
{
    /// <summary>
    /// Defines a file or folder of the standards, on the server, in the workspace or in ProjectWise,
    /// and how it changed
    /// </summary>
    public class Item
    {
        /// <summary>
        /// Item is in ProjectWise
        /// </summary>
        public bool isProjectWise { get; set; } = false;

        /// <summary>
        /// ProjectWise folder (project) id, -1 if none
        /// </summary>
        public int FolderID { get; set; } = -1;

        /// <summary>
        /// ProjectWise document id, -1 if none
        /// </summary>
        public int DocID { get; set; } = -1;

        /// <summary>
        /// File or Folder
        /// </summary>
        public ItemTypes ItemType { get; set; }

        /// <summary>
        /// Full path of the item
        /// </summary>
        public string FullPath { get; set; } = "";

        /// <summary>
        /// Path relative to the workspace, the key of the metadata
        /// </summary>
        public string RelativePath { get; set; } = "";

        /// <summary>
        /// Name of the file, "" for folders
        /// </summary>
        public string FileName { get; set; } = "";

        /// <summary>
        /// Modified date
        /// </summary>
        public string ModDate { get; set; } = "";

        /// <summary>
        /// Size of the file
        /// </summary>
        public string fileSize { get; set; } = "";

        /// <summary>
        /// Civil version of the file
        /// </summary>
        public Version CivilVersion { get; set; } = new Version();

        /// <summary>
        /// How the item changed
        /// </summary>
        public ChangeTypes ChangeType { get; set; }

        /// <summary>
        /// Previous modified date
        /// </summary>
        public string PrevModDate { get; set; } = "";

        /// <summary>
        /// Previous size
        /// </summary>
        public string PrevSize { get; set; } = "";

        /// <summary>
        /// Previous civil version
        /// </summary>
        public Version PrevCivilVersion { get; set; } = new Version();

        /// <summary>
        /// Current modified date
        /// </summary>
        public string CurModDate { get; set; } = "";

        /// <summary>
        /// Current size
        /// </summary>
        public string CurSize { get; set; } = "";

        /// <summary>
        /// Current civil version
        /// </summary>
        public Version CurCivilVersion { get; set; } = new Version();
    }
}
