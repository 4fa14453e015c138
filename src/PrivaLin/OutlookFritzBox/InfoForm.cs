using OutlookFritzBoxAddIn;
using System;
using System.Drawing;
using System.Windows.Forms;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace PrivaLin.OutlookFritzBox
{
	public class InfoForm : Form
	{
		Label _copyrightLabel;
		Button _feedbackButton;
		Label _infoFormTitle;
		Button _descriptionButton;
		Button _privacyPolicyButton;
		Label _versionLabel;

		public InfoForm(String title)
		{
			Text = title;
			AutoSize = true;

			HelpButton = true;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;

			Icon = Images.FritzBoxLogo;

			MinimumSize = new Size(288, 205);
			// https://docs.microsoft.com/en-us/dotnet/framework/winforms/advanced/how-to-make-windows-forms-applications-dpi-aware
			AutoScaleMode = AutoScaleMode.Dpi;
			// https://learn.microsoft.com/de-de/dotnet/api/system.windows.forms.form.autosizemode?view=windowsdesktop-8.0
			AutoSizeMode = AutoSizeMode.GrowAndShrink;

			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;

			HelpButtonClicked += (s, e) =>
			{
				// Cancelling suppresses the standard help-cursor mode, so the click opens the help
				// topic directly.
				e.Cancel = true;
				ThisAddIn.ShowHelp("InfoForm");
			};

			var mainTableLayoutPanel = new TableLayoutPanel
			{
				RowCount = 6,
				ColumnCount = 1,
				AutoSize = true,
				Dock = DockStyle.Fill,
				Padding = new Padding(10, 0, 10, 10),
				AutoSizeMode = AutoSizeMode.GrowAndShrink
			};

			// Only the title has an explicit font, bold 12-point Segoe UI; the other controls keep
			// the form default.
			_infoFormTitle = new Label
			{
				AutoSize = true,
				Text = ThisAddIn.Info.Name,
				Font = new Font(new FontFamily("Segoe UI"), 12F, FontStyle.Bold)
			};
			mainTableLayoutPanel.Controls.Add(_infoFormTitle, 0, 0);

			_versionLabel = new Label
			{
				AutoSize = true,
				Text = ThisAddIn.Info.VersionFrom
			};
			mainTableLayoutPanel.Controls.Add(_versionLabel, 0, 1);

			_descriptionButton = new Button
			{
				AutoSize = true,
				Text = SharedStrings.Get("DescriptionButton")
			};
			mainTableLayoutPanel.Controls.Add(_descriptionButton, 0, 2);
			_descriptionButton.Click += (s, e) => ThisAddIn.ShowHelp("OutlookFritzBoxAddIn");

			_privacyPolicyButton = new Button
			{
				AutoSize = true,
				Text = SharedStrings.Get("PrivacyPolicyButton")
			};
			mainTableLayoutPanel.Controls.Add(_privacyPolicyButton, 0, 3);
			_privacyPolicyButton.Click += (s, e) => ThisAddIn.ShowHelp("PrivacyPolicy");

			_feedbackButton = new Button
			{
				AutoSize = true,
				Text = SharedStrings.Get("FeedbackButton")
			};
			mainTableLayoutPanel.Controls.Add(_feedbackButton, 0, 4);
			_feedbackButton.Click += (s, e) => SendFeedbackMail();

			_copyrightLabel = new Label
			{
				AutoSize = true,
				Text = ThisAddIn.Info.Copyright
			};
			mainTableLayoutPanel.Controls.Add(_copyrightLabel, 0, 5);

			Controls.Add(mainTableLayoutPanel);
		}

		/// <summary>
		/// Display(false) opens the mail window without blocking, so the method returns while the
		/// user edits it; nothing is sent from here.
		/// </summary>
		void SendFeedbackMail()
		{
			var app = Globals.ThisAddIn.Application;
			var mail = (Outlook.MailItem)app.CreateItem(Outlook.OlItemType.olMailItem);
			mail.To = "support@feedback.example";
			mail.Subject = "Feedback zur Anwendung";
			mail.Body = "Hallo,\n\nich möchte gerne ein Feedback zur Anwendung geben:\n\n- Was mir gefallen hat:\n- Was verbessert werden könnte:\n\nVielen Dank!";
			mail.Display(false);
		}

	}
}
