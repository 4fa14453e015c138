/*
 * Shows a dialog where the user picks an Outlook contact folder and an XML file, then starts a
 * contact export to that file or an import from it. The constructor builds and wires every
 * control, and its export flag fixes the title, the browse dialog, the default path and which
 * converter runs. The folder list is filled on Load and again on each drop-down, so the
 * all-folders check box only takes effect at the next drop-down. Start shows the process log
 * window, hides this form and runs the conversion on a thread-pool task.
 */
#region using

using System;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;

using Outlook = Microsoft.Office.Interop.Outlook;

#endregion

namespace OutlookFritzBoxAddIn
{
    public class ContactsImExportForm : Form
    {
        #region Control Variables

        private Button _browseButton;
        /// <summary>
        /// Set once in the constructor; true exports to the XML file, false imports from it.
        /// </summary>
        private readonly bool _export;
        private readonly ComboBox _folderComboBox;
        private readonly Label _folderLabel;
        private readonly CheckBox _recognizeTitleCheckBox;
        private readonly CheckBox _showAllContactFoldersCheckBox;
        private readonly Button _startImExportButton;
        private readonly Label _xmlFileLabel;
        private readonly TextBox _xmlFileTextBox;

        #endregion

        #region Constructor

        public ContactsImExportForm(bool export)
        {
            _export = export;
            // The default export location is the Downloads folder under the user profile, joined
            // below with the localized default file name.
            var initialDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
            var defaultFileName = ThisAddIn.GetString("DefaultFileName");

            Text = export ? ThisAddIn.GetString("ExportTitle") : ThisAddIn.GetString("ImportTitle");
            Size = new Size(420, 270);
            Icon = Images.FritzBoxLogo;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            HelpButton = true;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            HelpButtonClicked += (s, e) =>
                                 {
                                     // Do not close and show help dialog
                                     e.Cancel = true;
                                     ThisAddIn.ShowHelp(export ? "ExportDialog" : "ImportDialog");
                                 };

            _folderLabel = new Label { Left = 20, Top = 20, Height = 15, Width = 365, Text = ThisAddIn.GetString("ContactFolderText") };

            // Items are OutlookFolderItem objects whose ToString supplies the shown text; the list
            // is rebuilt on every drop-down.
            _folderComboBox = new ComboBox { Left = 20, Top = 35, Width = 365 };
            _folderComboBox.DropDown += FolderComboBox_DropDown;

            _xmlFileLabel = new Label { Left = 20, Top = 65, Height = 15, Width = 260, Text = ThisAddIn.GetString("XmlFileText") };

            _xmlFileTextBox = new TextBox { Left = 20, Top = 80, Width = 260 };
            // Only export gets a prefilled path; for import the box stays empty until the user
            // browses or types a path.
            if (export)
            {
                _xmlFileTextBox.Text = Path.Combine(initialDirectory, defaultFileName);
            }

            _browseButton = new Button { Left = 290, Top = 78, Width = 95, Text = ThisAddIn.GetString("BrowseButton") };
            _browseButton.Click += (sender, e) =>
                                   {
                                       if (export)
                                       {
                                           // EXPORT: browse for the xml file where the contacts will be exported to
                                           var dlg = new SaveFileDialog
                                                     {
                                                         FileName = defaultFileName,
                                                         InitialDirectory = initialDirectory,
                                                         Filter = ThisAddIn.GetString("BrowseFilter"),
                                                         CheckPathExists = true
                                                     };
                                           // Cancelling the file dialog leaves the current text
                                           // unchanged; the same holds for the import branch.
                                           if (dlg.ShowDialog() == DialogResult.OK)
                                           {
                                               _xmlFileTextBox.Text = dlg.FileName;
                                           }
                                       }
                                       else
                                       {
                                           // IMPORT: browse for the xml file where the contacts will be imported from
                                           var dlg = new OpenFileDialog
                                                     {
                                                         Filter = ThisAddIn.GetString("BrowseFilter"),
                                                         CheckFileExists = true
                                                     };
                                           if (dlg.ShowDialog() == DialogResult.OK)
                                           {
                                               _xmlFileTextBox.Text = dlg.FileName;
                                           }
                                       }
                                   };
            
            // Read only when the list reloads on drop-down, never on form load.
            _showAllContactFoldersCheckBox = new CheckBox
                                             {
                                                 Left = 20,
                                                 Top = 120,
                                                 Width = 370,
                                                 Text = ThisAddIn.GetString("ShowAllContactFoldersCheckBox"),
                                             };
            // Becomes Options.RecognizeTitle when the start button is clicked.
            _recognizeTitleCheckBox = new CheckBox
                                      {
                                          Left = 20,
                                          Top = 150,
                                          Width = 370,
                                          Text = ThisAddIn.GetString("RecognizeTitleCheckBox")
                                      };
            
            _startImExportButton = new Button { Left = 20, Top = 190, Width = 365, Text = export ? ThisAddIn.GetString("StartExportButton") : ThisAddIn.GetString("StartImportButton") };
            _startImExportButton.Click += StartImExportButton_Click;

            Load += ContactsImExportForm_Load;

            Controls.Add(_folderLabel);
            Controls.Add(_folderComboBox);
            Controls.Add(_xmlFileLabel);
            Controls.Add(_xmlFileTextBox);
            Controls.Add(_browseButton);
            Controls.Add(_showAllContactFoldersCheckBox);
            Controls.Add(_recognizeTitleCheckBox);
            Controls.Add(_startImExportButton);
        }

