/*
 * Shows a modal three-choice prompt with a caller-supplied title, message and button texts, and
 * reports Yes, No or Cancel through ShowDialog. Each button's DialogResult sets the form result,
 * and its Click handler also closes the form. The message fills a borderless, read-only, multiline
 * text box spanning three fixed 160-pixel columns above the buttons.
 */
using OutlookFritzBoxAddIn;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PrivaLin.OutlookFritzBox
{
	public class CustomDialog : Form
	{
		Button _cancelButton;
		TextBox _messageText;
		Button _noButton;
		Button _yesButton;

		public CustomDialog(String title, String message, String yesButtonText, String noButtonText, String cancelButtonText)
		{
			Text = title;
			AutoSize = true;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			Icon = Images.FritzBoxLogo;

			// https://docs.microsoft.com/en-us/dotnet/framework/winforms/advanced/how-to-make-windows-forms-applications-dpi-aware
			AutoScaleMode = AutoScaleMode.Dpi;
			// https://learn.microsoft.com/de-de/dotnet/api/system.windows.forms.form.autosizemode?view=windowsdesktop-8.0
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;

			var mainTableLayoutPanel = new TableLayoutPanel
			{
				Dock = DockStyle.Fill,
				ColumnCount = 3,
				RowCount = 2,
				AutoSize = true,
				AutoSizeMode = AutoSizeMode.GrowAndShrink,
				Padding = new Padding(15)
			};
			mainTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 160));
			mainTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 160));
			mainTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 160));
			// Both rows have fixed heights: 80 pixels for the message and 40 for the buttons.
			mainTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 80));
			mainTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 40));

			_messageText = new TextBox
			{
				Multiline = true,
				ReadOnly = true,
				Text = message,
				Dock = DockStyle.Fill,
				Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top,
				TextAlign = HorizontalAlignment.Center,
				BorderStyle = BorderStyle.None
			};
			// Spanning all three columns centers the message across the full width of the buttons.
			mainTableLayoutPanel.Controls.Add(_messageText, 0, 0);
			mainTableLayoutPanel.SetColumnSpan(_messageText, 3);

			_yesButton = new Button
			{
				Dock = DockStyle.Fill,
				Margin = new Padding(0, 0, 0, 0),
				Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top,
				Text = yesButtonText,
				DialogResult = DialogResult.Yes
			};
			mainTableLayoutPanel.Controls.Add(_yesButton, 0, 1);
			_yesButton.Click += (s, e) => Close();

			_noButton = new Button
			{
				Dock = DockStyle.Fill,
				Margin = new Padding(0, 0, 0, 0),
				Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top,
				Text = noButtonText,
				DialogResult = DialogResult.No
			};
			mainTableLayoutPanel.Controls.Add(_noButton, 1, 1);
			_noButton.Click += (s, e) => Close();

			_cancelButton = new Button
			{
				Dock = DockStyle.Fill,
				Margin = new Padding(0, 0, 0, 0),
				Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top,
				Text = cancelButtonText,
				DialogResult = DialogResult.Cancel
			};
			mainTableLayoutPanel.Controls.Add(_cancelButton, 2, 1);
			_cancelButton.Click += (s, e) => Close();

			Controls.Add(mainTableLayoutPanel);

			// Activated fires whenever the dialog regains focus, so Yes is refocused each time and
			// Enter picks Yes by default.
			Activated += (s, e) => _yesButton.Focus();
		}
	}
}
