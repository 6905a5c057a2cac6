/*
 * Static helpers that move files and folders between local disk and a PW datasource through
 * PWWrappers calls, plus a lookup that maps a version string to a known version. The PW helpers
 * find a folder by name path or by id, select its documents, then read document properties by row
 * index, so every property read must come after the Select call that filled those rows. None of
 * them throw: each catches everything, assigns every out value, and reports through one
 * Models.Logger entry that is Message with White on success and Error with Red on failure. Deletes
 * count a missing item as already deleted and return true.
 */
using ODOTPWWrappers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace RenbeTix.Globals
{
    public static class GlobalMethods
    {
        public static Models.Version findVersion(string version,List<Models.Version> AvailableVersions)
        {
            // Default result, replaced only when the final lookup finds an entry.
            Models.Version result = new Models.Version();

            try
            {

                // Grows by one dotted part per matched level, and stays empty when the major
                // number is not in the tree.
                string calcDisplayVersion = "";

                //creat array of numbers for passed version
                string[] stringversionParts = version.Split('.');
                // int.Parse throws on a non-numeric part such as "1.a", and the catch turns that
                // into an empty Version. Indexes 2 and 3 are only read after the levels above
                // matched, so "3.4" with major 3 and minor 4 present throws on index 2 and also
                // ends as an empty Version.
                int[] intversionParts = Array.ConvertAll(stringversionParts, int.Parse);

                //create heirarchy array to look for versions in
                var VersionArray = Models.Version.getNestedArray(AvailableVersions);

                //major version should be ok as is this check is for safety
                if (VersionArray.Exists(x => x.number == intversionParts[0]))
                {
                    // Top-level nodes are matched on number; their subarray holds the next level
                    // down, and the two levels below follow the same shape.
                    calcDisplayVersion = intversionParts[0].ToString();

                    //find out if there is any minor version lower then this one
                    if (VersionArray.First(x => x.number == intversionParts[0]).subarray.Exists(x => x.number == intversionParts[1]))
                    {
                        // Exists is checked before First at each level, so First never throws for
                        // a missing number.
                        calcDisplayVersion = calcDisplayVersion + "." + intversionParts[1].ToString();
                        // Repeats the First lookups to get the minor node whose subarray holds the
                        // third-level numbers.
                        var minorarray = VersionArray.First(x => x.number == intversionParts[0]).subarray.First(x => x.number == intversionParts[1]);

                        if (minorarray.subarray.Exists(x => x.number == intversionParts[2]))
                        {

                            calcDisplayVersion = calcDisplayVersion + "." + intversionParts[2].ToString();
                            // The third-level node found here holds the fourth-level numbers in
                            // its subarray.
                            var patcharray = minorarray.subarray.First(x => x.number == intversionParts[2]);


                            if (patcharray.subarray.Exists(x => x.number == intversionParts[3]))
                            {
                                calcDisplayVersion = calcDisplayVersion + "." + intversionParts[3].ToString();
                            }
                            else if(patcharray.subarray.Count>0)
                            {
                                //there must be something wrong with syncer
                                if(intversionParts[2]< minorarray.subarray.Min(x => x.number))
                                {
                                    //can't adjust
                                }
                                else
                                {
                                    //what??? beyond range???
                                }
                                
                            }
                            else
                            {

                            }

                            
                        }
                        else if (minorarray.subarray.Count > 0)
                        {
                            //there must be something wrong with syncer
                            if (intversionParts[2] < minorarray.subarray.Min(x => x.number))
                            {
                                //can't adjust
                            }
                            else
                            {
                                //what??? beyond range???
                            }
                        }
                        else
                        {

                        }
                    }
                    else
                    {
                        if(intversionParts[1] < 10)
                        {
                            calcDisplayVersion = calcDisplayVersion + ".10";
                        }
                        else
                        {

                        }
                    }
                }
                else
                {

                }
                // Matches on the whole DisplayVersion string, so a partial result only hits an
                // entry whose DisplayVersion has exactly that many parts. Find returns null when
                // nothing matches.
                var resultversion = AvailableVersions.Find(x => x.DisplayVersion == calcDisplayVersion);
                if (resultversion == null)
                    result = new Models.Version();
                else
                    result = resultversion;
            }
            catch (Exception ex)
            {
                // Covers parse failures, short version strings and anything thrown while building
                // the nested array.
                result = new Models.Version();
            }
            return result;
        }
        /// <summary>
        /// Makes sure the PW folder at a backslash-separated PWPath exists and returns its project
        /// id, or -1 on any failure, with the reason in resultLog. With
        /// createmissingParentProjects, every level of the path is looked up top-down and created
        /// if missing. Without it, only the last level may be created, and only when its parent
        /// already exists.
        /// </summary>
        public static int createMissingPWFolder(string PWPath, bool createmissingParentProjects, out Models.Logger resultLog)
        {
            try
            {
                // Id of the last level found or created. It is the parent id used to create the
                // next level and the value returned on success.
                Int32 foundfolderID = -1;
                if (createmissingParentProjects)
                {
                    // "A\B\C" gives segments A, B and C. Each loop pass handles one segment, in
                    // order, so parents are always resolved before their children.
                    String[] folders = PWPath.Split('\\');
                    int allfoldersCounter = -1;
                    // Overwritten on every level, so on success only the entry for the last level
                    // reaches resultLog.
                    Models.Logger actionLog = new Models.Logger();
                    for (int i = 0; i <= folders.Count<String>() - 1; i++)
                    {
                        allfoldersCounter = allfoldersCounter + 1;

                        String tmppath = "";

                        for (int j = 0; j <= i; j++)
                        {
                            // Rebuilds the prefix for level i from segments 0 to i. For "A\B\C"
                            // and i = 1 this gives "A\B\", and the trim below makes it "A\B".
                            tmppath = tmppath + folders[j] + @"\";
                        }

                        tmppath = tmppath.TrimEnd('\\');

                        // Only a result above zero counts as found; any other value sends the
                        // level to creation.
                        Int32 foldercurrentID = PWWrappers.aaApi_GetProjectIdByNamePath(tmppath);
                        if (foldercurrentID > 0)
                        {
                            foundfolderID = foldercurrentID;
                            //log folder found
                            actionLog = new Models.Logger()
                            {
                                Type = Models.LogTypes.Message,
                                BrushColor = System.Windows.Media.Brushes.White,
                                message = "    Folder already exists in PW: " + tmppath
                            };
                        }
                        else
                        {
                            // Workspace profile, storages and the create call all use
                            // foundfolderID as the parent. That is the previous level's id, or -1
                            // when the first segment itself is missing.
                            Int32 workspace_profile_id = PWWrappers.aaApi_GetWorkspaceProfileId(foundfolderID, 0);
                            Int32 create_user_id = PWWrappers.aaApi_GetCurrentUserId();
                            Int32 create_num_storages = PWWrappers.aaApi_SelectStoragesForProject(foundfolderID);
                            // Called right after SelectStoragesForProject, so index 0 reads the
                            // first storage of that selection. These two calls must stay in this
                            // order.
                            Int32 create_storage_id = PWWrappers.aaApi_GetStorageId(0);
                            // CreateProject writes the new id into foldercurrentID through ref.
                            // Only the segment name is passed, and the parent id places it in the
                            // tree.
                            if (PWWrappers.aaApi_CreateProject(ref foldercurrentID, foundfolderID, create_storage_id, create_user_id, 0, 0, workspace_profile_id, 0, folders[i], ""))
                            {
                                foundfolderID = foldercurrentID;
                                //log folder created
                                actionLog = new Models.Logger()
                                {
                                    Type = Models.LogTypes.Message,
                                    BrushColor = System.Windows.Media.Brushes.White,
                                    message = "    Created Folder in PW: " + tmppath
                                };
                            }
                            else
                            {
                                // Detail and message are read straight after the failed call so
                                // they describe that call.
                                String tempPWError = PWWrappers.aaApi_GetLastErrorDetail() + ", " + PWWrappers.aaApi_GetLastErrorMessage();
                                actionLog = new Models.Logger()
                                {
                                    Type = Models.LogTypes.Error,
                                    BrushColor = System.Windows.Media.Brushes.Red,
                                    message = "    Failed to create folder in PW: " + tmppath + ", " + tempPWError
                                };
                                resultLog = actionLog;
                                // Stops at the first level that cannot be created. Deeper levels
                                // are not tried, and levels created earlier in this call remain in
                                // PW.
                                return -1;
                            }
                        }

                    }
                    resultLog = actionLog;
                }
                //if no create parent then see if right below exists and create
                else
                {
                    // Without parent creation, the full path is checked first; an existing folder
                    // is returned as is.
                    Int32 foldercurrentID = PWWrappers.aaApi_GetProjectIdByNamePath(PWPath);
                    if (foldercurrentID > 0)
                    {
                        foundfolderID = foldercurrentID;
                        //log folder found
                        resultLog = new Models.Logger()
                        {
                            Type = Models.LogTypes.Message,
                            BrushColor = System.Windows.Media.Brushes.White,
                            message = "    Folder already exists in PW: " + PWPath
                        };

                    }
                    else
                    {
                        //see if parent exists and create
                        String newfoldername = System.IO.Path.GetFileName(PWPath);
                        // Cutting off the name leaves the trailing backslash, so for "A\B\C" the
                        // parent looked up is "A\B\".
                        Int32 parentID = PWWrappers.aaApi_GetProjectIdByNamePath(PWPath.Substring(0, PWPath.Length - newfoldername.Length));
                        if (parentID > 0)
                        {

                            Int32 workspace_profile_id = PWWrappers.aaApi_GetWorkspaceProfileId(parentID, 0);
                            Int32 create_user_id = PWWrappers.aaApi_GetCurrentUserId();
                            Int32 create_num_storages = PWWrappers.aaApi_SelectStoragesForProject(parentID);
                            // Same lookup order as in the create-all branch: storages are selected
                            // for the parent, then the first one is read.
                            Int32 create_storage_id = PWWrappers.aaApi_GetStorageId(0);
                            if (PWWrappers.aaApi_CreateProject(ref foldercurrentID, parentID, create_storage_id, create_user_id, 0, 0, workspace_profile_id, 0, newfoldername, ""))
                            {
                                foundfolderID = foldercurrentID;
                                //log folder created
                                resultLog = new Models.Logger()
                                {
                                    Type = Models.LogTypes.Message,
                                    BrushColor = System.Windows.Media.Brushes.White,
                                    message = "    Created Folder in PW: " + PWPath
                                };
                            }
                            else
                            {
                                String tempPWError = PWWrappers.aaApi_GetLastErrorDetail() + ", " + PWWrappers.aaApi_GetLastErrorMessage();
                                resultLog = new Models.Logger()
                                {
                                    Type = Models.LogTypes.Error,
                                    BrushColor = System.Windows.Media.Brushes.Red,
                                    message = "    Failed to create folder in PW: " + PWPath + ", " + tempPWError
                                };
                                // Creation under an existing parent failed; the PW error text is
                                // already in resultLog.
                                return -1;
                            }

                        }
                        else
                        {
                            //log failed to create
                            resultLog = new Models.Logger()
                            {
                                Type = Models.LogTypes.Error,
                                BrushColor = System.Windows.Media.Brushes.Red,
                                message = "    Failed to create folder in PW: " + PWPath + ", Parent folder does not exists"
                            };
                            // Nothing is created when the parent is missing. Callers that need the
                            // whole chain must pass createmissingParentProjects.
                            return -1;
                        }
                    }
                }


                // Reached only when every step succeeded; it is the id of the last path level.
                return foundfolderID;
            }
            catch (Exception ex)
            {
                // Any exception, including one from a wrapper call, ends as -1 with the exception
                // message in the log.
                resultLog = new Models.Logger()
                {
                    Type = Models.LogTypes.Error,
                    BrushColor = System.Windows.Media.Brushes.Red,
                    message = "    Failed to create folder in PW: " + PWPath + ", " + ex.Message.ToString()
                };
                return -1;
            }
        }
        /// <summary>
        /// Uploads SourcePath to the PW document named by the full PWPath, which is a folder path
        /// plus a file name. If the folder already holds a document with that file name, compared
        /// case-insensitively, it is checked out, its local copy is overwritten and checked back
        /// in. Otherwise a new document is created from SourcePath. Every exit assigns all out
        /// values, as C# requires before any return.
        /// </summary>
        public static bool importdoctoPW(string PWPath, string SourcePath, out Int32 foundfolderID, out Int32 docid, out String moddate, out String filesize, out Models.Logger resultLog)
        {
            try
            {
                // The PW file name comes from PWPath, so it can differ from the source file's own
                // name.
                String fileName = Path.GetFileName(PWPath);
                // Only the directory part picks the folder; if it is not found, nothing is
                // uploaded.
                Int32 folderID = PWWrappers.aaApi_GetProjectIdByNamePath(Path.GetDirectoryName(PWPath));
                if (folderID > 0)
                {
                    // Returns the number of documents selected for the folder. The index-based
                    // property reads in the loop refer to rows of this selection.
                    Int32 numDocs = PWWrappers.aaApi_SelectDocumentsByProjectId(folderID);
                    Boolean alreadyexistsbuterr = false;
                    if (numDocs > 0)
                    {
                        // Rows run 0 to numDocs - 1. Only rows whose numeric property 18 is 0 are
                        // compared by name.
                        for (Int32 index = 0; index <= numDocs - 1; index++)
                        {
                            //null deleted
                            if (PWWrappers.aaApi_GetDocumentNumericProperty(18, index) == 0)
                            {
                                //Don't care links deleted
                                if (PWWrappers.aaApi_GetDocumentNumericProperty(18, index) == 0)
                                {
                                    String file_name_in_pw = PWWrappers.aaApi_GetDocumentStringProperty((int)PWDocProperty.WSDM_VERSIONED_FILE_NAME, index);
                                    // Both names are upper-cased before comparing, so "Plan.DGN"
                                    // matches "plan.dgn".
                                    if (file_name_in_pw.ToUpper() == fileName.ToUpper())
                                    {
                                        alreadyexistsbuterr = true;
                                        Int32 tmpdocID = PWWrappers.aaApi_GetDocumentNumericProperty((int)PWDocProperty.DM_DOCNUM, index);
                                        StringBuilder checkoutFileName = new StringBuilder(1024);
                                        // On success, CheckOutDocument writes the local
                                        // working-copy path into the 1024-character buffer. The
                                        // copy below writes to that path.
                                        Boolean resultPWcheckout = PWWrappers.aaApi_CheckOutDocument(folderID, tmpdocID, null, checkoutFileName, 1024);
                                        if (resultPWcheckout)
                                        {
                                            //checkout to see if previous file, see if file exists
                                            if (File.Exists(checkoutFileName.ToString()))
                                            {
                                                //copy into area to be uploaded
                                                try
                                                {
                                                    // Overwrite is true because the checkout has just
                                                    // placed the previous file at that path.
                                                    File.Copy(SourcePath, checkoutFileName.ToString(), true);
                                                    //check in the file
                                                    if (!PWWrappers.aaApi_CheckInDocument(folderID, tmpdocID))
                                                    {
                                                        // A failed check-in becomes an exception, so the
                                                        // catch below frees the document and reports the
                                                        // failure in one place.
                                                        throw new Exception("Failed to check in " + PWPath);
                                                    }
                                                    foundfolderID = folderID;
                                                    docid = tmpdocID;
                                                    // Both values are read from the same selection row
                                                    // that matched the name.
                                                    moddate = PWWrappers.aaApi_GetDocumentStringProperty(40, index);
                                                    filesize = PWWrappers.aaApi_GetDocumentNumericProperty(7, index).ToString();
                                                    //log success
                                                    resultLog = new Models.Logger()
                                                    {
                                                        Type = Models.LogTypes.Message,
                                                        BrushColor = System.Windows.Media.Brushes.White,
                                                        message = "    Updated file in PW: " + PWPath
                                                    };
                                                    return true;
                                                }
                                                catch (Exception Exsrc)
                                                {
                                                    // Frees the document for the current user so it is
                                                    // not left checked out after a failed copy or
                                                    // check-in.
                                                    PWWrappers.aaApi_FreeDocument(folderID, tmpdocID, PWWrappers.aaApi_GetCurrentUserId());
                                                    foundfolderID = folderID;
                                                    docid = tmpdocID;
                                                    moddate = "";
                                                    filesize = "";
                                                    //log failed
                                                    resultLog = new Models.Logger()
                                                    {
                                                        Type = Models.LogTypes.Error,
                                                        BrushColor = System.Windows.Media.Brushes.Red,
                                                        message = "    Failed to update file to PW: " + PWPath
                                                    };
                                                    return false;

                                                }
                                            }
                                            else
                                            {
                                                //free the doc and return false
                                                PWWrappers.aaApi_FreeDocument(folderID, tmpdocID, PWWrappers.aaApi_GetCurrentUserId());

                                                // The checkout succeeded but left no local file, so
                                                // the document has already been freed above and the
                                                // upload counts as failed.
                                                foundfolderID = folderID;
                                                docid = tmpdocID;
                                                moddate = "";
                                                filesize = "";
                                                //log failed
                                                resultLog = new Models.Logger()
                                                {
                                                    Type = Models.LogTypes.Error,
                                                    BrushColor = System.Windows.Media.Brushes.Red,
                                                    message = "    Failed to update file to PW: " + PWPath
                                                };
                                                return false;

                                            }
                                        }
                                        else
                                        {
                                            // The checkout itself failed, so there is nothing to
                                            // free. The document id is still returned so the
                                            // caller can see which document blocked the update.
                                            foundfolderID = folderID;
                                            docid = tmpdocID;
                                            moddate = "";
                                            filesize = "";
                                            //log failed
                                            resultLog = new Models.Logger()
                                            {
                                                Type = Models.LogTypes.Error,
                                                BrushColor = System.Windows.Media.Brushes.Red,
                                                message = "    Failed to update file to PW: " + PWPath
                                            };
                                            //return false
                                            return false;
                                        }
                                    }
                                    else
                                    {
                                        //other file, continue
                                    }
                                }
                                else
                                {
                                    //continue
                                }
                            }
                            else
                            {
                                //continue
                            }
                        }
                    }


                    // When the flag is false, no same-named document was met and a new document is
                    // created below.
                    if (alreadyexistsbuterr)
                    {
                        //return false because something happened
                        foundfolderID = -1;
                        docid = -1;
                        moddate = "";
                        filesize = "";
                        //log failed
                        resultLog = new Models.Logger()
                        {
                            Type = Models.LogTypes.Error,
                            BrushColor = System.Windows.Media.Brushes.Red,
                            message = "    Failed to upload file to PW: " + PWPath + " something went wrong"
                        };
                        return false;

                    }
                    else
                    {

                        //create based on the source doc in the pwFolder if not exist file
                        Int32 itemID = -1;
                        Int32 docCategoryID = 0;
                        UInt32 type = 2;
                        StringBuilder extension = new StringBuilder();
                        // GetExtension keeps the leading dot, for example ".dgn". That string is
                        // passed to GetFExtensionApplication, and the result becomes the new
                        // document's application id.
                        String tmpext = Path.GetExtension(SourcePath);
                        extension.Append(tmpext);
                        Int32 applicationID = PWWrappers.aaApi_GetFExtensionApplication(extension);
                        Int32 docVersionType = 0;
                        Int32 revisionCode = 0;
                        String sourceFile = SourcePath;
                        String filenamePW = Path.GetFileName(PWPath);
                        String title = filenamePW;
                        String ws_path = Path.GetDirectoryName(PWPath);
                        // The folder id is looked up again from the same directory part. The
                        // document is created under this id, while foundfolderID reports the first
                        // lookup.
                        Int32 correctfolderID = PWWrappers.aaApi_GetProjectIdByNamePath(ws_path);
                        String foreignReference = null;
                        // Fixed 2048-character buffer, passed together with its MaxCapacity as the
                        // size argument.
                        StringBuilder thumbnail = new StringBuilder(2048, 2048);
                        int status = 0;
                        // CreateDocument fills itemID through ref with the new document's id.
                        Boolean resultPW = PWWrappers.aaApi_CreateDocument(ref itemID, correctfolderID, docCategoryID, 0, 0, applicationID, docVersionType, revisionCode, sourceFile, filenamePW, title, foreignReference, foreignReference, false, type, thumbnail, thumbnail.MaxCapacity, ref status);
                        if (resultPW)
                        {
                            foundfolderID = folderID;
                            docid = itemID;
                            // Selects only the new document, so its properties are read at row 0.
                            PWWrappers.aaApi_SelectDocument(correctfolderID, itemID);
                            moddate = PWWrappers.aaApi_GetDocumentStringProperty(40, 0);
                            filesize = PWWrappers.aaApi_GetDocumentNumericProperty(7, 0).ToString();
                            //log success
                            resultLog = new Models.Logger()
                            {
                                Type = Models.LogTypes.Message,
                                BrushColor = System.Windows.Media.Brushes.White,
                                message = "    Uploaded file in PW: " + PWPath
                            };
                            return true;
                        }
                        else
                        {
                            foundfolderID = folderID;
                            // itemID keeps -1 unless CreateDocument wrote a value before failing.
                            docid = itemID;
                            moddate = "";
                            filesize = "";
                            //log failed
                            resultLog = new Models.Logger()
                            {
                                Type = Models.LogTypes.Error,
                                BrushColor = System.Windows.Media.Brushes.Red,
                                message = "    Failed to upload file to PW: " + PWPath
                            };
                            return false;
                        }
                    }

                }
                else
                {
                    // The folder of PWPath was not found, so every id is -1 and nothing was
                    // touched in PW.
                    foundfolderID = -1;
                    docid = -1;
                    moddate = "";
                    filesize = "";
                    //log failed
                    resultLog = new Models.Logger()
                    {
                        Type = Models.LogTypes.Error,
                        BrushColor = System.Windows.Media.Brushes.Red,
                        message = "    Failed to upload file to PW: " + PWPath + ", couldn't find folder"
                    };
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception ends with -1 ids and the exception message in the log.
                foundfolderID = -1;
                docid = -1;
                moddate = "";
                filesize = "";
                //log failed
                resultLog = new Models.Logger()
                {
                    Type = Models.LogTypes.Error,
                    BrushColor = System.Windows.Media.Brushes.Red,
                    message = "    Failed to upload file to PW: " + PWPath + ", " + ex.Message.ToString()
                };
                return false;
            }
        }
        /// <summary>
        /// Same update-or-create upload as the path overload, but the target folder is given by id
        /// and the PW file name is the source file's own name. The folder's name path is fetched
        /// only for log messages, yet if that fetch fails the upload is not tried.
        /// </summary>
        public static bool importdoctoPW(int PWFolderID, string SourcePath, out Int32 docid, out String moddate, out String filesize, out Models.Logger resultLog)
        {
            try
            {
                // Taken from SourcePath, so the document keeps the local file's name.
                String fileName = Path.GetFileName(SourcePath);
                Int32 folderID = PWFolderID;
                char separator = '\\';
                StringBuilder path = new StringBuilder(1024);
                String PWPath = "";
                // Writes the folder's full name path into the 1024-character buffer, joined with
                // backslashes. A false result ends the call as "couldn't find folder".
                Boolean resultName = PWWrappers.aaApi_GetProjectNamePath2(PWFolderID, false, separator, path, 1024);
                if (resultName)
                {
                    PWPath = path.ToString();
                    // Fills the rows that the loop reads by index; it must run before any property
                    // read.
                    Int32 numDocs = PWWrappers.aaApi_SelectDocumentsByProjectId(folderID);
                    Boolean alreadyexistsbuterr = false;
                    if (numDocs > 0)
                    {
                        for (Int32 index = 0; index <= numDocs - 1; index++)
                        {
                            //null deleted
                            if (PWWrappers.aaApi_GetDocumentNumericProperty(18, index) == 0)
                            {
                                // Upper-casing both names makes the match case-insensitive.
                                String file_name_in_pw = PWWrappers.aaApi_GetDocumentStringProperty((int)PWDocProperty.WSDM_VERSIONED_FILE_NAME, index);
                                if (file_name_in_pw.ToUpper() == fileName.ToUpper())
                                {
                                    alreadyexistsbuterr = true;
                                    Int32 tmpdocID = PWWrappers.aaApi_GetDocumentNumericProperty((int)PWDocProperty.DM_DOCNUM, index);
                                    StringBuilder checkoutFileName = new StringBuilder(1024);
                                    // The local working-copy path comes back in checkoutFileName
                                    // and is used as the copy target.
                                    Boolean resultPWcheckout = PWWrappers.aaApi_CheckOutDocument(folderID, tmpdocID, null, checkoutFileName, 1024);
                                    if (resultPWcheckout)
                                    {
                                        //checkout to see if previous file, see if file exists
                                        if (File.Exists(checkoutFileName.ToString()))
                                        {
                                            //copy into area to be uploaded
                                            try
                                            {
                                                // Replaces the checked-out copy with the source
                                                // content before check-in.
                                                File.Copy(SourcePath, checkoutFileName.ToString(), true);
                                                //check in the file
                                                if (!PWWrappers.aaApi_CheckInDocument(folderID, tmpdocID))
                                                {
                                                    // Throwing here sends a failed check-in to the same
                                                    // cleanup as a failed copy.
                                                    throw new Exception("Failed to check in " + PWPath);
                                                }
                                                docid = tmpdocID;
                                                // Read from the selection row that matched, as in
                                                // the path overload.
                                                moddate = PWWrappers.aaApi_GetDocumentStringProperty(40, index);
                                                filesize = PWWrappers.aaApi_GetDocumentNumericProperty(7, index).ToString();
                                                //log success
                                                resultLog = new Models.Logger()
                                                {
                                                    Type = Models.LogTypes.Message,
                                                    BrushColor = System.Windows.Media.Brushes.White,
                                                    message = "    Updated file in PW: " + PWPath + @"\" + fileName
                                                };
                                                return true;
                                            }
                                            catch (Exception Exsrc)
                                            {
                                                // Releases the checkout so the document is not left
                                                // locked after a failed update.
                                                PWWrappers.aaApi_FreeDocument(folderID, tmpdocID, PWWrappers.aaApi_GetCurrentUserId());
                                                docid = tmpdocID;
                                                moddate = "";
                                                filesize = "";
                                                //log failed
                                                resultLog = new Models.Logger()
                                                {
                                                    Type = Models.LogTypes.Error,
                                                    BrushColor = System.Windows.Media.Brushes.Red,
                                                    message = "    Failed to update file to PW: " + PWPath + @"\" + fileName
                                                };
                                                return false;

                                            }
                                        }
                                        else
                                        {
                                            //free the doc and return false
                                            PWWrappers.aaApi_FreeDocument(folderID, tmpdocID, PWWrappers.aaApi_GetCurrentUserId());
                                            // The checkout succeeded but no local file exists. The
                                            // document was freed above and the update counts as
                                            // failed.
                                            docid = tmpdocID;
                                            moddate = "";
                                            filesize = "";
                                            //log failed
                                            resultLog = new Models.Logger()
                                            {
                                                Type = Models.LogTypes.Error,
                                                BrushColor = System.Windows.Media.Brushes.Red,
                                                message = "    Failed to update file to PW: " + PWPath + @"\" + fileName
                                            };
                                            return false;

                                        }
                                    }
                                    else
                                    {
                                        // The checkout failed, so nothing needs freeing; the
                                        // blocking document's id is still returned.
                                        docid = tmpdocID;
                                        moddate = "";
                                        filesize = "";
                                        //log failed
                                        resultLog = new Models.Logger()
                                        {
                                            Type = Models.LogTypes.Error,
                                            BrushColor = System.Windows.Media.Brushes.Red,
                                            message = "    Failed to update file to PW: " + PWPath + @"\" + fileName
                                        };
                                        //return false
                                        return false;
                                    }
                                }
                                else
                                {
                                    //other file, continue
                                }
                            }
                            else
                            {
                                //continue
                            }
                        }
                    }

                    // A false flag means no same-named document exists, so the else branch creates
                    // one.
                    if (alreadyexistsbuterr)
                    {
                        //return false because something happened
                        docid = -1;
                        moddate = "";
                        filesize = "";
                        //log failed
                        resultLog = new Models.Logger()
                        {
                            Type = Models.LogTypes.Error,
                            BrushColor = System.Windows.Media.Brushes.Red,
                            message = "    Failed to upload file to PW: " + PWPath + @"\" + fileName + " something went wrong"
                        };
                        return false;

                    }
                    else
                    {

                        //create based on the source doc in the pwFolder if not exist file
                        Int32 itemID = -1;
                        Int32 docCategoryID = 0;
                        UInt32 type = 2;
                        StringBuilder extension = new StringBuilder();
                        String tmpext = Path.GetExtension(SourcePath);
                        extension.Append(tmpext);
                        // The extension with its leading dot is mapped to an application id for
                        // the new document.
                        Int32 applicationID = PWWrappers.aaApi_GetFExtensionApplication(extension);
                        Int32 docVersionType = 0;
                        Int32 revisionCode = 0;
                        String sourceFile = SourcePath;
                        String filenamePW = Path.GetFileName(SourcePath);
                        String title = filenamePW;
                        String foreignReference = null;
                        StringBuilder thumbnail = new StringBuilder(2048, 2048);
                        int status = 0;
                        // Created directly under PWFolderID, since the id is given and no path
                        // lookup is needed.
                        Boolean resultPW = PWWrappers.aaApi_CreateDocument(ref itemID, PWFolderID, docCategoryID, 0, 0, applicationID, docVersionType, revisionCode, sourceFile, filenamePW, title, foreignReference, foreignReference, false, type, thumbnail, thumbnail.MaxCapacity, ref status);
                        if (resultPW)
                        {
                            docid = itemID;
                            // Selecting just the new document puts it at row 0 for the reads
                            // below.
                            PWWrappers.aaApi_SelectDocument(PWFolderID, itemID);
                            moddate = PWWrappers.aaApi_GetDocumentStringProperty(40, 0);
                            filesize = PWWrappers.aaApi_GetDocumentNumericProperty(7, 0).ToString();
                            //log success
                            resultLog = new Models.Logger()
                            {
                                Type = Models.LogTypes.Message,
                                BrushColor = System.Windows.Media.Brushes.White,
                                message = "    Uploaded file in PW: " + PWPath + @"\" + fileName
                            };
                            return true;
                        }
                        else
                        {
                            // itemID keeps -1 unless CreateDocument wrote a value before failing.
                            docid = itemID;
                            moddate = "";
                            filesize = "";
                            //log failed
                            resultLog = new Models.Logger()
                            {
                                Type = Models.LogTypes.Error,
                                BrushColor = System.Windows.Media.Brushes.Red,
                                message = "    Failed to upload file to PW: " + PWPath + @"\" + fileName
                            };
                            return false;
                        }
                    }

                }
                else
                {
                    // The folder id could not be turned into a path, so no documents were selected
                    // or changed.
                    docid = -1;
                    moddate = "";
                    filesize = "";
                    //log failed
                    resultLog = new Models.Logger()
                    {
                        Type = Models.LogTypes.Error,
                        BrushColor = System.Windows.Media.Brushes.Red,
                        message = "    Failed to upload file to PW: " + PWPath + @"\" + fileName + ", couldn't find folder"
                    };
                    return false;
                }
            }
            catch (Exception ex)
            {
                // The message uses the folder id and file name, because PWPath may still be
                // unresolved when the exception occurs.
                docid = -1;
                moddate = "";
                filesize = "";
                //log failed
                resultLog = new Models.Logger()
                {
                    Type = Models.LogTypes.Error,
                    BrushColor = System.Windows.Media.Brushes.Red,
                    message = "    Failed to upload file to PW: , to Folder " + PWFolderID.ToString() + " File " + Path.GetFileName(SourcePath) + ", " + ex.Message.ToString()
                };
                return false;
            }
        }
        /// <summary>
        /// Deletes a local file or folder and reports the result through resultLog. A missing
        /// target counts as success, so a repeated call also returns true. ItemTypes.File selects
        /// the file branch; every other item type is handled as a directory.
        /// </summary>
        public static bool deleteLocalItem(String FullPath, Models.ItemTypes itemType, out Models.Logger resultLog)
        {
            if (itemType == Models.ItemTypes.File)
            {
                try
                {
                    // Checking first lets a missing file be logged as already deleted instead of
                    // being treated as an error.
                    if (System.IO.File.Exists(FullPath))
                    {
                        System.IO.File.Delete(FullPath);
                        resultLog = new Models.Logger()
                        {
                            Type = Models.LogTypes.Message,
                            BrushColor = System.Windows.Media.Brushes.White,
                            message = "    Deleted file " + FullPath
                        };
                        return true;
                    }
                    //File already deleted
                    resultLog = new Models.Logger()
                    {
                        Type = Models.LogTypes.Message,
                        BrushColor = System.Windows.Media.Brushes.White,
                        message = "    File was already deleted " + FullPath
                    };
                    // True even though nothing was deleted, because the goal state, no file at
                    // FullPath, already holds.
                    return true;
                }
                catch (Exception ex)
                {
                    resultLog = new Models.Logger()
                    {
                        Type = Models.LogTypes.Error,
                        BrushColor = System.Windows.Media.Brushes.Red,
                        message = "    Failed to delete file " + FullPath + ", Unforseen Error: " + ex.Message.ToString()
                    };
                    // Exceptions from File.Delete, such as a locked file or denied access, end
                    // here as false.
                    return false;
                }
            }
            else
            {
                try
                {
                    if (System.IO.Directory.Exists(FullPath))
                    {
                        // The recursive flag removes the folder with all files and subfolders in
                        // one call.
                        System.IO.Directory.Delete(FullPath, true);
                        resultLog = new Models.Logger()
                        {
                            Type = Models.LogTypes.Message,
                            BrushColor = System.Windows.Media.Brushes.White,
                            message = "    Deleted folder " + FullPath
                        };
                        return true;
                    }
                    //Folder already deleted
                    resultLog = new Models.Logger()
                    {
                        Type = Models.LogTypes.Message,
                        BrushColor = System.Windows.Media.Brushes.White,
                        message = "    Folder was already deleted " + FullPath
                    };
                    // An absent folder counts as deleted and returns true.
                    return true;
                }
                catch (Exception ex)
                {
                    resultLog = new Models.Logger()
                    {
                        Type = Models.LogTypes.Error,
                        BrushColor = System.Windows.Media.Brushes.Red,
                        message = "    Failed to delete folder " + FullPath + ", Unforseen Error: " + ex.Message.ToString()
                    };
                    // Exceptions from the recursive delete, for example when a file inside is in
                    // use, end here as false.
                    return false;
                }
            }
        }
        /// <summary>
        /// Deletes the first document in PWPath's folder whose file name equals passedFileName,
        /// compared case-insensitively. PWPath supplies only the folder, through its directory
        /// part, and the log text; the name matched is passedFileName. A missing folder or document
        /// is reported as success, so the method can be called for items that are already gone.
        /// </summary>
        public static bool deletePWDoc(string PWPath, string passedFileName, out Models.Logger resultLog)
        {
            try
            {
                // Only the directory part of PWPath is used to find the folder.
                Int32 folderID = PWWrappers.aaApi_GetProjectIdByNamePath(Path.GetDirectoryName(PWPath));
                if (folderID > 0)
                {
                    // Selects the folder's documents; rows are then read by index within this
                    // selection.
                    Int32 numDocs = PWWrappers.aaApi_SelectDocumentsByProjectId(folderID);
                    if (numDocs > 0)
                    {
                        for (int i = 0; i <= numDocs - 1; i++)
                        {
                            // Only rows whose numeric property 18 is 0 are compared, as in the
                            // upload methods.
                            if (PWWrappers.aaApi_GetDocumentNumericProperty(18, i) == 0)
                            {
                                //delete the file
                                String file_name_in_pw = PWWrappers.aaApi_GetDocumentStringProperty((int)PWDocProperty.WSDM_VERSIONED_FILE_NAME, i);
                                if (file_name_in_pw.ToUpper() == passedFileName.ToUpper())
                                {

                                    Int32 tmpdocID = PWWrappers.aaApi_GetDocumentNumericProperty((int)PWDocProperty.DM_DOCNUM, i);

                                    // The method returns right after this call, so only the first
                                    // matching row is deleted.
                                    Boolean resultPW = PWWrappers.aaApi_DeleteDocument(8, folderID, tmpdocID);
                                    if (resultPW)
                                    {
                                        resultLog = new Models.Logger()
                                        {
                                            Type = Models.LogTypes.Message,
                                            BrushColor = System.Windows.Media.Brushes.White,
                                            message = "    Deleted File " + PWPath
                                        };
                                        return true;
                                    }
                                    else
                                    {
                                        // The PW error detail and message are read right after the
                                        // failed delete.
                                        String tempPWError = PWWrappers.aaApi_GetLastErrorDetail() + ", " + PWWrappers.aaApi_GetLastErrorMessage();
                                        resultLog = new Models.Logger()
                                        {
                                            Type = Models.LogTypes.Error,
                                            BrushColor = System.Windows.Media.Brushes.Red,
                                            message = "    Failed to delete File " + PWPath + ", " + tempPWError
                                        };
                                        return false;
                                    }

                                }
                                else
                                {
                                    //continue
                                }
                            }
                            else
                            {
                                //continue
                            }
                        }

                        // Every row was checked without a name match, so the document is assumed
                        // to be gone and the call returns true.
                        resultLog = new Models.Logger()
                        {
                            Type = Models.LogTypes.Message,
                            BrushColor = System.Windows.Media.Brushes.White,
                            message = "    Failed to find file " + PWPath + ", Assuming file is already deleted"
                        };
                        return true;
                    }
                    // The folder has no documents selected, which is also reported as already
                    // deleted.
                    resultLog = new Models.Logger()
                    {
                        Type = Models.LogTypes.Message,
                        BrushColor = System.Windows.Media.Brushes.White,
                        message = "    Failed to find file " + PWPath + ", Assuming file is already deleted"
                    };
                    return true;
                }
                // A missing parent folder means the document cannot exist there, so this also
                // returns true.
                resultLog = new Models.Logger()
                {
                    Type = Models.LogTypes.Message,
                    BrushColor = System.Windows.Media.Brushes.White,
                    message = "    Failed to find Parent Folder for " + PWPath + ", Assuming file is already deleted"
                };
                return true;
            }
            catch (Exception ex)
            {
                // Only an exception makes this overload return false without having tried a
                // delete.
                resultLog = new Models.Logger()
                {
                    Type = Models.LogTypes.Error,
                    BrushColor = System.Windows.Media.Brushes.Red,
                    message = "    Failed to delete file " + PWPath + ", Unforseen Error: " + ex.Message.ToString()
                };
                return false;
            }
        }
        /// <summary>
        /// Deletes a document by folder id and document id. It selects the document first to tell
        /// three outcomes apart: 0 means already gone (true), -1 means the selection failed (false,
        /// with the PW error text), and any other count goes on to the delete. passedFileName is
        /// used only in log messages.
        /// </summary>
        public static bool deletePWDoc(int PWFolderID, int PWDocID, string passedFileName, out Models.Logger resultLog)
        {
            try
            {
                // The returned count decides the branch below; it is not the document id.
                Int32 numDocs = PWWrappers.aaApi_SelectDocument(PWFolderID, PWDocID);
                //if doc does not exist then must of been deleted
                if (numDocs == 0)
                {
                    resultLog = new Models.Logger()
                    {
                        Type = Models.LogTypes.Message,
                        BrushColor = System.Windows.Media.Brushes.White,
                        message = "    File already deleted with in folder ID " + PWFolderID.ToString() + " Named: " + passedFileName
                    };
                    // Already deleted counts as success, so a repeated delete does not fail.
                    return true;
                }
                //selecting the document failed, report the error
                else if (numDocs == -1)
                {

                    // Error text is read straight after the failed SelectDocument, before any
                    // other PW call.
                    String tempPWError = PWWrappers.aaApi_GetLastErrorDetail() + ", " + PWWrappers.aaApi_GetLastErrorMessage();
                    resultLog = new Models.Logger()
                    {
                        Type = Models.LogTypes.Error,
                        BrushColor = System.Windows.Media.Brushes.Red,
                        message = "    Failed to delete file with in folder ID " + PWFolderID.ToString() + " Named: " + passedFileName + ", " + tempPWError
                    };
                    return false;
                }
                else
                {
                    // Runs only when the document was found by the selection above.
                    Boolean resultPW = PWWrappers.aaApi_DeleteDocument(8, PWFolderID, PWDocID);
                    if (resultPW)
                    {
                        resultLog = new Models.Logger()
                        {
                            Type = Models.LogTypes.Message,
                            BrushColor = System.Windows.Media.Brushes.White,
                            message = "    Deleted file with in folder ID " + PWFolderID.ToString() + " Named: " + passedFileName
                        };
                        return true;
                    }
                    else
                    {
                        String tempPWError = PWWrappers.aaApi_GetLastErrorDetail() + ", " + PWWrappers.aaApi_GetLastErrorMessage();
                        resultLog = new Models.Logger()
                        {
                            Type = Models.LogTypes.Error,
                            BrushColor = System.Windows.Media.Brushes.Red,
                            message = "    Failed to delete file with in folder ID " + PWFolderID.ToString() + " Named: " + passedFileName + ", " + tempPWError
                        };
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                // The log names the folder id and passedFileName because no path is known in this
                // overload.
                resultLog = new Models.Logger()
                {
                    Type = Models.LogTypes.Error,
                    BrushColor = System.Windows.Media.Brushes.Red,
                    message = "    Failed to delete file with in folder ID " + PWFolderID.ToString() + " Named: " + passedFileName + ", Unforseen Error: " + ex.Message.ToString()
                };
                return false;
            }
        }
        /// <summary>
        /// Deletes the PW folder found by name path. A path that does not resolve to an id above
        /// zero is reported as already deleted and returns true.
        /// </summary>
        public static bool deletePWFolder(string PWFolderPath, out Models.Logger resultLog)
        {
            try
            {
                // Only a result above zero is treated as an existing folder.
                Int32 folderID = PWWrappers.aaApi_GetProjectIdByNamePath(PWFolderPath);
                if (folderID > 0)
                {
                    Int32 numChildProjects = 0;

                    // The bool result alone decides success. numChildProjects is passed by ref to
                    // satisfy the wrapper's signature.
                    Boolean resultPW = PWWrappers.aaApi_DeleteProject(folderID, 0,
                        IntPtr.Zero, IntPtr.Zero, ref numChildProjects);
                    if (resultPW)
                    {
                        resultLog = new Models.Logger()
                        {
                            Type = Models.LogTypes.Message,
                            BrushColor = System.Windows.Media.Brushes.White,
                            message = "    Deleted Folder " + PWFolderPath
                        };
                        return true;
                    }
                    else
                    {
                        // The PW error text is read right after the failed delete and added to the
                        // log.
                        String tempPWError = PWWrappers.aaApi_GetLastErrorDetail() + ", " + PWWrappers.aaApi_GetLastErrorMessage();
                        resultLog = new Models.Logger()
                        {
                            Type = Models.LogTypes.Error,
                            BrushColor = System.Windows.Media.Brushes.Red,
                            message = "    Failed to delete Folder " + PWFolderPath + ", " + tempPWError
                        };
                        return false;
                    }
                }
                else
                {

                    resultLog = new Models.Logger()
                    {
                        Type = Models.LogTypes.Message,
                        BrushColor = System.Windows.Media.Brushes.White,
                        message = "    Failed to find folder " + PWFolderPath + ", Assuming folder is already deleted"
                    };
                    // Treating a missing folder as deleted keeps repeated deletes from failing.
                    return true;
                }
            }
            catch (Exception ex)
            {
                resultLog = new Models.Logger()
                {
                    Type = Models.LogTypes.Error,
                    BrushColor = System.Windows.Media.Brushes.Red,
                    message = "    Failed to delete folder " + PWFolderPath + ", Unforseen Error: " + ex.Message.ToString()
                };
                // An exception during the lookup or the delete ends as false with its message.
                return false;
            }
        }
        /// <summary>
        /// Deletes a PW folder by id. SelectProject must return exactly 1 for the delete to be
        /// tried; any other count, including 0, is treated as already deleted and returns true. The
        /// folder's name path is fetched only for log text.
        /// </summary>
        public static bool deletePWFolder(int PWFolderID, out Models.Logger resultLog)
        {
            try
            {
                // The count of selected projects shows whether the id exists.
                Int32 numFolders = PWWrappers.aaApi_SelectProject(PWFolderID);
                //folder exists
                if (numFolders == 1)
                {
                    char separator = '\\';
                    StringBuilder path = new StringBuilder(1024);
                    String PWPath = "";
                    // Writes the folder's backslash-joined name path into the 1024-character
                    // buffer for the log messages.
                    Boolean resultName = PWWrappers.aaApi_GetProjectNamePath2(PWFolderID, false, separator, path, 1024);
                    if (resultName)
                    {
                        PWPath = path.ToString();
                    }
                    else
                    {
                        // When the path cannot be read, the id itself is shown in the log so the
                        // entry still names the folder.
                        PWPath = PWFolderID.ToString();
                    }
                    Int32 numChildProjects = 0;

                    // Deletes by the given id; the path above only affects the messages.
                    Boolean resultPW = PWWrappers.aaApi_DeleteProject(PWFolderID, 0,
                        IntPtr.Zero, IntPtr.Zero, ref numChildProjects);
                    if (resultPW)
                    {
                        resultLog = new Models.Logger()
                        {
                            Type = Models.LogTypes.Message,
                            BrushColor = System.Windows.Media.Brushes.White,
                            message = "    Deleted Folder " + PWPath
                        };
                        return true;
                    }
                    else
                    {
                        // PW error detail and message are read right after the failed delete.
                        String tempPWError = PWWrappers.aaApi_GetLastErrorDetail() + ", " + PWWrappers.aaApi_GetLastErrorMessage();
                        resultLog = new Models.Logger()
                        {
                            Type = Models.LogTypes.Error,
                            BrushColor = System.Windows.Media.Brushes.Red,
                            message = "    Failed to delete Folder " + PWPath + ", " + tempPWError
                        };
                        return false;
                    }
                }
                else
                {
                    // Any selection count other than 1 ends here as success, without a delete
                    // call.
                    resultLog = new Models.Logger()
                    {
                        Type = Models.LogTypes.Message,
                        BrushColor = System.Windows.Media.Brushes.White,
                        message = "    Failed to find folder with ID " + PWFolderID.ToString() + ", Assuming folder is already deleted"
                    };
                    return true;
                }
            }
            catch (Exception ex)
            {
                // An exception ends as false, and the log names the folder by id because the path
                // may not be known.
                resultLog = new Models.Logger()
                {
                    Type = Models.LogTypes.Error,
                    BrushColor = System.Windows.Media.Brushes.Red,
                    message = "    Failed to delete folder with ID " + PWFolderID.ToString() + ", Unforseen Error: " + ex.Message.ToString()
                };
                return false;
            }
        }
    }
}
