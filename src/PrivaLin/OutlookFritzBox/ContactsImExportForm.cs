/*
 * Builds a dialog that collects an Outlook contacts folder, an XML file path, two option
 * checkboxes and country and area codes, then runs a contacts export to that file or an import
 * from it. The constructor lays the controls out in a seven-row table and wires the events. On
 * Load the folder list is filled and the last saved path, options and codes are restored from
 * shared settings. Opening the folder drop-down rebuilds the list and honours the show-all
 * checkbox. The start button validates the input, saves it back to shared settings, hides this
 * form behind a progress form and runs the converter on a thread-pool task.
 */
using OutlookFritzBoxAddIn;
using Microsoft.Office.Interop.Outlook;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace PrivaLin.OutlookFritzBox
{
	public class ContactsImExportForm : Form
	{
		readonly Label _areaCodeLabel;
		readonly MaskedTextBox _areaCodeTextBox;
		Button _browseButton;
		readonly Label _countryCodeLabel;
		readonly MaskedTextBox _countryCodeTextBox;
		/// <summary>
		/// Chooses between export and import throughout: the title and button texts, the kind of
		/// file dialog, the path check and which converter call runs.
		/// </summary>
		readonly bool _export;
		readonly ComboBox _folderComboBox;
		readonly Label _folderLabel;
		readonly CheckBox _recognizeTitleCheckBox;
		readonly CheckBox _showAllContactFoldersCheckBox;
		readonly Button _startImExportButton;
		readonly Label _xmlFileLabel;
		readonly TextBox _xmlPathTextBox;

		/// <summary>
		/// When export is true, a default path in the user's Downloads folder is filled in. Load
		/// replaces it whenever a non-blank path was saved before.
		/// </summary>
		public ContactsImExportForm(bool export)
		{
			_export = export;

			HelpButton = true;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;
			AutoSize = true;

			Icon = Images.FritzBoxLogo;

			MinimumSize = new Size(569, 271);
			Font = SystemFonts.MessageBoxFont;
			// https://docs.microsoft.com/en-us/dotnet/framework/winforms/advanced/how-to-make-windows-forms-applications-dpi-aware
			AutoScaleMode = AutoScaleMode.Dpi;
			// https://learn.microsoft.com/de-de/dotnet/api/system.windows.forms.form.autosizemode?view=windowsdesktop-8.0
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			FormBorderStyle = FormBorderStyle.FixedDialog;

			Text = export ? SharedStrings.Get("ExportTitle") : SharedStrings.Get("ImportTitle");

			// Only the two captions above the folder box and the path box use this fixed 8-point
			// font in the message-box family; the other labels keep the form font.
			var labelFont = new Font(SystemFonts.MessageBoxFont.FontFamily, 8.0f, FontStyle.Regular);

			var mainTableLayoutPanel = new TableLayoutPanel
			{
				RowCount = 7,
				ColumnCount = 5,
				AutoSize = true,
				Dock = DockStyle.Fill,
				Padding = new Padding(10, 0, 10, 10),
				AutoSizeMode = AutoSizeMode.GrowAndShrink
			};
			// The five percentage columns add up to 100. Row 3 gives columns 0 to 2 to the path
			// box and 3 to 4 to Browse. Row 5 places country label, country box, area label
			// (spanning columns 2 and 3) and area box in these proportions.
			mainTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 35));
			mainTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 15));
			mainTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20));
			mainTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 15));
			mainTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 15));

			mainTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			mainTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			mainTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			mainTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			mainTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			mainTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			// The last row holds the start button at a fixed 40 pixels; every other row sizes to
			// its content.
			mainTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 40));

			_folderLabel = new Label
			{
				Font = labelFont,
				AutoSize = true,
				Margin = new Padding(0, 5, 0, 0),
				TextAlign = ContentAlignment.BottomLeft,
				Anchor = AnchorStyles.Top | AnchorStyles.Left,
				Text = SharedStrings.Get("ContactFolderLabel")
			};
			mainTableLayoutPanel.Controls.Add(_folderLabel, 0, 0);
			mainTableLayoutPanel.SetColumnSpan(_folderLabel, 5);

			_folderComboBox = new ComboBox
			{
				Anchor = AnchorStyles.Left | AnchorStyles.Right
			};
			// The list is rebuilt each time it drops down, so the show-all checkbox takes effect
			// there without a handler of its own.
			_folderComboBox.DropDown += FolderComboBox_DropDown;
			mainTableLayoutPanel.Controls.Add(_folderComboBox, 0, 1);
			mainTableLayoutPanel.SetColumnSpan(_folderComboBox, 5);

			_xmlFileLabel = new Label
			{
				Font = labelFont,
				AutoSize = true,
				Margin = new Padding(0, 5, 0, 0),
				TextAlign = ContentAlignment.BottomLeft,
				Text = SharedStrings.Get("XmlPathLabel")
			};
			mainTableLayoutPanel.Controls.Add(_xmlFileLabel, 0, 2);
			mainTableLayoutPanel.SetColumnSpan(_xmlFileLabel, 5);

			_xmlPathTextBox = new TextBox
			{
				Anchor = AnchorStyles.Left | AnchorStyles.Right
			};
			mainTableLayoutPanel.Controls.Add(_xmlPathTextBox, 0, 3);
			mainTableLayoutPanel.SetColumnSpan(_xmlPathTextBox, 3);
			if (export)
			{
				_xmlPathTextBox.Text = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads", SharedStrings.Get("DefaultFileName"));
			}

			_browseButton = new Button
			{
				Dock = DockStyle.Fill,
				Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
				Text = SharedStrings.Get("BrowseButton")
			};
			_browseButton.Click += BrowseButton_Click;
			mainTableLayoutPanel.Controls.Add(_browseButton, 3, 3);
			mainTableLayoutPanel.SetColumnSpan(_browseButton, 2);

			_showAllContactFoldersCheckBox = new CheckBox
			{
				AutoSize = true,
				Margin = new Padding(4, 10, 0, 10),
				Text = SharedStrings.Get("ShowAllContactFoldersCheckBox")
			};
			mainTableLayoutPanel.Controls.Add(_showAllContactFoldersCheckBox, 0, 4);
			mainTableLayoutPanel.SetColumnSpan(_showAllContactFoldersCheckBox, 2);

			// Checked here is only the initial state; Load overwrites it from the saved options.
			_recognizeTitleCheckBox = new CheckBox
			{
				Checked = true,
				AutoSize = true,
				Margin = new Padding(4, 10, 0, 10),
				Text = SharedStrings.Get("RecognizeTitleCheckBox")
			};
			mainTableLayoutPanel.Controls.Add(_recognizeTitleCheckBox, 2, 4);
			mainTableLayoutPanel.SetColumnSpan(_recognizeTitleCheckBox, 3);

			_countryCodeLabel = new Label
			{
				AutoSize = true,
				Margin = new Padding(4, 0, 0, 10),
				Text = SharedStrings.Get("CountryCodeLabel")
			};
			mainTableLayoutPanel.Controls.Add(_countryCodeLabel, 0, 5);

			// The masks accept digits only: at most three for the country code and four for the
			// area code.
			_countryCodeTextBox = new MaskedTextBox
			{
				Mask = "000",
				Width = 40,
				Anchor = AnchorStyles.Right,
				Margin = new Padding(0, 0, 4, 10)
			};
			mainTableLayoutPanel.Controls.Add(_countryCodeTextBox, 1, 5);

			_areaCodeLabel = new Label
			{
				AutoSize = true,
				Anchor = AnchorStyles.Right,
				Margin = new Padding(4, 0, 0, 10),
				Text = SharedStrings.Get("AreaCodeLabel")
			};
			mainTableLayoutPanel.Controls.Add(_areaCodeLabel, 2, 5);
			mainTableLayoutPanel.SetColumnSpan(_areaCodeLabel, 2);

			_areaCodeTextBox = new MaskedTextBox
			{
				Mask = "0000",
				Width = 50,
				Margin = new Padding(0, 0, 4, 10),
				Anchor = AnchorStyles.Right
			};
			mainTableLayoutPanel.Controls.Add(_areaCodeTextBox, 4, 5);

			_startImExportButton = new Button
			{
				Text = export ? SharedStrings.Get("StartExportButton") : SharedStrings.Get("StartImportButton"),
				Dock = DockStyle.Fill
			};
			_startImExportButton.Click += StartImExportButton_Click;
			mainTableLayoutPanel.Controls.Add(_startImExportButton, 0, 6);
			mainTableLayoutPanel.SetColumnSpan(_startImExportButton, 5);

			Controls.Add(mainTableLayoutPanel);

			HelpButtonClicked += (s, e) =>
			{
				// Cancelling the event suppresses the standard help-cursor mode, so one click
				// opens the help topic for the current variant.
				e.Cancel = true;
				ThisAddIn.ShowHelp(export ? "ExportForm" : "ImportForm");
			};

			Load += ContactsImExportForm_Load;
		}

		/// <summary>
		/// Export uses a save dialog that starts in Downloads with the default file name; import
		/// uses an open dialog that only accepts existing files. The path box changes only when the
		/// user confirms with OK, so cancelling keeps the current path.
		/// </summary>
		void BrowseButton_Click(Object sender, EventArgs e)
		{
			if (_export)
			{
				var downloadsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
				var fileName = SharedStrings.Get("DefaultFileName");
				var saveFileDialog = new SaveFileDialog
				{
					FileName = fileName,
					InitialDirectory = downloadsPath,
					Filter = SharedStrings.Get("BrowseFilter"),
					CheckPathExists = true
				};
				if (saveFileDialog.ShowDialog() == DialogResult.OK)
				{
					_xmlPathTextBox.Text = saveFileDialog.FileName;
				}
			}
			else
			{
				var openFileDialog = new OpenFileDialog
				{
					Filter = SharedStrings.Get("BrowseFilter"),
					CheckFileExists = true
				};
				if (openFileDialog.ShowDialog() == DialogResult.OK)
				{
					_xmlPathTextBox.Text = openFileDialog.FileName;
				}
			}
		}

		void ContactsImExportForm_Load(object sender, EventArgs e)
		{
			// The first fill passes false, so it lists address-book folders only, even when the
			// saved options turn show-all on. The restored checkbox takes effect at the next
			// drop-down.
			LoadFolderList(false);

			var xmlPath = ThisAddIn.SharedSettings.Get<string>("XmlPath");
			if (!string.IsNullOrWhiteSpace(xmlPath))
			{
				_xmlPathTextBox.Text = xmlPath;
			}

			// Both checkboxes are set from the saved flags, so they are cleared when a flag is
			// absent.
			var options = ThisAddIn.SharedSettings.Get<Options>("Options");
			_showAllContactFoldersCheckBox.Checked = options.HasFlag(Options.ShowAllContactsFolder);
			_recognizeTitleCheckBox.Checked = options.HasFlag(Options.RecognizeTitle);

			_countryCodeTextBox.Text = ThisAddIn.SharedSettings.Get<string>("CountryCode");
			_areaCodeTextBox.Text = ThisAddIn.SharedSettings.Get<string>("AreaCode");
		}

		void FolderComboBox_DropDown(Object sender, EventArgs e)
		{
			LoadFolderList(_showAllContactFoldersCheckBox.Checked);
		}

		/// <summary>
		/// Only direct children of each store root are listed, not nested folders. The folder chosen
		/// before, else the default contacts folder, is preselected when it appears; otherwise
		/// nothing is selected and the start button refuses to run.
		/// </summary>
		void LoadFolderList(Boolean allFolders)
		{
			// Clearing also drops the current selection; a folder the user chose is selected again
			// when it is still listed, else the default folder.
			var chosenEntryID = (_folderComboBox.SelectedItem as OutlookFolderItem)?.Folder.EntryID;
			_folderComboBox.Items.Clear();
			var ns = ThisAddIn.App.GetNamespace("MAPI");
			var defaultFolder = ThisAddIn.App.Session.GetDefaultFolder(OlDefaultFolders.olFolderContacts);

			// index counts only the folders actually added, so it matches their position in the
			// combo box.
			int index = -1;
			int selectedIndex = -1;
			foreach (Store store in ns.Stores)
			{
				var rootFolder = store.GetRootFolder() as Folder;
				foreach (Folder folder in rootFolder.Folders)
				{
					// A folder is kept when its default item type is contacts and either
					// allFolders is set or the folder is shown as an Outlook address book.
					if (folder.DefaultItemType == OlItemType.olContactItem && (allFolders || folder.ShowAsOutlookAB))
					{
						index++;
						// The chosen folder wins over the default. The default claims
						// selectedIndex only while it is still -1, and a later match on
						// chosenEntryID overwrites it. Example: default at index 0 and chosen at
						// index 2 gives 0, then 2.
						if (folder.EntryID == chosenEntryID || (folder.EntryID == defaultFolder.EntryID && selectedIndex < 0))
						{
							selectedIndex = index;
						}
						var folderItem = new OutlookFolderItem
						{
							DisplayName = store.DisplayName + " - " + folder.Name,
							Folder = folder
						};
						_folderComboBox.Items.Add(folderItem);
					}
				}
			}
			if (selectedIndex >= 0)
			{
				_folderComboBox.SelectedIndex = selectedIndex;
			}
		}

		/// <summary>
		/// The checks run in a fixed order (license, folder, path, country code, area code), and
		/// the first failure shows a message and returns. Several failures also move focus to the
		/// control to correct.
		/// </summary>
		void StartImExportButton_Click(Object sender, EventArgs e)
		{
			if (!ThisAddIn.SharedSettings.CheckLicense())
			{
				MessageBox.Show(SharedStrings.Get("NotLicensedMessage"));
				return;
			}
			var folderItem = _folderComboBox.SelectedItem as OutlookFolderItem;
			if (folderItem == null)
			{
				MessageBox.Show(SharedStrings.Get("InvalidOutlookContactFolderMessage"));
				return;
			}

			var xmlPath = _xmlPathTextBox.Text;

			if (_export)
			{
				if (string.IsNullOrWhiteSpace(xmlPath))
				{
					MessageBox.Show($"{SharedStrings.Get("InvalidXmlOutputPath")} {SharedStrings.Get("EnterOrSelectValidFilePath")}");
					_browseButton.Focus();
					return;
				}
			}
			else
			{
				// Import needs an existing file, while export only needs a non-blank path; an
				// existing export target is handled by the overwrite prompt below.
				if (string.IsNullOrWhiteSpace(xmlPath) || !File.Exists(xmlPath))
				{
					MessageBox.Show($"{SharedStrings.Get("InvalidXmlInputPath")} {SharedStrings.Get("EnterOrSelectValidFilePath")}");
					_browseButton.Focus();
					return;
				}
			}

			var countryCode = _countryCodeTextBox.Text.Trim();
			if (string.IsNullOrEmpty(countryCode))
			{
				MessageBox.Show(SharedStrings.Get("EnterCountryCodeMessage"));
				_countryCodeTextBox.Focus();
				return;
			}

			var areaCode = _areaCodeTextBox.Text.Trim();
			if (string.IsNullOrEmpty(areaCode))
			{
				MessageBox.Show(SharedStrings.Get("EnterAreaCodeMessage"));
				_areaCodeTextBox.Focus();
				return;
			}

			var opt = Options.None;
			if (_showAllContactFoldersCheckBox.Checked)
			{
				opt |= Options.ShowAllContactsFolder;
			}
			if (_recognizeTitleCheckBox.Checked)
			{
				opt |= Options.RecognizeTitle;
			}

			// The values are saved before the overwrite prompt, so they persist even if the user
			// then cancels.
			ThisAddIn.SharedSettings.Set("XmlPath", xmlPath);
			ThisAddIn.SharedSettings.Set("Options", opt);
			ThisAddIn.SharedSettings.Set("CountryCode", countryCode);
			ThisAddIn.SharedSettings.Set("AreaCode", areaCode);

			var logForm = ProcessForm.CreateSingleton(Text, this);

			// Yes keeps the options unchanged, No adds Merge, and Cancel returns with this form
			// still visible and the progress form not shown.
			if (File.Exists(xmlPath) && _export)
			{
				using var customDialog = new CustomDialog(Text, SharedStrings.Get("OverwriteFilePrompt"), SharedStrings.Get("OverwriteFileYes"), SharedStrings.Get("OverwriteFileNo"), SharedStrings.Get("OverwriteFileCancel"));
				var dialogResult = customDialog.ShowDialog();
				if (dialogResult == DialogResult.Cancel)
				{
					return;
				}
				else if (dialogResult == DialogResult.No)
				{
					opt |= Options.Merge;
				}
			}

			logForm.Show();
			// The form is only hidden here, not closed.
			Visible = false;

			if (_export)
			{
				// The task is not awaited: the handler returns at once while the conversion runs
				// on a thread-pool thread with the values captured above.
				Task.Run(() => ContactsConverter.Export(folderItem.Folder, xmlPath, countryCode, areaCode, opt));
			}
			else
			{
				Task.Run(() => ContactsConverter.Import(folderItem.Folder, xmlPath, countryCode, areaCode, opt));
			}
		}
	}
}
