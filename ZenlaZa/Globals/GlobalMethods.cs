/*
 * Holds the shared ProjectWise and web helpers that the models call. Each login helper first
 * initializes the ProjectWise API once per process, keeping the outcome in
 * GlobalVars.isPWInitialized, and then shows a login dialog. Failures are written to
 * GlobalVars.Log instead of being thrown. selectPWFolder returns a backslash-terminated
 * ProjectWise path that PWWorkSpaceDir extends directly, and createMissingPWFolder walks such a
 * path and creates any level it does not find. getHtmlFolders scrapes folder names from a web
 * directory listing, recursing through GlobalVars.FTPWebPrefix and FTPDomain, and downloadFTPFile
 * copies one remote file to disk.
 */
using ODOTPWWrappers;
using ZenlaZa.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;

namespace ZenlaZa.Globals
{
    /// <summary>
    /// This file is used to store any global methods
    /// for general use
    /// </summary>
    public static class GlobalMethods
    {
        /// <summary>
        /// Login to ProjectWise, silently without prompt where possible.
        /// </summary>
        /// <returns>isLoggedIn</returns>
        public static bool logintoPWSilent()
        {
            // Initialization is attempted only while the flag is false; once aaApi_Initialize has
            // returned true, later calls skip straight past it.
            if (GlobalVars.isPWInitialized == true)
            {
                //already initialized, continue
            }
            else
            {
                //not already initialized, initialize
                try
                {
                    // If aaApi_Initialize returns false without throwing, the flag stays false and
                    // the next call to any login helper tries again.
                    GlobalVars.isPWInitialized = PWWrappers.aaApi_Initialize();
                }
                catch (Exception ex) 
                {
                    // An exception is written in red to the shared log and swallowed, which leaves
                    // the flag false so the check below aborts.
                    GlobalVars.Log.Add(new Logger { Type = LogTypes.Error, BrushColor = System.Windows.Media.Brushes.Red, message = "Failed to initialize ProjectWise" + "\n    " + ex.Message.ToString() });
                }
            }

            if (GlobalVars.isPWInitialized == false)
            {
                //unable to initialize, abort
                return false;
            }

            return false;
        }


        /// <summary>
        /// Login to ProjectWise with UI prompt, used if Silent is already attempted.
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="asNonAdmin"></param>
        /// <returns></returns>
        public static bool logintoPW(System.IntPtr hWnd, bool asNonAdmin)
        {
            // Uses the same one-time initialization as the silent variant. All three login helpers
            // share the flag in GlobalVars, so whichever runs first initializes the API for the
            // others.
            if (GlobalVars.isPWInitialized == true)
            {
                //already initialized, continue
            }
            else
            {
                //not already initialized, initialize
                try
                {
                    GlobalVars.isPWInitialized = PWWrappers.aaApi_Initialize();
                }
                catch (Exception ex)
                {
                    //failed to initialize, log why
                    GlobalVars.Log.Add(new Logger { Type = LogTypes.Error, BrushColor = System.Windows.Media.Brushes.Red, message = "Failed to initialize ProjectWise" + "\n    " + ex.Message.ToString() });
                }
            }

            // A login dialog is shown only after a successful initialization; otherwise false is
            // returned without any prompt.
            if (GlobalVars.isPWInitialized == true)
            {
                //now login
                IntPtr result;
                // asNonAdmin selects the dialog flag: false shows the admin login
                // (DISPLAY_AS_ADMIN) and true shows the normal login (DISPLAY_NORMAL). No
                // datasource name is supplied, and hWnd is passed as the dialog's owner.
                if (asNonAdmin == false)
                {
                    //login as admin
                    result = PWWrappers.aaApi_LoginDlgExt(hWnd, null, PWConstants.LoginFlags.DISPLAY_AS_ADMIN, null, 50, null, null, null);
                }
                else
                {
                    //login not as admin
                    result = PWWrappers.aaApi_LoginDlgExt(hWnd, null, PWConstants.LoginFlags.DISPLAY_NORMAL, null, 50, null, null, null);
                }

                //now check if successfully login
                if (result == PWConstants.IDOK)
                {
                    //logged in
                    return true;
                }
                else
                {
                    //not logged in
                    return false;
                }
            }
            else
            {
                //unable to initialize, abort
                return false;
            }
        }


