// Stand-in for Microsoft Outlook's object model (Microsoft.Office.Interop.Outlook), which does not
// exist outside Windows: plain classes that hold real stores, folders and contacts, with only the
// members the add-in calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlDefaultFolders { olFolderContacts = 10 }

    public enum OlItemType { olMailItem = 0, olContactItem = 2 }

    public class Application
    {
        public NameSpace Session { get; } = new NameSpace();

        public Core.LanguageSettings LanguageSettings { get; } = new Core.LanguageSettings();

        /// <summary>
        /// The namespace type is ignored in this stub, unlike Outlook, which supports only "MAPI".
        /// </summary>
        public NameSpace GetNamespace(string type) => Session;

        public object CreateItem(OlItemType itemType) => Items.Create(itemType);
    }

    public class NameSpace
    {
        public List<Store> Stores { get; } = new List<Store>();

        /// <summary>The stand-in's own record of which folder is the default of each kind.</summary>
        public Dictionary<OlDefaultFolders, Folder> DefaultFolders { get; } = new Dictionary<OlDefaultFolders, Folder>();

        public Folder GetDefaultFolder(OlDefaultFolders folderType) => DefaultFolders[folderType];
    }

    public class Store
    {
        public string DisplayName { get; set; }

        public Folder RootFolder { get; } = new Folder();

        public Folder GetRootFolder() => RootFolder;
    }

    public class Folder
    {
        public string Name { get; set; }
        public string EntryID { get; set; } = Guid.NewGuid().ToString("N");
        public OlItemType DefaultItemType { get; set; } = OlItemType.olContactItem;
        public bool ShowAsOutlookAB { get; set; }
        public List<Folder> Folders { get; } = new List<Folder>();
        public Items Items { get; } = new Items();
    }

    public class Items : IEnumerable
    {
        readonly List<object> _items = new List<object>();

        public object Add(object type)
        {
            var item = Create((OlItemType)type);
            lock (_items) { _items.Add(item); }
            return item;
        }

        internal static object Create(OlItemType itemType) => itemType == OlItemType.olMailItem ? new MailItem() : (object)new ContactItem();

        public IEnumerator GetEnumerator()
        {
            lock (_items) { return _items.ToArray().GetEnumerator(); }
        }
    }

    public class ContactItem
    {
        /// <summary>Raised by Save, so that the host can keep its data file up to date.</summary>
        public static event Action<ContactItem> Saved;

        public string FullName { get; set; }
        public string Title { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string HomeTelephoneNumber { get; set; }
        public string MobileTelephoneNumber { get; set; }
        public string BusinessTelephoneNumber { get; set; }
        public string BusinessFaxNumber { get; set; }
        public string Email1Address { get; set; }

        /// <summary>
        /// Saving here only raises the event and writes nothing to a store, unlike Outlook, which
        /// stores the item in its folder.
        /// </summary>
        public void Save() => Saved?.Invoke(this);
    }

    public class MailItem
    {
        public string To { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }

        /// <summary>Shows the mail in a plain window instead of Outlook's mail editor.</summary>
        public void Display(object modal)
        {
            var form = new Form { Text = Subject, Size = new Size(500, 350) };
            form.Controls.Add(new TextBox { Multiline = true, ReadOnly = true, Dock = DockStyle.Fill, Text = $"To: {To}\r\nSubject: {Subject}\r\n\r\n{Body.Replace("\n", "\r\n")}" });
            if (modal is true) { form.ShowDialog(); } else { form.Show(); }
        }
    }
}
