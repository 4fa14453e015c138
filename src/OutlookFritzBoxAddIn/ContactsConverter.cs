/*
 * Export fills one dictionary keyed by full name, first from the file under Merge and then from
 * the folder, normalizing each number with the country and area codes, and writes it back to the
 * file. Import seeds the dictionary with the folder's contacts, each tied to its Outlook item, and
 * passes it to LoadContactsFromXmlFile. It then writes every entry that holds data into the tied
 * item, or into a new one. Both methods log through Log and turn any exception into a logged error
 * instead of throwing.
 */
using System;
using System.Collections.Generic;

using PrivaLin.OutlookFritzBox;

using Outlook = Microsoft.Office.Interop.Outlook;

namespace OutlookFritzBoxAddIn
{
    /// <summary>
    /// Converts between an Outlook contact folder and a FritzBox phone-book XML file. Called on a
    /// background task; every line goes to the log window.
    /// </summary>
    internal static class ContactsConverter
    {
        /// <summary>
        /// Writes the folder's contacts to the file, one entry per full name; with Merge the
        /// contacts already in the file stay.
        /// </summary>
        internal static void Export(Outlook.Folder folder, string xmlPath, string countryCode, string areaCode, Options options)
        {
            try
            {
                // Keyed and ordered by full name, so a name found more than once ends in a single
                // entry.
                var contacts = new SortedDictionary<string, FritzBoxContact>();
                // Under Merge the file's entries are read first and become the base that the
                // folder's contacts are merged into. Without it only the folder's contacts are
                // written.
                if (options.HasFlag(Options.Merge))
                {
                    FritzBoxContact.LoadContactsFromXmlFile(xmlPath, contacts, options.HasFlag(Options.RecognizeTitle), countryCode, areaCode, Log);
                }

                foreach (var item in folder.Items)
                {
                    // Items that are not contacts, and contacts without a full name, are skipped
                    // because the full name is the key.
                    if (item is Outlook.ContactItem contactItem && !string.IsNullOrWhiteSpace(contactItem.FullName))
                    {
                        var fullName = contactItem.FullName;
                        // Every number goes through CheckAndNormalizePhoneNumber, which reports
                        // problems through Log. In the tests, '0160 111222' with codes 49 and 89
                        // becomes '+49 160 111222'.
                        var contact = new FritzBoxContact
                        {
                            FullName = fullName,
                            HomePhone = FritzBoxContact.CheckAndNormalizePhoneNumber(fullName, PhoneType.Home, contactItem.HomeTelephoneNumber, countryCode, areaCode, Log),
                            MobilePhone = FritzBoxContact.CheckAndNormalizePhoneNumber(fullName, PhoneType.Mobile, contactItem.MobileTelephoneNumber, countryCode, areaCode, Log),
                            WorkPhone = FritzBoxContact.CheckAndNormalizePhoneNumber(fullName, PhoneType.Work, contactItem.BusinessTelephoneNumber, countryCode, areaCode, Log),
                            WorkFax = FritzBoxContact.CheckAndNormalizePhoneNumber(fullName, PhoneType.WorkFax, contactItem.BusinessFaxNumber, countryCode, areaCode, Log),
                            EmailAddress = contactItem.Email1Address
                        };
                        // A name that is already present, from the file or from an earlier folder
                        // item, takes this contact's data through MergeContacts and stays the
                        // stored object. In the test, Hans keeps his home and fax numbers from the
                        // file and gains his mobile number from the folder.
                        if (contacts.TryGetValue(fullName, out var existingContact))
                        {
                            existingContact.MergeContacts(contact);
                            contact = existingContact;
                        }
                        // Indexer assignment rather than Add, so a duplicate name replaces the
                        // entry instead of throwing.
                        contacts[fullName] = contact;
                    }
                }

                FritzBoxContact.SaveContactsToXmlFile(contacts, xmlPath, Log);
                // The count covers every entry written, including file contacts under Merge. Two
                // file contacts plus one new folder contact give '3 contacts stored.'
                Log(string.Format(SharedStrings.Get("ContactsStored"), contacts.Count));
            }
            catch (Exception ex)
            {
                // Any failure, such as an unreadable file, ends the run with a logged error line.
                Log(ex.Message, LogMessageType.Error);
            }
        }