        /// <summary>
        /// Logs in to the named datasource, first as a ProjectWise administrator. If that dialog
        /// does not end with IDOK, a Yes/No prompt offers a retry as a normal user. Returns true
        /// only when the last dialog shown returns IDOK. isNonAdmin reports whether the user chose
        /// the non-admin retry, whatever that retry's outcome.
        /// </summary>
        public static bool logintoPWDS(System.IntPtr hWnd, string DSName, out bool isNonAdmin)
        {
            // The out parameter must be assigned on every path, including the early return for
            // failed initialization.
            isNonAdmin = false;
            if (GlobalVars.isPWInitialized == true)
            {
                //already initialized, continue
            }
            else
            {
                //not already initialized, initialize
                try
                {
                    GlobalVars.isPWInitialized = PWWrappers.aaApi_Initialize();
                }
                catch (Exception ex)
                {
                    //failed to initialize, log why
                    GlobalVars.Log.Add(new Logger { Type = LogTypes.Error, BrushColor = System.Windows.Media.Brushes.Red, message = "Failed to initialize ProjectWise" + "\n    " + ex.Message.ToString() });
                }
            }

            if (GlobalVars.isPWInitialized == true)
            {
                //now login
                StringBuilder sb_DataSourceBufferOut = new StringBuilder(1024);
                // The 1024-character buffer is prefilled with DSName and its capacity is passed as
                // the length, so the dialog opens on that datasource; FIXED_DATASERVER is combined
                // with the display flag.
                sb_DataSourceBufferOut.Append(DSName);


                IntPtr result = PWWrappers.aaApi_LoginDlgExt(IntPtr.Zero, null, PWConstants.LoginFlags.DISPLAY_AS_ADMIN | PWConstants.LoginFlags.FIXED_DATASERVER, sb_DataSourceBufferOut, 1024, new StringBuilder(), new StringBuilder(), null);


                // Any result other than IDOK, including a cancel, leads to the non-admin prompt.
                if (result != PWConstants.IDOK)
                {
                    //did not login successfully, now ask to login non pw admin
                    var dlgResult = MessageBox.Show("Canceled Admin PW Login, Would you like log in as a Non PW Admin?", "?", MessageBoxButtons.YesNo);
                    if (dlgResult == DialogResult.Yes)
                    {
                        // A fresh buffer is built with DSName so the retry starts from the same
                        // prefilled name.
                        sb_DataSourceBufferOut = new StringBuilder(1024);
                        sb_DataSourceBufferOut.Append(DSName);
                        result = PWWrappers.aaApi_LoginDlgExt(IntPtr.Zero, null, PWConstants.LoginFlags.DISPLAY_NORMAL | PWConstants.LoginFlags.FIXED_DATASERVER, sb_DataSourceBufferOut, 1024, new StringBuilder(), new StringBuilder(), null);

                        // Set as soon as the user answers Yes, before it is known whether the
                        // second login succeeds.
                        isNonAdmin = true;
                    }
                }

                // result holds whichever dialog ran last, so answering No keeps the admin dialog's
                // failure.
                if (result == PWConstants.IDOK)
                {
                    //logged in
                    return true;
                }
                else
                {
                    //not logged in
                    return false;
                }
            }
            else
            {
                //unable to initialize, abort
                return false;
            }
        }


