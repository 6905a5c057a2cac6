/*
 * Represents one workspace directory row under a datasource: the ProjectWise folder path, its
 * description, the earlier description and name read back from the server, and the configure
 * flags. SetWorkSpace activates the row's datasource and shows the folder picker. It then reads
 * SetUpInfo.xml from the folder's SyncData subfolder to prefill those values. Validation is
 * exposed through IDataErrorInfo and applies only once boolSetup is true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using ODOTPWWrappers;
using ZenlaZa.Commands;
using ZenlaZa.Globals;
using ZenlaZa.Views;
using System.Windows.Input;
using System.Xml;
using System.IO;
using System.Windows.Interop;

namespace ZenlaZa.Models
{
    public class PWWorkSpaceDir : INotifyPropertyChanged, IDataErrorInfo
    {
        private string _strPWWorkSpaceDir;
        private string _strPWWorkspaceDesc;


        private nint _DSHandle;
        private bool _boolSetup = false;

        /// <summary>
        /// Hold the description and workspace name found in an existing SetUpInfo.xml; both stay
        /// empty when none was read.
        /// </summary>
        private string _oldstrPWWorkspaceDesc = "";
        private string _oldstrPWWorkSpaceName = "";
        private bool _boolDontConfigure = false;
        private bool _boolEnableDontConfigure = true;

        // Property change notification handling
        public event PropertyChangedEventHandler PropertyChanged;


        public void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {

                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public PWWorkSpaceDir()
        {
            _strPWWorkSpaceDir = "";
            _strPWWorkspaceDesc = "";
            _DSHandle = new nint();
            _oldstrPWWorkspaceDesc = "";
            _oldstrPWWorkSpaceName = "";
            _boolDontConfigure = false;
            _boolEnableDontConfigure = true;

            SetWorkSpaceCommand = new PWSetWorkSpaceDirCommand(this);
            RemoveWSCommand = new ActionCommand(p => RemoveWSRequested?.Invoke(this, EventArgs.Empty));
        }

        public String strPWWorkSpaceDir
        {
            get { return _strPWWorkSpaceDir; }
            set
            {
                _strPWWorkSpaceDir = value;
                OnPropertyChanged("strPWWorkSpaceDir");
            }

        }

        public String strPWWorkspaceDesc
        {
            get { return _strPWWorkspaceDesc; }
            set
            {
                _strPWWorkspaceDesc = value;
                OnPropertyChanged("strPWWorkspaceDesc");
            }

        }


        public String oldstrPWWorkspaceDesc
        {
            get { return _oldstrPWWorkspaceDesc; }
            set
            {
                _oldstrPWWorkspaceDesc = value;
                OnPropertyChanged("oldstrPWWorkspaceDesc");
            }

        }

        public String oldstrPWWorkSpaceName
        {
            get { return _oldstrPWWorkSpaceName; }
            set
            {
                _oldstrPWWorkSpaceName = value;
                OnPropertyChanged("oldstrPWWorkSpaceName");
            }

        }

        public nint DSHandle
        {
            get { return _DSHandle; }
            set
            {
                _DSHandle = value;
                OnPropertyChanged("DSHandle");
            }

        }

        public bool boolSetup
        {
            get { return _boolSetup; }
            set
            {
                _boolSetup = value;
                OnPropertyChanged("boolSetup");
                // Raising strPWWorkSpaceDir here makes WPF query the IDataErrorInfo indexer again,
                // because that validation depends on boolSetup.
                OnPropertyChanged("strPWWorkSpaceDir");
            }

        }

        public bool boolDontConfigure
        {
            get { return _boolDontConfigure; }
            set
            {
                _boolDontConfigure = value;
                OnPropertyChanged("boolDontConfigure");
            }

        }

        public bool boolEnableDontConfigure
        {
            get { return _boolEnableDontConfigure; }
            set
            {
                // Turning the option off forces boolDontConfigure to false first, so a disabled
                // checkbox can never stay checked.
                if (value == false)
                {
                    //if we are removing the ability to manually set the item, reset the checkbox
                    //ie we are switching to/from admin mode, which means we need configure
                    boolDontConfigure = false;
                }

                _boolEnableDontConfigure = value;
                OnPropertyChanged("boolEnableDontConfigure");
            }

        }

        public ICommand SetWorkSpaceCommand { get; private set; }

        public bool canSetWorkSpace
        {
            get
            {
                return true;
            }
        }


        public ICommand RemoveWSCommand { get; }
        public event EventHandler RemoveWSRequested;

        public void SetWorkSpace()
        {

            // The row's datasource is activated by its handle before the picker opens and before
            // the lookups that follow.
            nint activatedDS = PWWrappers.aaApi_ActivateDatasourceByHandle(DSHandle);

            // The main window's native handle becomes the owner of the picker dialog.
            WindowInteropHelper helper = new WindowInteropHelper(MainWindowView.AppWindow);
            nint WinHandle = helper.Handle;

            string folderselected = GlobalMethods.selectPWFolder(WinHandle, "Select ElviFen Workspace Directory");
            // A cancel leaves the current path and description unchanged.
            if (folderselected != null)
            {
                this.strPWWorkSpaceDir = folderselected;
                getExistingWorkSpaceData();  //Populates some workspace desc...for repeat local installs
            }
        }


        public void getExistingWorkSpaceData()
        {
            // When set by selectPWFolder, strPWWorkSpaceDir ends with a backslash, so this yields
            // e.g. Proj\WS\SyncData.
            string strSyncDataPath = strPWWorkSpaceDir + @"SyncData";
            int SyncDatafolderID = PWWrappers.aaApi_GetProjectIdByNamePath(strSyncDataPath);
            // Selects the folder's documents, and the property reads below address them by index
            // from 0 to count - 1. A count of zero or less skips the loop and leaves every value
            // unchanged.
            int iDocuments = PWWrappers.aaApi_SelectDocumentsByProjectId(SyncDatafolderID);
            bool StopLooping = false;
            if (iDocuments > 0)
            {
                for (int idoc = 0; idoc <= iDocuments - 1; idoc++)
                {
                    string strName = PWWrappers.aaApi_GetDocumentStringProperty((int)PWDocProperty.WSDM_VERSIONED_FILE_NAME, idoc);
                    // File names are compared case-insensitively, so setupinfo.XML also matches.
                    if (strName.ToUpper() == "SetUpInfo.xml".ToUpper())
                    {
                        StopLooping = true;
                        int doc = PWWrappers.aaApi_GetDocumentNumericProperty((int)PWDocProperty.DM_DOCNUM, idoc);

                        StringBuilder sbFileName = new StringBuilder(1024);
                        // The document is copied out to a local file whose path the API writes
                        // into sbFileName. The XML is read only if that file exists.
                        bool success = PWWrappers.aaApi_CopyOutDocument(SyncDatafolderID, doc, null, sbFileName, 1024);
                        //load the infoxml file
                        if (File.Exists(sbFileName.ToString()))
                        {
                            using (XmlReader reader = XmlReader.Create(sbFileName.ToString()))
                            {
                                // Reads the attributes of the first OHDOTCEv02WorkSpaceInfo
                                // element; the do-while visits the first attribute and then each
                                // following one.
                                reader.ReadToFollowing("OHDOTCEv02WorkSpaceInfo");
                                reader.MoveToFirstAttribute();

                                do
                                {
                                    string AttributeName = reader.LocalName;
                                    string AttributeValue = reader.Value;

                                    if (AttributeName.ToUpper() == "Description".ToUpper())
                                    {
                                        // Description fills both the earlier and the editable
                                        // description, while WorkSpaceName is kept only as the
                                        // earlier name.
                                        oldstrPWWorkspaceDesc = AttributeValue;
                                        strPWWorkspaceDesc = AttributeValue;
                                    }
                                    else if (AttributeName.ToUpper() == "WorkSpaceName".ToUpper())
                                    {
                                        oldstrPWWorkSpaceName = AttributeValue;
                                    }
                                }
                                while (reader.MoveToNextAttribute());
                            }
                        }

                        // Only the first matching document is read.
                        break;
                    }
                }
            }
        }

        //Validation functionality
        string IDataErrorInfo.Error
        {
            // No object-level error is reported; all errors are reported per property.
            get { return null; }
        }
        // Indexer for IDataErrorInfo
        string IDataErrorInfo.this[string propertyName]
        {
            get { return GetValidationError(propertyName); }
        }

        // List of validated properties
        static readonly string[] ValidatedProperties =
        {
            "strPWWorkSpaceDir"
        };

        /// <summary>
        /// True when every name in ValidatedProperties passes. A property added to validation needs
        /// an entry both in that array and in the switch of GetValidationError.
        /// </summary>
        public bool IsValid
        {
            get
            {
                // Validate all the bound properties
                foreach (string property in ValidatedProperties)
                {
                    if (GetValidationError(property) != null)
                        return false;
                }
                return true;
            }
        }

        private string GetValidationError(string propertyName)
        {
            string error = null;
            // Properties that are not listed fall through with a null error, meaning valid.
            switch (propertyName)
            {
                case "strPWWorkSpaceDir":
                    error = ValidatePWWSDir();
                    break;
            }

            return error;
        }

        private string ValidatePWWSDir()
        {
            try
            {
                // Until boolSetup is true the directory is never reported as invalid.
                if (boolSetup == true)
                {  //don't validate if this box isn't set up.
                    if (string.IsNullOrWhiteSpace(strPWWorkSpaceDir))
                    {
                        return "Directory cannot be empty.";
                    }
                    else
                    {
                        try
                        {
                            // Only the form of the path is checked, as a file-system path; the
                            // folder is not looked up in ProjectWise.
                            Path.GetFullPath(strPWWorkSpaceDir);
                        }
                        catch
                        {
                            return "Entered directory path is not valid";
                        }
                    }
                }
                return null;
            }
            catch
            {
                // Any unexpected exception during validation is reported as no error.
                return null;
            }


        }

        private void RemoveWS(object p)
        {
            RemoveWSRequested?.Invoke(this, EventArgs.Empty);
        }

    }

}