        /// <summary>
        /// Adds the file's contacts to the folder; a contact of the same full name is updated.
        /// </summary>
        internal static void Import(Outlook.Folder folder, string xmlPath, string countryCode, string areaCode, Options options)
        {
            try
            {
                var recognizeTitle = options.HasFlag(Options.RecognizeTitle);
                var contacts = new SortedDictionary<string, FritzBoxContact>();
                // Folder contacts go in first, carrying their item and no numbers, so the loader
                // can find them by name. A later item of the same name replaces an earlier one.
                foreach (var item in folder.Items)
                {
                    if (item is Outlook.ContactItem contactItem && !string.IsNullOrWhiteSpace(contactItem.FullName))
                    {
                        contacts[contactItem.FullName] = new FritzBoxContact { FullName = contactItem.FullName, RelatedContact = contactItem };
                    }
                }

                FritzBoxContact.LoadContactsFromXmlFile(xmlPath, contacts, recognizeTitle, countryCode, areaCode, Log);

                var count = 0;
                foreach (var contact in contacts.Values)
                {
                    // The fields the file can fill. A folder entry that the file did not match
                    // keeps them all empty.
                    var fields = new[] { contact.HomePhone, contact.MobilePhone, contact.WorkPhone, contact.WorkFax, contact.EmailAddress };
                    // Contacts of the folder that the file does not name are left as they are.
                    if (contact.RelatedContact != null && Array.TrueForAll(fields, string.IsNullOrWhiteSpace))
                    {
                        continue;
                    }

                    // An entry without an Outlook item is one the file added, and it gets a new
                    // contact item in the folder.
                    var contactItem = contact.RelatedContact as Outlook.ContactItem ?? (Outlook.ContactItem)folder.Items.Add(Outlook.OlItemType.olContactItem);
                    contactItem.FullName = contact.FullName;
                    // The title, first and last name are split out of the full name, so 'Dr. Hans
                    // Meier' gives 'Dr.', 'Hans' and 'Meier' in the test.
                    if (recognizeTitle)
                    {
                        contactItem.Title = contact.GetTitle();
                        contactItem.FirstName = contact.GetFirstName();
                        contactItem.LastName = contact.GetLastName();
                    }
                    // Choose keeps Outlook's value wherever the file has none. Hans keeps his
                    // mobile '0160 111222', while his home number 'old' becomes '+49 89 1234567'.
                    contactItem.HomeTelephoneNumber = Choose(contact.HomePhone, contactItem.HomeTelephoneNumber);
                    contactItem.MobileTelephoneNumber = Choose(contact.MobilePhone, contactItem.MobileTelephoneNumber);
                    contactItem.BusinessTelephoneNumber = Choose(contact.WorkPhone, contactItem.BusinessTelephoneNumber);
                    contactItem.BusinessFaxNumber = Choose(contact.WorkFax, contactItem.BusinessFaxNumber);
                    contactItem.Email1Address = Choose(contact.EmailAddress, contactItem.Email1Address);
                    // Each item must be saved on its own. The count then covers updated and new
                    // contacts alike, which is two in the test.
                    contactItem.Save();
                    count++;
                }
                Log(string.Format(SharedStrings.Get("ContactsStored"), count));
            }
            catch (Exception ex)
            {
                Log(ex.Message, LogMessageType.Error);
            }
        }

        /// <summary>
        /// A value of the file replaces the contact's; an empty one keeps it.
        /// </summary>
        private static string Choose(string value, string current) => string.IsNullOrWhiteSpace(value) ? current : value;

        /// <summary>
        /// FritzBoxContact.LogMessage for the log window: a WarningKey message names a warning text
        /// of the shared strings, which pars fill in.
        /// </summary>
        private static void Log(string message, LogMessageType type = LogMessageType.Normal, params string[] pars)
        {
            // For WarningKey the message is a key into the shared strings and pars fill its
            // placeholders. An error is wrapped in the ErrorMessage format, which the tests show
            // starting with 'Error: '. Normal text passes unchanged.
            switch (type)
            {
                case LogMessageType.WarningKey:
                    message = string.Format(SharedStrings.Get(message), pars);
                    break;
                case LogMessageType.Error:
                    message = string.Format(SharedStrings.Get("ErrorMessage"), message);
                    break;
            }
            ProcessForm.LogMessage(message);
        }
    }
}