        /// <summary>
        /// Shows the ProjectWise folder picker titled dlgtitle and returns the chosen folder's full
        /// path, with a backslash between levels and a trailing backslash. Returns null if the user
        /// cancels or the path cannot be read.
        /// </summary>
        public static string selectPWFolder(IntPtr hWnd,string dlgtitle)
        {
            StringBuilder sb_Title = new StringBuilder(1024);
            sb_Title.Append(dlgtitle);
            // A result of 0 or IDABORT means nothing was selected; any other value is used as the
            // selected project (folder) ID.
            int selectedProjectID = PWWrappers.aaApi_SelectProjectDlg(hWnd, sb_Title, 0);
            if (selectedProjectID != 0 && selectedProjectID != (int)PWConstants.IDABORT)
            {
                //projectSelected
                char pathDelimiter = '\\';
                StringBuilder pathOut = new StringBuilder(1024);
                // The path is fetched with a backslash delimiter into a 1024-character buffer; a
                // false return discards it.
                bool isPath = PWWrappers.aaApi_GetProjectNamePath2(selectedProjectID, false, pathDelimiter, pathOut, 1024);
                // PWWorkSpaceDir.getExistingWorkSpaceData relies on this trailing backslash when
                // it appends SyncData directly. For example, a folder path Proj\WS is returned as
                // Proj\WS\ and later becomes Proj\WS\SyncData.
                string folderPath = pathOut.ToString()+"\\";
                if (isPath)
                {
                    //path returned, return
                    return folderPath;
                }
            }

            // Reached on cancel, on abort, or when the path lookup fails.
            return null;
            //no project selected, continue
        }

