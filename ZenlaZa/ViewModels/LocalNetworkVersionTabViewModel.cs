/*
 * Holds the settings of one local or network workspace and checks the one field the install needs.
 * The folder path gets a trailing backslash as it is set, whether by binding or by the folder
 * picker. IDataErrorInfo reports its validation message to the view, and IsValid lets the main
 * view model reject or skip the entry. Removal is not done here: the remove command only raises
 * RemoveWSRequested for the owning list to act on.
 */
using ZenlaZa.Commands;
using ZenlaZa.interfaces;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Input;

namespace ZenlaZa.ViewModels
{
    /// <summary>
    /// One local or network workspace, a sub tab of the "Local or Network Setup" tab
    /// </summary>
    public class LocalNetworkVersionTabViewModel : Tab, INotifyPropertyChanged, IDataErrorInfo
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        // --- fields

        private string _name = "";
        /// <summary>
        /// Stays empty unless something assigns the description read from an existing setup file.
        /// The install step compares it with name to decide whether that file's Description
        /// attribute must be rewritten.
        /// </summary>
        private string _oldName = "";
        private string _strWorkSpaceDir = "";
        private string _strWorkSetCFGDir = "";
        private string _strCustomConfigDir = "";
        private bool _boolDontConfigure = false;

        // -- constructors
        public LocalNetworkVersionTabViewModel(string name)
        {
            // Sets the base tab's Name and also the description field. The field is written
            // directly, so no change notification is raised during construction.
            this.Name = name;
            _name = name;

            SetWorkSpaceCommand = new ActionCommand(p => SetWorkSpace());
            // The command has no logic of its own. The null-conditional call makes it do nothing
            // when no list has subscribed.
            RemoveWSCommand = new ActionCommand(p => RemoveWSRequested?.Invoke(this, EventArgs.Empty));
        }

        // --- properties

        /// <summary>
        /// Description of the workspace
        /// </summary>
        public string name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("name");
            }
        }

        /// <summary>
        /// Description found in the SetUpInfo.xml of an existing workspace
        /// </summary>
        public string oldName
        {
            get { return _oldName; }
            set
            {
                _oldName = value;
                OnPropertyChanged("oldName");
            }
        }

        /// <summary>
        /// Workspace folder, always ends with \
        /// </summary>
        public string strWorkSpaceDir
        {
            get { return _strWorkSpaceDir; }
            set
            {
                // Empty or whitespace values are stored unchanged so that validation can report
                // them. Any other value gets a trailing backslash: C:\Work becomes C:\Work\, while
                // C:\Work\ stays as it is.
                if (!string.IsNullOrWhiteSpace(value) && !value.EndsWith(@"\"))
                {
                    value = value + @"\";
                }
                _strWorkSpaceDir = value;
                OnPropertyChanged("strWorkSpaceDir");
            }
        }

        public string strWorkSetCFGDir
        {
            get { return _strWorkSetCFGDir; }
            set
            {
                _strWorkSetCFGDir = value;
                OnPropertyChanged("strWorkSetCFGDir");
            }
        }

        public string strCustomConfigDir
        {
            get { return _strCustomConfigDir; }
            set
            {
                _strCustomConfigDir = value;
                OnPropertyChanged("strCustomConfigDir");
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

        public ICommand SetWorkSpaceCommand { get; private set; }

        public ICommand RemoveWSCommand { get; }
        public event EventHandler RemoveWSRequested;

        // --- methods

        /// <summary>
        /// Lets the user pick the workspace folder
        /// </summary>
        public void SetWorkSpace()
        {
            using (System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog())
            {
                dlg.Description = "Select ElviFen Workspace Directory";
                // Only an OK result changes the folder. Cancelling keeps the previous value and
                // its validation state.
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    this.strWorkSpaceDir = dlg.SelectedPath;
                }
            }
        }

        //Validation functionality
        string IDataErrorInfo.Error
        {
            // No object-level error is reported. All messages come from the indexer, one property
            // at a time.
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
            "strWorkSpaceDir"
        };

        /// <summary>
        /// Runs the same checks the view sees for every listed property and stops at the first
        /// message. An empty or unparsable workspace folder therefore makes the whole entry
        /// invalid.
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
            // A property without a case returns null, which IDataErrorInfo treats as valid.
            switch (propertyName)
            {
                case "strWorkSpaceDir":
                    error = ValidateWSDir();
                    break;
            }

            return error;
        }

        private string ValidateWSDir()
        {
            if (string.IsNullOrWhiteSpace(strWorkSpaceDir))
            {
                return "Directory cannot be empty.";
            }
            try
            {
                // The returned path is discarded. The call is made only because it throws on paths
                // it cannot parse, such as ones with illegal characters.
                Path.GetFullPath(strWorkSpaceDir);
            }
            catch
            {
                return "Entered directory path is not valid";
            }
            return null;
        }
    }
}
