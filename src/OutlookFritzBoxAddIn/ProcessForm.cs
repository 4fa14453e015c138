/*
 * Provides a log window that import or export work writes to through a static singleton.
 * CreateSingleton must run before LogMessage, because LogMessage goes through the stored instance.
 * Each call replaces both the instance and the form to restore. LogMessage marshals onto the
 * window's UI thread, appends the line and scrolls to it. The close button shows the stored main
 * form again and closes the log window.
 */
using System.Windows.Forms;

namespace OutlookFritzBoxAddIn
{
    public class ProcessForm : Form
    {
        private static Form __mainForm = null;
        private static ProcessForm __singleton = null;
        private Button _closeButton;
        private ListBox _logsListBox;

        public static ProcessForm CreateSingleton(string title, Form mainForm)
        {
            __singleton = new ProcessForm(title);
            __mainForm = mainForm;
            return __singleton;
        }

        /// <summary>
        /// Log a message into log list box displayed by Singleton
        /// </summary>
        /// <param name="message"></param>
        public static void LogMessage(string message)
        {
            // Invoke blocks the calling thread until the UI thread has added the line, and it
            // needs the window handle to exist, so the form must already be shown.
            __singleton.Invoke(new MethodInvoker(() =>
                                                 {
                                                     __singleton._logsListBox.Items.Add(message);
                                                     // Setting TopIndex to the last index scrolls to the
                                                     // newest entry, e.g. with 5 items TopIndex becomes
                                                     // 4.
                                                     __singleton._logsListBox.TopIndex = __singleton._logsListBox.Items.Count - 1;
                                                 }));
        }

        public ProcessForm(string title)
        {
            Text = title;
            Icon = Images.FritzBoxLogo;
            Size = new System.Drawing.Size(400, 300);
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            HelpButton = true;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            HelpButtonClicked += (s, e) =>
                                 {
                                     // Do not close and show help dialog
                                     e.Cancel = true;
                                     ThisAddIn.ShowHelp("ProcessView");
                                 };

            _logsListBox = new ListBox
                           {
                               Dock = DockStyle.Top,
                               Height = 240,
                               HorizontalScrollbar = true
                           };
            Controls.Add(_logsListBox);

            _closeButton = new Button { Text = ThisAddIn.GetString("CloseButton"), Dock = DockStyle.Bottom };
            _closeButton.Click += CloseButton_Click;
            Controls.Add(_closeButton);
        }

        private void CloseButton_Click(object sender, System.EventArgs e)
        {
            // Shows again the form that hid itself when the work started.
            __mainForm.Visible = true;
            Close();
        }
    }
}