        /// <summary>
        /// Makes sure the ProjectWise folder PWPath exists and returns its project ID, or returns
        /// -1 after logging an error. With createmissingParentProjects true, every level of the
        /// path is checked and created as needed. With false, only the last level may be created,
        /// under a parent that is looked up but never created.
        /// </summary>
        public static int createMissingPWFolder(string PWPath, bool createmissingParentProjects)
        {
            try
            {
                int parentProjectID = -1;
                if (createmissingParentProjects == true)
                {
                    //need to check for missing parent folders
                    string[] subFolds = PWPath.Split('\\');
                    int subFoldsCount = -1;
                    // Each pass rebuilds the prefix up to level i: for A\B\C the passes look up A,
                    // then A\B, then A\B\C. parentProjectID carries the ID of the last level found
                    // or made into the next pass.
                    for (int i = 0; i <= subFolds.Count() - 1; i++)
                    {
                        subFoldsCount = subFoldsCount + 1;
                        string curPath = "";
                        for (int k = 0; k <= i; k++)
                        {
                            curPath = curPath + subFolds[k] + "\\";
                        }
                        curPath = curPath.TrimEnd('\\');//remove trailing slash
                        int thisFolderID = PWWrappers.aaApi_GetProjectIdByNamePath(curPath);

                        // Only a positive ID counts as existing; zero or a negative value from the
                        // lookup means this level must be created.
                        if (thisFolderID > 0)
                        {
                            //folder already exists, set parent then continue
                            parentProjectID = thisFolderID;
                        }
                        else
                        {
                            //folder is missing, make new
                            int PWWorkSpaceProfileId = PWWrappers.aaApi_GetWorkspaceProfileId(parentProjectID);
                            int userID = PWWrappers.aaApi_GetCurrentUserId();
                            // The new folder takes its settings from its parent: the workspace
                            // profile comes from parentProjectID, and the storage ID is read after
                            // the parent's storages are selected. At the first level the parent is
                            // still -1.
                            int storageOptions = PWWrappers.aaApi_SelectStoragesForProject(parentProjectID);
                            int storageID = PWWrappers.aaApi_GetStorageId();
                            // On success, aaApi_CreateProject writes the new folder's ID through
                            // the ref argument, and that ID becomes the parent for the next level.
                            // The folder's name is the single segment subFolds[i].
                            bool newFolder = PWWrappers.aaApi_CreateProject(ref thisFolderID, parentProjectID, storageID, userID, 0, 0, PWWorkSpaceProfileId, 0, subFolds[i]);
                            if (newFolder == true)
                            {
                                //folder created
                                parentProjectID = thisFolderID;
                            }
                            else
                            {
                                //abort because failed to create folder.
                                string msgError = PWWrappers.aaApi_GetLastErrorMessage() + ": " + PWWrappers.aaApi_GetLastErrorDetail();
                                GlobalVars.Log.Add(new Logger { Type = LogTypes.Error, BrushColor = System.Windows.Media.Brushes.Red, message = "Failed to create folder, " + curPath + " WorkSpace setup aborted!" + "\n    " + msgError  });
                                // Processing stops at the first level that cannot be created, and
                                // levels already created are left in place.
                                return -1;
                            }
                        }

                    }
                }
                else
                {
                    //no need to check for missing parent folders
                    int thisFolderID = PWWrappers.aaApi_GetProjectIdByNamePath(PWPath);
                    if (thisFolderID > 0)
                    {
                        //folder already exists, set parent then continue
                        parentProjectID = thisFolderID;
                    }
                    else
                    {
                        //folder is missing, make new
                        string subFold = Path.GetFileName(PWPath);
                        // GetFileName and GetDirectoryName split PWPath at its last backslash, so
                        // A\B\C yields a new folder named C under the looked-up parent A\B.
                        parentProjectID = PWWrappers.aaApi_GetProjectIdByNamePath(Path.GetDirectoryName(PWPath));
                        int PWWorkSpaceProfileId = PWWrappers.aaApi_GetWorkspaceProfileId(parentProjectID);
                        int userID = PWWrappers.aaApi_GetCurrentUserId();
                        int storageOptions = PWWrappers.aaApi_SelectStoragesForProject(parentProjectID);
                        int storageID = PWWrappers.aaApi_GetStorageId();
                        bool newFolder = PWWrappers.aaApi_CreateProject(ref thisFolderID, parentProjectID, storageID, userID, 0, 0, PWWorkSpaceProfileId, 0, subFold);
                        if (newFolder == true)
                        {
                            //folder created
                            parentProjectID = thisFolderID;
                        }
                        else
                        {
                            //abort because failed to create folder.
                            string msgError = PWWrappers.aaApi_GetLastErrorMessage() + ": " + PWWrappers.aaApi_GetLastErrorDetail();
                            GlobalVars.Log.Add(new Logger { Type = LogTypes.Error, BrushColor = System.Windows.Media.Brushes.Red, message = "Failed to create folder, " + PWPath + " WorkSpace setup aborted!" + "\n    " + msgError });
                            return -1;
                        }
                    }
                }

                // parentProjectID now holds the ID of the last path level, whether that level was
                // found or created.
                GlobalVars.Log.Add(new Logger { Type = LogTypes.Message, BrushColor = System.Windows.Media.Brushes.White, message = "Created Folder, " + PWPath });
                return parentProjectID;
            }
            catch (Exception e)
            {
                // Any exception, including one from the API wrappers, is logged and reported as
                // -1, the same as a failed create.
                GlobalVars.Log.Add(new Logger { Type = LogTypes.Error, BrushColor = System.Windows.Media.Brushes.Red, message = "Failed to create folder, " + PWPath + " WorkSpace setup aborted!" + "\n    " + e.Message.ToString() });
                return -1;
            }
        }

