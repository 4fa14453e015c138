/*
 * Pairs an Outlook folder with the text the folder combo box shows for it.
 */
using Outlook = Microsoft.Office.Interop.Outlook;

namespace OutlookFritzBoxAddIn
{
    internal class OutlookFolderItem
    {
        public string DisplayName { get; set; }
        public Outlook.Folder Folder { get; set; }

        public override string ToString() => DisplayName;
    }
}