        #endregion

        #region Private Methods

        private void ContactsImExportForm_Load(object sender, EventArgs e)
        {
            // The first fill lists only folders shown as address books, whatever the check box
            // says.
            LoadFolderList(false);
        }

        private void FolderComboBox_DropDown(object sender, EventArgs e)
        {
            LoadFolderList(_showAllContactFoldersCheckBox.Checked);
        }

        /// <summary>
        /// Adds each matching contact folder with its running index and remembers which index to
        /// select. For example, suppose the default folder is reached first at index 0 and the
        /// chosen folder at index 1. The default sets preselectIndex to 0, and the chosen folder
        /// then overrides it with 1. A chosen folder always wins, and the default only fills an
        /// unset slot.
        /// </summary>
        private void LoadFolderList(bool allFolders)
        {
            // get a list of all available contact folders to display in combobox; a folder the user
            // chose is selected again when it is still listed, else the default folder
            var chosenEntryID = (_folderComboBox.SelectedItem as OutlookFolderItem)?.Folder.EntryID;
            // Clearing drops the current selection, which is why the chosen folder's entry ID is
            // read before this line.
            _folderComboBox.Items.Clear();
            var accountSession = ThisAddIn.App.GetNamespace("MAPI");
            // Folders are matched by EntryID, so two folders with the same name stay distinct.
            var defaultFolder = ThisAddIn.App.Session.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderContacts);
            var index = -1;
            var preselectIndex = index;
            foreach (Outlook.Store store in accountSession.Stores)
            {
                var root = (Outlook.Folder)store.GetRootFolder();
                // Only direct children of each store's root are examined; nested contact folders
                // are not listed.
                foreach (Outlook.Folder subFolder in root.Folders)
                {
                    if (subFolder.DefaultItemType == Outlook.OlItemType.olContactItem)
                    {
                        // only add folders with default item type Outlook.OlItemType.olContactItem
                        if (allFolders || subFolder.ShowAsOutlookAB) // all folders or only the ones which are shown as address book
                        {
                            index++;
                            if (subFolder.EntryID == chosenEntryID || (subFolder.EntryID == defaultFolder.EntryID && preselectIndex < 0))
                            {
                                // pre-select the chosen or the default contact folder in combobox later on
                                preselectIndex = index;
                            }

                            var folderItem = new OutlookFolderItem { DisplayName = store.DisplayName + " - " + subFolder.Name, Folder = subFolder };
                            _folderComboBox.Items.Add(folderItem);
                        }
                    }
                }
            }

            // If neither the chosen nor the default folder is listed, nothing is selected and the
            // start button does nothing.
            if (preselectIndex >= 0)
            {
                // pre-select the default contact folder in combobox
                _folderComboBox.SelectedIndex = preselectIndex;
            }
        }

        /// <summary>
        /// Gathers folder, path and options, asks about an existing export file, then hands the
        /// work to a background task.
        /// </summary>
        private void StartImExportButton_Click(object sender, EventArgs e)
        {
            if (_folderComboBox.SelectedItem is OutlookFolderItem folderItem)
            {
                // Each start replaces the process form singleton and records this form as the one
                // to show again when the log window closes.
                var frm = ProcessForm.CreateSingleton(Text, this);
                var xmlPath = _xmlFileTextBox.Text;
                var opt = _recognizeTitleCheckBox.Checked ? Options.RecognizeTitle : Options.None;
                // The prompt appears only for export to an existing file; File.Exists is false for
                // an empty or new path, so those go straight on.
                if (File.Exists(xmlPath) && _export)
                {
                    // ask user what to do (yes = overwrite file, no = merge contacts, cancel = abort)
                    using var dlg = new CustomDialog(Text, ThisAddIn.GetString("OverwriteFilePrompt"), ThisAddIn.GetString("OverwriteFileYes"), ThisAddIn.GetString("OverwriteFileNo"), ThisAddIn.GetString("OverwriteFileCancel"));
                    switch (dlg.ShowDialog())
                    {
                        case DialogResult.Cancel:
                            // Cancel, which is also the result of closing the prompt window,
                            // returns with this form visible and nothing started.
                            return;
                        // Yes leaves opt as it is, which overwrites; No adds Merge, e.g.
                        // RecognizeTitle (2) | Merge (1) gives 3.
                        case DialogResult.No:
                            opt |= Options.Merge;
                            break;
                    }
                }

                frm.Show();
                // The form is only hidden, not closed, so the log window can show it again.
                Visible = false;

                var countryCode = ThisAddIn.SharedSettings.Get<string>("CountryCode");
                var areaCode = ThisAddIn.SharedSettings.Get<string>("AreaCode");
                if (_export)
                {
                    // The task is neither awaited nor observed, so the handler returns at once
                    // while the conversion runs on a thread-pool thread.
                    Task.Run(() => ContactsConverter.Export(folderItem.Folder, xmlPath, countryCode, areaCode, opt));
                }
                else
                {
                    Task.Run(() => ContactsConverter.Import(folderItem.Folder, xmlPath, countryCode, areaCode, opt));
                }
            }
        }

        #endregion Private Methods
    }
}