        /// <summary>
        /// Get list of folders from html site ara
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static List<string> getHtmlFolders(string url,bool includeSubDIRs)
        {
            // Downloads the listing page at url and returns the names of the folders it links to,
            // recursing into each one when includeSubDIRs is true. Files are skipped. Returns null
            // when anything throws, and a nested null result is simply left out.
            try
            {
                List<string> theFolders = new List<string>();

                using WebClient client = new WebClient();
                string result = client.DownloadString(url);
                // The page is split on <br> and on every line-break style, so each listing entry
                // becomes one line whether it is separated by HTML breaks or by newlines.
                string[] lines = result.Split(new[] { "<br>", "\r\n", "\r", "\n" }, StringSplitOptions.None);
                foreach (string lineToFormat in lines)
                {
                    // Only lines that carry a 12-hour time marker are considered. The parser
                    // expects entries shaped like <date> 10:15 AM <dir> <A HREF="/a/b%20c/">b
                    // c</A>.
                    if (lineToFormat.Contains(" AM ") == true || lineToFormat.Contains(" PM ") == true)
                    {
                        //potential valid line, continue

                        bool isValidLine = true; //validate this, if true continue otherwise ignore

                        //validate line has a valid date on it
                        string dateModified = "";
                        string size = "";
                        string URLFilePath = "";
                        string folderName = "";
                        // Defaults to Folder and switches to File only when the size column does
                        // not mention DIR.
                        string type = "Folder"; //Folder or File;


                        string lineFormatted = lineToFormat.Trim(); //remove trailing/leading spaces

                        // The index points at the space before AM or PM, so index + 3 ends the
                        // date text just after the marker.
                        int linePosInd_AMPM = lineFormatted.IndexOf(" AM ");
                        if (linePosInd_AMPM == -1)
                        {
                            linePosInd_AMPM = lineFormatted.IndexOf(" PM ");
                        }

                        if (linePosInd_AMPM != -1)
                        {
                            //valid position of line
                            string dateVal = lineFormatted.Substring(0, linePosInd_AMPM + 3);
                            //validate line date
                            DateTime res;
                            // The date and time text must parse under the current culture's rules,
                            // or the line is dropped.
                            if (DateTime.TryParse(dateVal, out res) == true)
                            {
                                //valid date
                                dateModified = res.ToString();
                            }
                            else
                            {
                                //invalid date
                                isValidLine = false;
                            }

                            // With the date removed, what remains is the size column followed by
                            // the link, e.g. <dir> <A HREF="/a/b%20c/">b c</A>. The link starts at
                            // the first <A, matched case-insensitively.
                            string lineReduced = lineFormatted.Remove(0, linePosInd_AMPM + 3).Trim();
                            int lineHrefInd = (lineReduced.ToUpper()).IndexOf("<A");
                            if (lineHrefInd != -1)
                            {
                                string sizeRaw = lineReduced.Substring(0, lineHrefInd).Trim();
                                // A size column containing DIR marks a folder. Anything else must
                                // parse as a number or the line is dropped, and such a line is
                                // recorded as a file.
                                if (sizeRaw.ToUpper().Contains("DIR") == true)
                                {
                                    //this is a folder
                                    type = "Folder";
                                }
                                else
                                {
                                    //this is a file, use size instead
                                    double resSize;
                                    if (double.TryParse(sizeRaw, out resSize) == true)
                                    {
                                        //valid size
                                        size = sizeRaw;
                                    }
                                    else
                                    {
                                        //invalid size
                                        isValidLine = false;
                                    }
                                    type = "File";

                                }


                                //get URL path and name to use
                                string lineUrlRaw = lineReduced.Remove(0, lineHrefInd);
                                // The href value is taken as the text between the first two double
                                // quotes after <A, here /a/b%20c/.
                                int lineURLHrefInd = lineUrlRaw.IndexOf("\"");

                                if (lineURLHrefInd != -1)
                                {
                                    //valid position to continue
                                    string lineURLReduced = lineUrlRaw.Remove(0, lineURLHrefInd + 1);
                                    int lineURLInd = lineURLReduced.IndexOf("\"");

                                    // Without a closing quote the href cannot be delimited, so the
                                    // line is dropped.
                                    if (lineURLInd != -1)
                                    {
                                        //URL is valid position, 
                                        URLFilePath = lineURLReduced.Substring(0, lineURLInd);
                                        // Percent escapes are decoded and &amp; is restored, so
                                        // /a/b%20c/ becomes /a/b c/.
                                        URLFilePath = Uri.UnescapeDataString(URLFilePath); //converts any HTML into proper ASCII or Unicode characters.
                                        URLFilePath = URLFilePath.Replace("&amp;", "&");

                                        //now get file/folder name
                                        string trimmedURL = "";
                                        // A trailing slash is removed before splitting so that the
                                        // last segment is the folder name itself: /a/b c/ gives b
                                        // c rather than an empty string.
                                        if (URLFilePath.EndsWith("/") == true)
                                        {
                                            trimmedURL = URLFilePath.TrimEnd('/');
                                        }
                                        else
                                        {
                                            trimmedURL = URLFilePath;
                                        }
                                        //then split by / and get last one
                                        string[] trimmedURLSplit = trimmedURL.Split('/');
                                        if (trimmedURLSplit.Count() > 0)
                                        {
                                            folderName = trimmedURLSplit.Last();
                                        }



                                    }
                                    else
                                    {
                                        //invalid URL path must be divided by a secondary "
                                        isValidLine = false;
                                    }
                                }
                                else
                                {
                                    //invalid link, abort
                                    isValidLine = false;
                                }
                            }
                            else
                            {
                                //no link, not valid
                                isValidLine = false;
                            }


                        }
                        else
                        {
                            //invalid line, must not be this type, abort when validateLine is called
                            isValidLine = false;
                        }

                        //now do something depending on the file and if valid etc..
                        if (isValidLine == true)
                        {
                            //do stuff
                            if (type == "Folder")
                            {
                                //this is a folder, add to list and also get info if current dir III is also a folder
                                theFolders.Add(folderName);

                                //if include subs add as well.
                                if (includeSubDIRs == true)
                                {
                                    // The decoded href is appended to the prefix and domain from
                                    // GlobalVars, so the recursion depends on hrefs being paths
                                    // from the server root.
                                    List<string> subFolders = GlobalMethods.getHtmlFolders(GlobalVars.FTPWebPrefix + GlobalVars.FTPDomain + URLFilePath, includeSubDIRs);
                                    if (subFolders != null)
                                    {
                                        theFolders.AddRange(subFolders);
                                    }
                                }
                            }
                            else
                            {
                                //this is a file, not listed
                            }
                        }
                        else
                        {
                            //do not do stuff, invalid line.
                        }
                    }
                    else
                    {
                        //invalid line, abort
                    }

                }

                // Folders appear in page order, and when recursing each one is followed by its own
                // subfolders.
                return theFolders;
            }
            catch
            {
                // A failure at any level, such as a download or network error, discards that
                // level's whole list.
                return null;
            }
        }

