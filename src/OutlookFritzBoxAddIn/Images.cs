/*
 * Every property read opens the embedded resource again and builds a new Icon or Bitmap, so each
 * caller gets its own object. The resource name is the namespace, the Images folder and the file
 * name.
 */
using System.Drawing;
using System.IO;

namespace OutlookFritzBoxAddIn
{
    /// <summary>
    /// The add-in's icon and ribbon images, embedded under Images/.
    /// </summary>
    internal static class Images
    {
        internal static Icon FritzBoxLogo => new Icon(Open("FritzBoxLogo.ico"));

        internal static Bitmap ContactsExportToFritzBox => new Bitmap(Open("ContactsExportToFritzBox.png"));

        internal static Bitmap ContactsImportFromFritzBox => new Bitmap(Open("ContactsImportFromFritzBox.png"));

        internal static Bitmap OnlineHelp => new Bitmap(Open("OnlineHelp.png"));

        private static Stream Open(string name) => typeof(Images).Assembly.GetManifestResourceStream("OutlookFritzBoxAddIn.Images." + name);
    }
}
