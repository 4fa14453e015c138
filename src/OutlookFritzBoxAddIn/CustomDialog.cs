/*
 * Shows a modal three-choice prompt with a read-only message and Yes, No and Cancel buttons whose
 * labels the caller supplies. Each button carries its DialogResult, so ShowDialog returns Yes, No
 * or Cancel. Closing the window from its title bar gives Cancel.
 */
using System.Drawing;
using System.Windows.Forms;

namespace OutlookFritzBoxAddIn
{
    public class CustomDialog : Form
    {
        #region Variables

        private Button _cancelButton;
        private TextBox _messageText;
        private Button _noButton;
        private Button _yesButton;

        #endregion

        #region Constructor

        public CustomDialog(string title, string message, string yesButtonText, string noButtonText, string cancelButtonText)
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = Images.FritzBoxLogo;
            MaximizeBox = false;
            MinimizeBox = false;
            Text = title;
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(400, 130);

            // A borderless read-only multiline text box holds the message, so the text wraps
            // within 380 pixels and stays centered.
            _messageText = new TextBox
            {
                Top = 10,
                Margin = new Padding(10),
                Width = 380,
                Height = 40,
                Multiline = true,
                ReadOnly = true,
                Text = message,
                TextAlign = HorizontalAlignment.Center,
                BorderStyle = BorderStyle.None
            };
            Controls.Add(_messageText);

            _yesButton = new Button { Left = 15, Top = 55, Width = 110, Height = 20, Text = yesButtonText, DialogResult = DialogResult.Yes };
            Controls.Add(_yesButton);
            // The button's DialogResult is set on the form before Click fires, so this Close keeps
            // Yes as the result; the other two buttons work the same way.
            _yesButton.Click += (s, e) => { Close(); };
            
            _noButton = new Button { Left = 137, Top = 55, Width = 110, Height = 20, Text = noButtonText, DialogResult = DialogResult.No };
            Controls.Add(_noButton);
            _noButton.Click += (s, e) => { Close(); };
            
            _cancelButton = new Button { Left = 259, Top = 55, Width = 110, Height = 20, Text = cancelButtonText, DialogResult = DialogResult.Cancel };
            Controls.Add(_cancelButton);
            _cancelButton.Click += (s, e) => { Close(); };

            // Focus moves to Yes each time the dialog is activated, so pressing Enter picks Yes.
            Activated += (s, e) => { _yesButton.Focus(); };
        }

        #endregion
    }
}
