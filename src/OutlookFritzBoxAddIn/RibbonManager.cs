/*
 * Gives Outlook's ribbon its XML layout, button images and click callbacks. GetCustomUI returns a
 * localized ribbon definition from an embedded resource, and GetCustomImage maps button IDs to
 * bitmaps converted for OLE. The export and import callbacks open a non-modal form in the matching
 * mode, and the help callback shows the add-in's help topic.
 */
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

using Microsoft.Office.Core;

namespace OutlookFritzBoxAddIn
{
    [ComVisible(true)]
    public class RibbonManager : IRibbonExtensibility
    {
        #region IRibbonExtensibility Members

        /// <summary>
        /// Unknown control IDs get null, and each call converts the bitmap anew.
        /// </summary>
        public stdole.IPictureDisp GetCustomImage(IRibbonControl control) =>
            control.Id switch
            {
                "btnContactsImport" => PictureConverter.ConvertBitmapToPictureDisp(Images.ContactsImportFromFritzBox),
                "btnOnlineHelp" => PictureConverter.ConvertBitmapToPictureDisp(Images.OnlineHelp),
                "btnContactsExport" => PictureConverter.ConvertBitmapToPictureDisp(Images.ContactsExportToFritzBox),
                _ => null
            };

        public string GetCustomUI(string ribbonID)
        {
            // Only German has its own ribbon, and any other language falls back to English. For
            // example, fr becomes en and the resource ending in -en.xml is read.
            var language = ThisAddIn.OutlookCulture.TwoLetterISOLanguageName;
            if (language != "de")
            {
                language = "en";
            }

            var assembly = Assembly.GetExecutingAssembly();
            var assemblyResource = $"OutlookFritzBoxAddIn.RibbonFritzBoxImportExport-{language}.xml";
            using (var stream = assembly.GetManifestResourceStream(assemblyResource))
            {
                using (var reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        public void OnContactsExportClicked(IRibbonControl control)
        {
            ShowImExportForm(true);
        }

        public void OnContactsImportClicked(IRibbonControl control)
        {
            ShowImExportForm(false);
        }

        public void OnOnlineHelpClicked(IRibbonControl control)
        {
            ThisAddIn.ShowHelp("OutlookFritzBoxAddIn");
        }
        #endregion

        #region Helper Methods

        /// <summary>
        /// Show keeps the form non-modal so Outlook stays usable, and Activate brings it to the
        /// front.
        /// </summary>
        private void ShowImExportForm(bool export)
        {
            var frm = new PrivaLin.OutlookFritzBox.ContactsImExportForm(export);
            frm.Show();
            frm.Activate();
        }

        #endregion
    }
}
