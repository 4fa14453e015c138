// Stand-in for Microsoft Outlook as the add-in's host, which does not run outside Windows: it reads
// its stores, folders and contacts from a data file, loads the add-in as Outlook's add-in runtime
// does and shows the add-in's ribbon buttons in one window. Saved contacts go back to the file.
using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using OutlookFritzBoxAddIn;

using Button = System.Windows.Forms.Button;

namespace OutlookHost
{
    internal static class Program
    {
        private static readonly string[] __contactFields = { "FullName", "Title", "FirstName", "LastName", "HomeTelephoneNumber", "MobileTelephoneNumber", "BusinessTelephoneNumber", "BusinessFaxNumber", "Email1Address" };

        [STAThread]
        private static void Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: mono OutlookHost.exe DATAFILE.xml");
                Environment.Exit(2);
            }
            var dataFile = args[0];
            var app = Load(XDocument.Load(dataFile));
            // Each saved contact rewrites the whole data file from the session, while Outlook
            // stores only the item saved.
            ContactItem.Saved += contact => { lock (app) { Save(app).Save(dataFile); } };

            var addIn = new ThisAddIn(app);
            addIn.ThisAddIn_Startup(addIn, EventArgs.Empty);
            var ribbon = addIn.CreateRibbonExtensibilityObject();
            var customUI = XDocument.Parse(ribbon.GetCustomUI("Microsoft.Outlook.Explorer"));

            System.Windows.Forms.Application.EnableVisualStyles();
            var window = new Form { Text = "Outlook", Width = 480, Height = 140 };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Fill, Padding = new Padding(10) };
            // Only each button's id, label and onAction are used. The getImage callback is never
            // called, whereas Office calls it to draw the button.
            foreach (var element in customUI.Descendants().Where(e => e.Name.LocalName == "button"))
            {
                var control = new RibbonControl((string)element.Attribute("id"));
                var callback = ribbon.GetType().GetMethod((string)element.Attribute("onAction"));
                var button = new Button { Text = (string)element.Attribute("label"), Name = control.Id, AutoSize = true, Height = 60 };
                button.Click += (s, e) => callback.Invoke(ribbon, new object[] { control });
                buttons.Controls.Add(button);
            }
            window.Controls.Add(buttons);
            System.Windows.Forms.Application.Run(window);
        }

        /// <summary>
        /// Builds the Outlook session from the data file: stores, their contact folders and
        /// contacts.
        /// </summary>
        private static Microsoft.Office.Interop.Outlook.Application Load(XDocument data)
        {
            var app = new Microsoft.Office.Interop.Outlook.Application();
            foreach (var storeElement in data.Root.Elements("store"))
            {
                var store = new Store { DisplayName = (string)storeElement.Attribute("name") };
                foreach (var folderElement in storeElement.Elements("folder"))
                {
                    var folder = new Folder { Name = (string)folderElement.Attribute("name"), ShowAsOutlookAB = (bool?)folderElement.Attribute("addressBook") ?? false };
                    if ((bool?)folderElement.Attribute("default") == true)
                    {
                        app.Session.DefaultFolders[OlDefaultFolders.olFolderContacts] = folder;
                    }
                    foreach (var contactElement in folderElement.Elements("contact"))
                    {
                        var contact = (ContactItem)folder.Items.Add(OlItemType.olContactItem);
                        foreach (var field in __contactFields)
                        {
                            typeof(ContactItem).GetProperty(field).SetValue(contact, (string)contactElement.Attribute(field));
                        }
                    }
                    store.RootFolder.Folders.Add(folder);
                }
                app.Session.Stores.Add(store);
            }
            return app;
        }

        /// <summary>
        /// The data file's form of the session, written back after each saved contact.
        /// </summary>
        private static XDocument Save(Microsoft.Office.Interop.Outlook.Application app)
        {
            app.Session.DefaultFolders.TryGetValue(OlDefaultFolders.olFolderContacts, out var defaultFolder);
            XElement ContactElement(ContactItem contact) =>
                new XElement("contact", __contactFields
                    .Select(field => new XAttribute(field, (string)typeof(ContactItem).GetProperty(field).GetValue(contact) ?? ""))
                    .Where(attribute => attribute.Value != ""));
            XElement FolderElement(Folder folder) =>
                new XElement("folder",
                    new XAttribute("name", folder.Name),
                    new XAttribute("addressBook", folder.ShowAsOutlookAB),
                    folder == defaultFolder ? new XAttribute("default", true) : null,
                    folder.Items.OfType<ContactItem>().Select(ContactElement));
            return new XDocument(new XElement("outlook", app.Session.Stores.Select(store =>
                new XElement("store", new XAttribute("name", store.DisplayName), store.RootFolder.Folders.Select(FolderElement)))));
        }

        /// <summary>
        /// The ribbon control Outlook hands to a callback: the button's id.
        /// </summary>
        private class RibbonControl : IRibbonControl
        {
            public RibbonControl(string id) => Id = id;

            public string Id { get; }
        }
    }
}
