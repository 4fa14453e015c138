/*
 * Builds the Outlook session the tests run on and starts the add-in on it the way the host does.
 * Each test calls Start again, which resets the shared settings file and the UI culture. Test
 * parallelization is off for the assembly because these, and the add-in's statics, are shared
 * across tests.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using OutlookFritzBoxAddIn;
using Xunit;

using Outlook = Microsoft.Office.Interop.Outlook;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OutlookFritzBoxAddIn.Tests
{
    /// <summary>
    /// Starts the add-in as Outlook does, on a session of two stores and three contact folders.
    /// </summary>
    internal static class AddIn
    {
        internal static readonly string SettingsFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "OutlookFritzBox", "SharedSettings.json");

        internal static Outlook.Application Start(string culture = "en-US")
        {
            // Deleting the settings file gives every start the same settings, whatever an earlier
            // test saved.
            File.Delete(SettingsFile);
            // The stub's LanguageSettings reports the current UI culture, so this choose the
            // language of the add-in's strings.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
            var app = new Outlook.Application();
            foreach (var (storeName, folders) in new[] { ("Personal", new[] { "Contacts", "Family" }), ("Work", new[] { "Customers" }) })
            {
                var store = new Outlook.Store { DisplayName = storeName };
                foreach (var name in folders)
                {
                    // Family is not shown as an address book, so the export dialog leaves it out.
                    store.RootFolder.Folders.Add(new Outlook.Folder { Name = name, ShowAsOutlookAB = name != "Family" });
                }
                app.Session.Stores.Add(store);
            }
            // The default contacts folder is Work's Customers, which the export dialog preselects.
            app.Session.DefaultFolders[Outlook.OlDefaultFolders.olFolderContacts] = app.Session.Stores[1].RootFolder.Folders[0];
            var addIn = new ThisAddIn(app);
            addIn.ThisAddIn_Startup(addIn, EventArgs.Empty);
            return app;
        }

        internal static Outlook.ContactItem AddContact(Outlook.Folder folder, string fullName)
        {
            var contact = (Outlook.ContactItem)folder.Items.Add(Outlook.OlItemType.olContactItem);
            contact.FullName = fullName;
            return contact;
        }

        /// <summary>
        /// Opens the log window the converter writes to and returns its lines.
        /// </summary>
        internal static ListBox.ObjectCollection OpenLog()
        {
            var form = ProcessForm.CreateSingleton("Log", null);
            form.Show();
            return form.Controls.OfType<ListBox>().Single().Items;
        }
    }
}