        /// <summary>
        /// Call a file form an FTP webserver and write it to a file
        /// </summary>
        /// <param name="FTPFilePath"></param>
        /// <param name="LocalFilePath"></param>
        /// <returns></returns>
        public static bool downloadFTPFile(string FTPFilePath, string LocalFilePath)
        {
            // Copies the remote file at FTPFilePath to LocalFilePath and returns true, logging a
            // message, on success. Any failure is logged with a note that the cfg file must be
            // added by hand, and false is returned.
            try
            {
                using (System.Net.WebClient request = new WebClient())
                {
                    //write the file to local
                    request.DownloadFile(FTPFilePath, LocalFilePath);

                    byte[] fileContents = request.DownloadData(FTPFilePath);

                    using (var writer = File.Create(LocalFilePath))
                    {
                        writer.Write(fileContents, 0, fileContents.Length);
                        writer.Close();
                    }
                }

                GlobalVars.Log.Add(new Logger { Type = LogTypes.Message, BrushColor = System.Windows.Media.Brushes.White, message = "Downloaded WorkSpace cfg file from FTP to, " + LocalFilePath });
                return true;
            }
            catch (Exception e)
            {
                GlobalVars.Log.Add(new Logger { Type = LogTypes.Error, BrushColor = System.Windows.Media.Brushes.Red, message = "Failed to download workspace cfg file from FTP to, " + LocalFilePath + ", WorkSpace cfg file will need to be added manually!" + "\n    " + e.Message.ToString() });
                return false;
            }
        }


    }
}
