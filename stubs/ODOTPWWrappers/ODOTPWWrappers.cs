// Stand-in for the ProjectWise client library ODOTPWWrappers, backed by plain folders. It holds only the members that
// ZenlaZa and RenbeTix call and does their work itself, so the programs' ProjectWise code runs on a machine without
// ProjectWise. On a machine with ProjectWise the real ODOTPWWrappers replaces this library.
//
// The root folder is named by the environment variable ODOTPW_DATASOURCES (default:
// %LOCALAPPDATA%\ODOTPWWrappers\Datasources). Each sub-folder of the root is a datasource, and its contents are that
// datasource's documents root (pw:\\<datasource>\Documents\): its sub-folders are ProjectWise folders (projects) and
// its files are documents. Folder name paths are relative to the documents root, use '\', are case-insensitive and may
// end in '\'. Ids are stable for the life of the process. Copied-out and checked-out documents go to
// %LOCALAPPDATA%\ODOTPWWrappers\WorkingDir\<datasource>\<folder path>\.
// Login shows no dialog: it opens the named datasource folder, or the first one not yet logged in (the first one when
// all are). The managed-workspace data (configuration blocks, kept per datasource, their variables and values,
// associated objects) and its SQL are kept in memory
// (PWWrappers.Workspace.cs); projects and documents are in PWWrappers.Folders.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace ODOTPWWrappers
{
    /// <summary>
    /// Document property numbers, read by aaApi_GetDocumentNumericProperty / aaApi_GetDocumentStringProperty.
    /// </summary>
    public enum PWDocProperty
    {
        DM_DOCNUM = 1,
        WSDM_VERSIONED_FILE_NAME = 21
    }

    /// <summary>
    /// Constants, flags and the managed-workspace types.
    /// </summary>
    public static class PWConstants
    {
        public const int IDOK = 1;
        public const int IDABORT = 3;

        [Flags]
        public enum LoginFlags
        {
            DISPLAY_NORMAL = 0,
            DISPLAY_AS_ADMIN = 1,
            FIXED_DATASERVER = 2
        }

        public enum eWorkspaceLevelType_t
        {
            GB___WORKSPACE_LEVEL_t = 1,
            GB___PRE_DEFINED_LEVEL_t = 2
        }

        public enum CONFBLOCK_FIELD_t
        {
            ocfld_name = 1,
            ocfld_internalid = 2,
            ocfld_level = 3
        }

        public enum CONFBLOCK_VAR_FIELD_t
        {
            ocfld_confblockvar_varname = 1,
            ocfld_confblockvar_varvalueid = 2
        }

        public enum WORKSPACE_DMSASSOCIATEDOBJS_FIELD_t
        {
            ocfld_internalid = 1
        }

        public enum eWorkspaceAssocObjectType_t
        {
            ocWorkArea_t = 1
        }

        public enum eWorkspaceOperation_t
        {
            GB___EQUAL_t = 1
        }

        public enum eWorkspaceValue_t
        {
            GB___STRING_VALUE_t = 1,
            GB___INT_VALUE_t = 2
        }

        /// <summary>
        /// A variable value made by workspace_createVarStringValue. valText is the first character of the value's
        /// text, which runs on past the struct in the same memory block (null-terminated, UTF-16); setting
        /// valText to '\0' empties the text.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct WorkspaceValueInfo
        {
            public int valInt;
            public char valText;
        }
    }

    /// <summary>
    /// Helpers beside the API calls.
    /// </summary>
    public static class PWHelpers
    {
        /// <summary>
        /// A non-CAD reference from the parent document to the child document; a folder-backed datasource keeps no
        /// references, so this only checks that both documents exist.
        /// </summary>
        public static bool AddnonCADPWDocRef(int parentProjectId, int parentDocumentId, int childProjectId, int childDocumentId, bool flag, int option)
        {
            return PWWrappers.DocumentFile(parentProjectId, parentDocumentId) != null && PWWrappers.DocumentFile(childProjectId, childDocumentId) != null;
        }
    }

    /// <summary>
    /// The ProjectWise API calls: sign-in, datasources, sessions, buffers and the last error (here);
    /// projects and documents (PWWrappers.Folders.cs); managed workspaces and SQL (PWWrappers.Workspace.cs).
    /// </summary>
    public static partial class PWWrappers
    {
        private const string RootVariable = "ODOTPW_DATASOURCES";

        private static string lastErrorMessage = "";
        private static string lastErrorDetail = "";

        // One id space for datasource folders, projects, documents and workspace items; ids start above the
        // dialog results (IDOK, IDABORT) so that no id is mistaken for one.
        private static int lastId = 1000;
        private static readonly Dictionary<string, int> idByPath = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<int, string> pathById = new Dictionary<int, string>();

        // Logged-in datasources: the handle (and session) of a datasource is the id of its folder.
        private static readonly List<IntPtr> loggedIn = new List<IntPtr>();
        private static IntPtr activeDatasource = IntPtr.Zero;

        private static int lastBuffer = 0;
        private static readonly Dictionary<IntPtr, IList> buffers = new Dictionary<IntPtr, IList>();

        /// <summary>
        /// The root folder whose sub-folders are the datasources.
        /// </summary>
        private static string Root
        {
            get
            {
                string root = Environment.GetEnvironmentVariable(RootVariable);
                if (string.IsNullOrWhiteSpace(root))
                {
                    root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ODOTPWWrappers", "Datasources");
                }
                return Path.TrimEndingDirectorySeparator(Path.GetFullPath(root));
            }
        }

        private static bool Fail(string message, string detail)
        {
            lastErrorMessage = message;
            lastErrorDetail = detail;
            return false;
        }

        private static int NextId()
        {
            lastId = lastId + 1;
            return lastId;
        }

        /// <summary>
        /// The id of a folder or file, given on first use.
        /// </summary>
        private static int IdOf(string path)
        {
            path = Path.TrimEndingDirectorySeparator(Path.GetFullPath(path));
            int id;
            if (!idByPath.TryGetValue(path, out id))
            {
                id = NextId();
                idByPath[path] = id;
                pathById[id] = path;
            }
            return id;
        }

        /// <summary>
        /// The names below the root of a path: datasource first, then the folder path. Empty when outside the root.
        /// </summary>
        private static string[] Segments(string path)
        {
            string relative = Path.GetRelativePath(Root, path);
            if (relative == "." || relative == ".." || relative.StartsWith(".." + Path.DirectorySeparatorChar) || Path.IsPathRooted(relative))
            {
                return new string[0];
            }
            return relative.Split(Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// The sub-folder of parent with this name, matched case-insensitively; null when there is none.
        /// </summary>
        private static string ChildFolder(string parent, string name)
        {
            return Directory.Exists(parent) ? Directory.GetDirectories(parent).FirstOrDefault(d => string.Equals(Path.GetFileName(d), name, StringComparison.OrdinalIgnoreCase)) : null;
        }

        private static string ActiveDatasourceFolder()
        {
            string folder;
            if (activeDatasource != IntPtr.Zero && pathById.TryGetValue((int)activeDatasource, out folder) && Directory.Exists(folder))
            {
                return folder;
            }
            Fail("No active datasource", "Log in to a datasource first (datasource folders are in " + Root + ")");
            return null;
        }

        private static IntPtr NewBuffer(IList rows)
        {
            lastBuffer = lastBuffer + 1;
            buffers[(IntPtr)lastBuffer] = rows;
            return (IntPtr)lastBuffer;
        }

        /// <summary>
        /// Row index of a buffer, as T; null (with the last error set) when there is none.
        /// </summary>
        private static T BufferRow<T>(IntPtr buffer, int index) where T : class
        {
            IList rows;
            if (!buffers.TryGetValue(buffer, out rows))
            {
                Fail("Invalid data buffer", "No data buffer " + buffer);
                return null;
            }
            if (index < 0 || index >= rows.Count)
            {
                Fail("Invalid index", "Index " + index + " is outside the " + rows.Count + " items of data buffer " + buffer);
                return null;
            }
            T row = rows[index] as T;
            if (row == null)
            {
                Fail("Invalid property", "Data buffer " + buffer + " does not hold that kind of item");
            }
            return row;
        }

        public static bool aaApi_Initialize(int flags = 0)
        {
            try
            {
                Directory.CreateDirectory(Root);
                return true;
            }
            catch (Exception ex)
            {
                return Fail("Failed to initialize", "Cannot open the datasources folder " + Root + ": " + ex.Message);
            }
        }

        public static IntPtr aaApi_LoginDlgExt(IntPtr hWnd, StringBuilder title, PWConstants.LoginFlags flags, StringBuilder dataSource, int dataSourceLength, StringBuilder user, StringBuilder password, StringBuilder schema)
        {
            return aaApi_LoginDlgExt(hWnd, title, (int)flags, dataSource, dataSourceLength, user, password, schema);
        }

        /// <summary>
        /// Logs in without a dialog: opens the datasource named in dataSource or, when none is named, the first one not
        /// yet logged in (the first one when all are), and makes it the active datasource and the current session.
        /// </summary>
        public static IntPtr aaApi_LoginDlgExt(IntPtr hWnd, StringBuilder title, int flags, StringBuilder dataSource, int dataSourceLength, StringBuilder user, StringBuilder password, StringBuilder schema)
        {
            string name = dataSource == null ? "" : dataSource.ToString().Trim();
            string[] folders = Directory.Exists(Root) ? Directory.GetDirectories(Root) : new string[0];
            Array.Sort(folders, StringComparer.OrdinalIgnoreCase);
            string folder = name.Length == 0 ? folders.FirstOrDefault(f => !loggedIn.Contains((IntPtr)IdOf(f))) ?? folders.FirstOrDefault() : ChildFolder(Root, name);
            if (folder == null)
            {
                Fail("Login failed", (name.Length == 0 ? "No datasource folder" : "No datasource folder named " + name) + " in " + Root + " (the folder is set by " + RootVariable + ")");
                return (IntPtr)PWConstants.IDABORT;
            }
            IntPtr handle = (IntPtr)IdOf(folder);
            if (!loggedIn.Contains(handle))
            {
                loggedIn.Add(handle);
            }
            activeDatasource = handle;
            if (dataSource != null)
            {
                dataSource.Clear();
                dataSource.Append(Path.GetFileName(folder));
            }
            return (IntPtr)PWConstants.IDOK;
        }

        public static bool aaApi_GetCurrentSession(ref uint session)
        {
            if (ActiveDatasourceFolder() == null)
            {
                return false;
            }
            session = (uint)activeDatasource;
            return true;
        }

        public static bool aaApi_SetCurrentSession(uint session)
        {
            if (!loggedIn.Contains((IntPtr)session))
            {
                return Fail("Invalid session", "No logged-in session " + session);
            }
            activeDatasource = (IntPtr)session;
            return true;
        }

        public static IntPtr aaApi_GetActiveDatasource()
        {
            return ActiveDatasourceFolder() == null ? IntPtr.Zero : activeDatasource;
        }

        public static bool aaApi_GetActiveDatasourceName(StringBuilder name, int length)
        {
            string folder = ActiveDatasourceFolder();
            if (folder == null)
            {
                return false;
            }
            name.Clear();
            name.Append(Path.GetFileName(folder));
            return true;
        }

        public static IntPtr aaApi_ActivateDatasourceByHandle(IntPtr handle)
        {
            if (!loggedIn.Contains(handle))
            {
                Fail("Invalid datasource", "No logged-in datasource with handle " + handle);
                return IntPtr.Zero;
            }
            activeDatasource = handle;
            return handle;
        }

        public static bool aaApi_LogoutByHandle(IntPtr handle)
        {
            if (!loggedIn.Remove(handle))
            {
                return Fail("Invalid datasource", "No logged-in datasource with handle " + handle);
            }
            if (activeDatasource == handle)
            {
                activeDatasource = IntPtr.Zero;
            }
            return true;
        }

        /// <summary>
        /// A buffer with one row, the datasource; property 3 is its display name (the folder name).
        /// </summary>
        public static IntPtr aaApi_SelectDataSourceDataBufferByHandle(IntPtr handle)
        {
            if (!loggedIn.Contains(handle))
            {
                Fail("Invalid datasource", "No logged-in datasource with handle " + handle);
                return IntPtr.Zero;
            }
            return NewBuffer(new List<string> { pathById[(int)handle] });
        }

        public static string aaApi_DmsDataBufferGetStringProperty(IntPtr buffer, int property, int index)
        {
            string folder = BufferRow<string>(buffer, index);
            if (folder == null)
            {
                return "";
            }
            if (property != 3)
            {
                Fail("Invalid property", "Datasource property " + property + " is not kept (3 = display name)");
                return "";
            }
            return Path.GetFileName(folder);
        }

        public static bool aaApi_DmsDataBufferFree(IntPtr buffer)
        {
            return buffers.Remove(buffer) || Fail("Invalid data buffer", "No data buffer " + buffer);
        }

        public static string aaApi_GetLastErrorMessage()
        {
            return lastErrorMessage;
        }

        public static string aaApi_GetLastErrorDetail()
        {
            return lastErrorDetail;
        }

        /// <summary>
        /// A folder-backed datasource has one user, the person at this machine: user 1.
        /// </summary>
        public static int aaApi_GetCurrentUserId()
        {
            return ActiveDatasourceFolder() == null ? 0 : 1;
        }
    }
}
