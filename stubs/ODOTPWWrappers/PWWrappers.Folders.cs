// Stand-in for the ProjectWise client library ODOTPWWrappers (see ODOTPWWrappers.cs): projects (folders under a
// datasource folder) and documents (the files in them).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace ODOTPWWrappers
{
    public static partial class PWWrappers
    {
        /// <summary>
        /// A project record, read by aaApi_UpgradeFolderToRichProject.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct AADMSPROJITEM
        {
            public uint ulFlags;
            public int lProjectId;
            public int lEnvironmentId;
            public int lStorageId;
            public int lTypeId;
            public int lWorkspaceProfileId;
        }

        /// <summary>
        /// What a project holds beside its folder (type 0 = plain folder).
        /// </summary>
        private class ProjectInfo
        {
            public int TypeId;
            public int EnvironmentId;
            public int StorageId;
            public int WorkspaceProfileId;
        }

        private static readonly Dictionary<int, ProjectInfo> projectInfo = new Dictionary<int, ProjectInfo>();
        private static readonly Dictionary<int, string> checkedOut = new Dictionary<int, string>();
        private static List<int> projectList = new List<int>();
        private static List<int> documentList = new List<int>();

        private static string WorkingRoot
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ODOTPWWrappers", "WorkingDir"); }
        }

        /// <summary>
        /// The folder of a project (a folder below a datasource folder); null (with the last error set) when there is none.
        /// </summary>
        private static string ProjectFolder(int projectId)
        {
            string folder;
            if (pathById.TryGetValue(projectId, out folder) && Directory.Exists(folder) && Segments(folder).Length > 1)
            {
                return folder;
            }
            Fail("Folder not found", "No ProjectWise folder with id " + projectId);
            return null;
        }

        /// <summary>
        /// The file of a document in a project; null (with the last error set) when there is none.
        /// </summary>
        internal static string DocumentFile(int projectId, int documentId)
        {
            string folder = ProjectFolder(projectId);
            if (folder == null)
            {
                return null;
            }
            string file;
            if (pathById.TryGetValue(documentId, out file) && File.Exists(file) && string.Equals(Path.GetDirectoryName(file), folder, StringComparison.OrdinalIgnoreCase))
            {
                return file;
            }
            Fail("Document not found", "No document with id " + documentId + " in folder " + NamePath(folder, '\\'));
            return null;
        }

        /// <summary>
        /// The name path of a folder, relative to its datasource's documents root.
        /// </summary>
        private static string NamePath(string folder, char separator)
        {
            return string.Join(separator.ToString(), Segments(folder).Skip(1));
        }

        private static ProjectInfo Info(int projectId)
        {
            ProjectInfo info;
            if (!projectInfo.TryGetValue(projectId, out info))
            {
                info = new ProjectInfo { StorageId = IdOf(Path.Combine(Root, Segments(pathById[projectId])[0])) };
                projectInfo[projectId] = info;
            }
            return info;
        }

        private static bool PutInBuffer(string value, StringBuilder buffer, int length)
        {
            if (value.Length >= length)
            {
                return Fail("Buffer too small", "The path needs " + (value.Length + 1) + " characters: " + value);
            }
            buffer.Clear();
            buffer.Append(value);
            return true;
        }

        /// <summary>
        /// Lets the user pick a folder inside the active datasource; its project id, or IDABORT when cancelled.
        /// </summary>
        public static int aaApi_SelectProjectDlg(IntPtr hWnd, StringBuilder title, int flags)
        {
            string datasource = ActiveDatasourceFolder();
            if (datasource == null)
            {
                return PWConstants.IDABORT;
            }
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.Description = title == null ? "" : title.ToString();
                dialog.UseDescriptionForTitle = true;
                dialog.InitialDirectory = datasource;
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    Fail("Cancelled", "No folder was selected");
                    return PWConstants.IDABORT;
                }
                string folder = Path.TrimEndingDirectorySeparator(Path.GetFullPath(dialog.SelectedPath));
                if (!folder.StartsWith(datasource + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                {
                    Fail("Folder not in datasource", folder + " is not a folder inside the datasource folder " + datasource);
                    return PWConstants.IDABORT;
                }
                return IdOf(folder);
            }
        }

        public static bool aaApi_GetProjectNamePath2(int projectId, bool useDescription, char separator, StringBuilder path, int length)
        {
            // useDescription is ignored, so the path is always built from folder names. In
            // ProjectWise, setting it builds the path from folder descriptions instead.
            string folder = ProjectFolder(projectId);
            return folder != null && PutInBuffer(NamePath(folder, separator), path, length);
        }

        public static bool aaApi_GetDocumentNamePath2(int projectId, int documentId, bool useDescription, char separator, StringBuilder path, int length)
        {
            // useDescription is ignored here too, so the folder part is built from folder names
            // and the last part is always the file name.
            string file = DocumentFile(projectId, documentId);
            return file != null && PutInBuffer(NamePath(Path.GetDirectoryName(file), separator) + separator + Path.GetFileName(file), path, length);
        }

        /// <summary>
        /// The id of the folder at a name path in the active datasource; 0 when there is none.
        /// </summary>
        public static int aaApi_GetProjectIdByNamePath(string path)
        {
            string folder = ActiveDatasourceFolder();
            if (folder == null)
            {
                return 0;
            }
            string[] names = (path ?? "").Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            if (names.Length == 0)
            {
                Fail("Folder not found", "No folder path given");
                return 0;
            }
            foreach (string name in names)
            {
                folder = ChildFolder(folder, name);
                if (folder == null)
                {
                    Fail("Folder not found", "No folder " + path + " in datasource " + Path.GetFileName(ActiveDatasourceFolder()));
                    return 0;
                }
            }
            return IdOf(folder);
        }

        /// <summary>
        /// The workspace profile of a folder; 0 for the documents root (projectId 0 or less).
        /// </summary>
        public static int aaApi_GetWorkspaceProfileId(int projectId, int flags = 0)
        {
            if (projectId <= 0)
            {
                return 0;
            }
            return ProjectFolder(projectId) == null ? 0 : Info(projectId).WorkspaceProfileId;
        }

        /// <summary>
        /// A folder-backed datasource has one storage, its folder.
        /// </summary>
        public static int aaApi_SelectStoragesForProject(int projectId)
        {
            if (ActiveDatasourceFolder() == null || (projectId > 0 && ProjectFolder(projectId) == null))
            {
                return -1;
            }
            return 1;
        }

        public static int aaApi_GetStorageId(int index = 0)
        {
            string datasource = ActiveDatasourceFolder();
            if (datasource == null)
            {
                return 0;
            }
            return IdOf(datasource);
        }

        /// <summary>
        /// Makes a folder in the parent folder (in the documents root when parentId is 0 or less).
        /// </summary>
        public static bool aaApi_CreateProject(ref int projectId, int parentId, int storageId, int managerId, int typeId, int environmentId, int workspaceProfileId, int workflowId, string name, string description = "")
        {
            string parent = parentId > 0 ? ProjectFolder(parentId) : ActiveDatasourceFolder();
            if (parent == null)
            {
                return false;
            }
            if (ChildFolder(parent, name) != null || File.Exists(Path.Combine(parent, name)))
            {
                return Fail("Folder already exists", NamePath(Path.Combine(parent, name), '\\') + " already exists");
            }
            string folder = Path.Combine(parent, name);
            try
            {
                Directory.CreateDirectory(folder);
            }
            catch (Exception ex)
            {
                return Fail("Failed to create folder", folder + ": " + ex.Message);
            }
            projectId = IdOf(folder);
            projectInfo[projectId] = new ProjectInfo { TypeId = typeId, EnvironmentId = environmentId, StorageId = storageId, WorkspaceProfileId = workspaceProfileId };
            return true;
        }

        /// <summary>
        /// Deletes a folder with all it holds.
        /// </summary>
        public static bool aaApi_DeleteProject(int projectId, int flags, IntPtr callback, IntPtr userData, ref int count)
        {
            string folder = ProjectFolder(projectId);
            if (folder == null)
            {
                return false;
            }
            try
            {
                // The callback, userData and flags are never used, and count is never set. The
                // folder and everything under it are deleted in one recursive call, so no
                // item-by-item progress is reported.
                Directory.Delete(folder, true);
            }
            catch (Exception ex)
            {
                return Fail("Failed to delete folder", folder + ": " + ex.Message);
            }
            return true;
        }

        /// <summary>
        /// Makes the project list that one folder; 1 when it exists, else 0.
        /// </summary>
        public static int aaApi_SelectProject(int projectId)
        {
            projectList = new List<int>();
            if (ProjectFolder(projectId) == null)
            {
                return 0;
            }
            projectList.Add(projectId);
            return 1;
        }

        /// <summary>
        /// Makes the project list the sub-folders of a folder; their count, or -1 on error.
        /// </summary>
        public static int aaApi_SelectChildProjects(int projectId)
        {
            projectList = new List<int>();
            string folder = ProjectFolder(projectId);
            if (folder == null)
            {
                return -1;
            }
            projectList = Directory.GetDirectories(folder).OrderBy(d => d, StringComparer.OrdinalIgnoreCase).Select(IdOf).ToList();
            return projectList.Count;
        }

        private static int ListedProject(int index)
        {
            if (index < 0 || index >= projectList.Count)
            {
                Fail("Invalid index", "Index " + index + " is outside the " + projectList.Count + " selected folders");
                return 0;
            }
            return ProjectFolder(projectList[index]) == null ? 0 : projectList[index];
        }

        /// <summary>
        /// 1 id, 4 storage, 9 type (0 = plain folder), 21 environment, 22 parent id (0 = documents root), 27 workspace profile.
        /// </summary>
        public static int aaApi_GetProjectNumericProperty(int property, int index)
        {
            int projectId = ListedProject(index);
            if (projectId == 0)
            {
                return 0;
            }
            switch (property)
            {
                case 1:
                    return projectId;
                case 4:
                    return Info(projectId).StorageId;
                case 9:
                    return Info(projectId).TypeId;
                case 21:
                    return Info(projectId).EnvironmentId;
                case 22:
                    string parent = Path.GetDirectoryName(pathById[projectId]);
                    return Segments(parent).Length > 1 ? IdOf(parent) : 0;
                case 27:
                    return Info(projectId).WorkspaceProfileId;
            }
            Fail("Invalid property", "Folder property " + property + " is not kept");
            return 0;
        }

        /// <summary>
        /// 12 and 25 name, 17 time of last change.
        /// </summary>
        public static string aaApi_GetProjectStringProperty(int property, int index)
        {
            int projectId = ListedProject(index);
            if (projectId == 0)
            {
                return "";
            }
            switch (property)
            {
                case 12:
                case 25:
                    return Path.GetFileName(pathById[projectId]);
                case 17:
                    return Directory.GetLastWriteTimeUtc(pathById[projectId]).ToString();
            }
            Fail("Invalid property", "Folder property " + property + " is not kept");
            return "";
        }

        /// <summary>
        /// Sets the type, environment, storage and workspace profile of the project in the record.
        /// </summary>
        public static bool aaApi_UpgradeFolderToRichProject(IntPtr projectItem, IntPtr outcome, bool flag)
        {
            if (projectItem == IntPtr.Zero)
            {
                return Fail("Invalid argument", "No project record given");
            }
            AADMSPROJITEM record = Marshal.PtrToStructure<AADMSPROJITEM>(projectItem);
            if (ProjectFolder(record.lProjectId) == null)
            {
                return false;
            }
            ProjectInfo info = Info(record.lProjectId);
            info.TypeId = record.lTypeId;
            info.EnvironmentId = record.lEnvironmentId;
            info.StorageId = record.lStorageId;
            info.WorkspaceProfileId = record.lWorkspaceProfileId;
            return true;
        }

        /// <summary>
        /// Makes the document list the files of a folder; their count, or -1 on error.
        /// </summary>
        public static int aaApi_SelectDocumentsByProjectId(int projectId)
        {
            documentList = new List<int>();
            string folder = ProjectFolder(projectId);
            if (folder == null)
            {
                return -1;
            }
            documentList = Directory.GetFiles(folder).OrderBy(f => f, StringComparer.OrdinalIgnoreCase).Select(IdOf).ToList();
            return documentList.Count;
        }

        /// <summary>
        /// Makes the document list that one document; 1 when found, 0 when not, -1 when the folder is not found.
        /// </summary>
        public static int aaApi_SelectDocument(int projectId, int documentId)
        {
            documentList = new List<int>();
            if (ProjectFolder(projectId) == null)
            {
                return -1;
            }
            if (DocumentFile(projectId, documentId) == null)
            {
                return 0;
            }
            documentList.Add(documentId);
            return 1;
        }

        private static string ListedDocument(int index)
        {
            if (index < 0 || index >= documentList.Count)
            {
                Fail("Invalid index", "Index " + index + " is outside the " + documentList.Count + " selected documents");
                return null;
            }
            return pathById[documentList[index]];
        }

        /// <summary>
        /// 1 document id, 7 file size, 18 deleted (0 = the file is there).
        /// </summary>
        public static int aaApi_GetDocumentNumericProperty(int property, int index)
        {
            string file = ListedDocument(index);
            if (file == null)
            {
                return 0;
            }
            switch (property)
            {
                case (int)PWDocProperty.DM_DOCNUM:
                    return documentList[index];
                case 18:
                    return File.Exists(file) ? 0 : 1;
                case 7:
                    if (File.Exists(file))
                    {
                        return (int)new FileInfo(file).Length;
                    }
                    Fail("Document not found", file + " was deleted");
                    return 0;
            }
            Fail("Invalid property", "Document property " + property + " is not kept");
            return 0;
        }

        /// <summary>
        /// 21 file name, 40 time the file was last changed (UTC).
        /// </summary>
        public static string aaApi_GetDocumentStringProperty(int property, int index)
        {
            string file = ListedDocument(index);
            if (file == null)
            {
                return "";
            }
            switch (property)
            {
                case (int)PWDocProperty.WSDM_VERSIONED_FILE_NAME:
                    return Path.GetFileName(file);
                case 40:
                    if (File.Exists(file))
                    {
                        return File.GetLastWriteTimeUtc(file).ToString();
                    }
                    Fail("Document not found", file + " was deleted");
                    return "";
            }
            Fail("Invalid property", "Document property " + property + " is not kept");
            return "";
        }

        /// <summary>
        /// Copies a document to the working folder and puts the copy's path in fileName.
        /// </summary>
        private static string CopyToWorkingFolder(int projectId, int documentId, StringBuilder fileName, int length)
        {
            string file = DocumentFile(projectId, documentId);
            if (file == null)
            {
                return null;
            }
            string folder = Path.Combine(new[] { WorkingRoot }.Concat(Segments(Path.GetDirectoryName(file))).ToArray());
            string local = Path.Combine(folder, Path.GetFileName(file));
            try
            {
                Directory.CreateDirectory(folder);
                File.Copy(file, local, true);
            }
            catch (Exception ex)
            {
                Fail("Failed to copy out document", local + ": " + ex.Message);
                return null;
            }
            return PutInBuffer(local, fileName, length) ? local : null;
        }

        /// <summary>
        /// Ignores workingDirectory: the copy always goes under WorkingRoot, in a folder path that
        /// repeats the datasource and folder names, and fileName gets that path. ProjectWise
        /// instead copies into the working directory it is given, or into its default one when none
        /// is given.
        /// </summary>
        public static bool aaApi_CopyOutDocument(int projectId, int documentId, string workingDirectory, StringBuilder fileName, int length)
        {
            return CopyToWorkingFolder(projectId, documentId, fileName, length) != null;
        }

        /// <summary>
        /// Like the copy-out, it ignores workingDirectory. The check-out is only an entry in
        /// checkedOut, held in this process's memory. ProjectWise, by contrast, marks the document
        /// as checked out to the user on the server.
        /// </summary>
        public static bool aaApi_CheckOutDocument(int projectId, int documentId, string workingDirectory, StringBuilder fileName, int length)
        {
            string local = CopyToWorkingFolder(projectId, documentId, fileName, length);
            if (local == null)
            {
                return false;
            }
            checkedOut[documentId] = local;
            return true;
        }

        /// <summary>
        /// Copies the checked-out working file back over the document.
        /// </summary>
        public static bool aaApi_CheckInDocument(int projectId, int documentId)
        {
            string file = DocumentFile(projectId, documentId);
            if (file == null)
            {
                return false;
            }
            string local;
            if (!checkedOut.TryGetValue(documentId, out local))
            {
                return Fail("Document not checked out", file + " is not checked out");
            }
            try
            {
                File.Copy(local, file, true);
            }
            catch (Exception ex)
            {
                return Fail("Failed to check in document", local + ": " + ex.Message);
            }
            checkedOut.Remove(documentId);
            return true;
        }

        /// <summary>
        /// Ends a check-out without copying the working file back.
        /// </summary>
        public static bool aaApi_FreeDocument(int projectId, int documentId, int userId)
        {
            string file = DocumentFile(projectId, documentId);
            if (file == null)
            {
                return false;
            }
            return checkedOut.Remove(documentId) || Fail("Document not checked out", file + " is not checked out");
        }

        public static bool aaApi_DeleteDocument(uint flags, int projectId, int documentId)
        {
            string file = DocumentFile(projectId, documentId);
            if (file == null)
            {
                return false;
            }
            try
            {
                // flags is ignored, and the file is deleted outright from the datasource folder.
                // Any working copy made by a copy-out or check-out stays in the working folder;
                // only the check-out entry is dropped.
                File.Delete(file);
            }
            catch (Exception ex)
            {
                return Fail("Failed to delete document", file + ": " + ex.Message);
            }
            checkedOut.Remove(documentId);
            return true;
        }

        /// <summary>
        /// A folder-backed datasource has no applications: 0 (no application) for every extension.
        /// </summary>
        public static int aaApi_GetFExtensionApplication(StringBuilder extension)
        {
            // The extension argument is never read, so every extension gives 0. ProjectWise
            // instead looks up the application that is linked to that file extension in the
            // datasource.
            return 0;
        }

        /// <summary>
        /// Copies sourceFile into the folder as a new document named fileName (or the source's file name).
        /// </summary>
        public static bool aaApi_CreateDocument(ref int documentId, int projectId, int sourceDocumentId, int storageId, int itemType, int applicationId, int createdById, int modifiedById,
            string sourceFile, string fileName, string name, string description, string version, bool leaveOut, uint flags, StringBuilder workingFile, int workingFileLength, ref int attributeId)
        {
            string folder = ProjectFolder(projectId);
            if (folder == null)
            {
                return false;
            }
            if (string.IsNullOrEmpty(sourceFile) || !File.Exists(sourceFile))
            {
                return Fail("Source file not found", "No file " + sourceFile);
            }
            string documentName = string.IsNullOrEmpty(fileName) ? Path.GetFileName(sourceFile) : fileName;
            if (Directory.GetFiles(folder).Any(f => string.Equals(Path.GetFileName(f), documentName, StringComparison.OrdinalIgnoreCase)) || ChildFolder(folder, documentName) != null)
            {
                return Fail("Document already exists", NamePath(Path.Combine(folder, documentName), '\\') + " already exists");
            }
            string file = Path.Combine(folder, documentName);
            try
            {
                File.Copy(sourceFile, file);
            }
            catch (Exception ex)
            {
                return Fail("Failed to create document", file + ": " + ex.Message);
            }
            // Only the file is copied. The name, description and version arguments are not kept,
            // and leaveOut, workingFile and attributeId are ignored. ProjectWise, when leaveOut is
            // set, leaves the new document checked out and writes its working file path into
            // workingFile; here the document is never checked out and workingFile is left as it
            // was.
            documentId = IdOf(file);
            return true;
        }
    }
}
