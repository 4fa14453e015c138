/*
 * Runs Export and Import on Personal's Contacts folder against a temporary copy of a two-contact
 * phone book. The tests check the resulting contacts and the lines of the log window, which are in
 * English because Start uses en-US.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

using Xunit;

using Outlook = Microsoft.Office.Interop.Outlook;

namespace OutlookFritzBoxAddIn.Tests
{
    public class ContactsConverterTests
    {
        /// <summary>
        /// Hans has home and fax numbers and an e-mail address, while Erika has only a mobile
        /// number. None of the numbers carries a country code.
        /// </summary>
        private const string PhoneBook = @"<?xml version=""1.0"" encoding=""utf-8""?>
<phonebooks><phonebook><contact><category>0</category><person><realName>Dr. Hans Meier</realName></person><telephony nid=""2""><number type=""home"" prio=""1"" id=""0"">089 1234567</number><number type=""fax_work"" prio=""1"" id=""3"">089 7654321</number></telephony><services nid=""1""><email classifier=""private"" id=""0"">hans@meier.example</email></services></contact><contact><category>0</category><person><realName>Erika Muster</realName></person><telephony nid=""1""><number type=""mobile"" prio=""1"" id=""1"">0171 2345678</number></telephony><services /></contact></phonebook></phonebooks>";

        /// <summary>
        /// Starts the add-in, writes the phone book to a file and opens the log window.
        /// </summary>
        private static (Outlook.Folder Folder, string XmlPath, ListBox.ObjectCollection Log) Prepare()
        {
            var folder = AddIn.Start().Session.Stores[0].RootFolder.Folders[0];
            var xmlPath = Path.GetTempFileName();
            File.WriteAllText(xmlPath, PhoneBook);
            return (folder, xmlPath, AddIn.OpenLog());
        }

        [Fact]
        public void ExportWritesTheFolderAndMergesWithTheFile()
        {
            var (folder, xmlPath, log) = Prepare();
            var hans = AddIn.AddContact(folder, "Dr. Hans Meier");
            hans.MobileTelephoneNumber = "0160 111222";
            hans.BusinessTelephoneNumber = "12-34";
            AddIn.AddContact(folder, "Otto Normal").BusinessTelephoneNumber = "(030) 98-76-54";

            // Hans is in both the file and the folder, Otto only in the folder and Erika only in
            // the file, so Merge must end with all three.
            ContactsConverter.Export(folder, xmlPath, "49", "89", Options.Merge);

            var contacts = XDocument.Load(xmlPath).Descendants("contact").ToDictionary(c => (string)c.Element("person").Element("realName"), c => c.Descendants("number").ToDictionary(n => (string)n.Attribute("type"), n => n.Value));
            Assert.Equal(new[] { "Dr. Hans Meier", "Erika Muster", "Otto Normal" }, contacts.Keys);
            Assert.Equal("+49 89 1234567", contacts["Dr. Hans Meier"]["home"]);
            Assert.Equal("+49 160 111222", contacts["Dr. Hans Meier"]["mobile"]);
            // '12-34' has four digits, too few for codes, so only the separator is removed, as the
            // logged warning says.
            Assert.Equal("1234", contacts["Dr. Hans Meier"]["work"]);
            Assert.Equal("+49 89 7654321", contacts["Dr. Hans Meier"]["fax_work"]);
            // '(030) 98-76-54' loses its brackets and the leading 0 of the area code, and its
            // dashes become spaces.
            Assert.Equal("+49 30 98 76 54", contacts["Otto Normal"]["work"]);
            Assert.Contains("Warning: Dr. Hans Meier: the Work number \"12-34\" has fewer than 5 digits and is kept without codes.", log.Cast<string>());
            Assert.Contains("0003 -> Otto Normal ", log.Cast<string>());
            Assert.Equal("3 contacts stored.", log[log.Count - 1]);
        }

        [Fact]
        public void ImportAddsNewContactsAndUpdatesTheSameName()
        {
            var (folder, xmlPath, log) = Prepare();
            var hans = AddIn.AddContact(folder, "Dr. Hans Meier");
            hans.HomeTelephoneNumber = "old";
            hans.MobileTelephoneNumber = "0160 111222";

            // Import reads the file whatever the options. Here the only option is that the name is
            // split into title, first and last name.
            ContactsConverter.Import(folder, xmlPath, "49", "89", Options.RecognizeTitle);

            var contacts = folder.Items.Cast<Outlook.ContactItem>().ToList();
            Assert.Equal(2, contacts.Count);
            // Hans is updated in place as the same item object, and Erika is added after him.
            Assert.Same(hans, contacts[0]);
            Assert.Equal(("+49 89 1234567", "0160 111222", "+49 89 7654321", "hans@meier.example"), (hans.HomeTelephoneNumber, hans.MobileTelephoneNumber, hans.BusinessFaxNumber, hans.Email1Address));
            Assert.Equal(("Dr.", "Hans", "Meier"), (hans.Title, hans.FirstName, hans.LastName));
            var erika = contacts[1];
            Assert.Equal(("Erika Muster", "+49 171 2345678"), (erika.FullName, erika.MobileTelephoneNumber));
            // A contact matched to a folder item is logged with '<>', one read only from the file
            // with '<-'. No warnings occur.
            Assert.Equal(new[] { "0001 <> Dr. Hans Meier", "0002 <- Erika Muster", "2 contacts stored." }, log.Cast<string>());
        }

        [Fact]
        public void AFileThatCannotBeReadEndsInALoggedError()
        {
            var app = AddIn.Start();
            var log = AddIn.OpenLog();

            // The path's directory does not exist, so loading throws. Import catches it, and the
            // test sees a single logged line instead of an exception.
            ContactsConverter.Import(app.Session.Stores[0].RootFolder.Folders[0], "/nonexistent/phonebook.xml", "49", "89", Options.None);

            Assert.StartsWith("Error: ", Assert.Single(log.Cast<string>()));
        }
    }
}
