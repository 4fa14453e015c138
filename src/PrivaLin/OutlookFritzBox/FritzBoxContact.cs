/*
 * Builds a phonebook of contacts keyed by full name, from a comma-separated export and from an
 * existing phonebook XML file, and writes that phonebook back out as XML. Both loaders pass every
 * phone number through CheckAndNormalizePhoneNumber, which gives it a "+country area number" form.
 * When a contact's full name is already stored, both loaders fold it into the stored contact with
 * MergeContacts. The CSV path reads records with ReadNextColumnLine, a quote-aware splitter that
 * can join physical lines, and builds the name from four columns; the XML path reads contact
 * elements with ReadContact. The caller's LogMessage delegate receives warnings, progress lines
 * and errors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

namespace PrivaLin.OutlookFritzBox
{
    /// <summary>
    /// Value type: a contact taken from a dictionary is a copy, so a change made through
    /// MergeContacts has to be stored back under its key, as both loaders do.
    /// </summary>
    public struct FritzBoxContact
    {
        /// <summary>
        /// Warnings pass a resource key with LogMessageType.WarningKey and the values for it in
        /// pars; progress lines pass finished text with the default Normal type, and a caught
        /// exception is reported with Error.
        /// </summary>
        public delegate void LogMessage(string message, LogMessageType type = LogMessageType.Normal, params string[] pars);

        /// <summary>
        /// Rows with fewer columns are skipped; the reader indexes up to column 40.
        /// </summary>
        private const int __columnsMinCount = 41;

        /// <summary>
        /// Key of the dictionaries both loaders fill, so two records with the same name end up as
        /// one contact.
        /// </summary>
        public string FullName;
        /// <summary>
        /// Each phone field holds what CheckAndNormalizePhoneNumber returned, an empty string when
        /// the input was blank or rejected; a number type absent from an XML contact stays null.
        /// </summary>
        public string HomePhone;
        public string MobilePhone;
        public string WorkPhone;
        public string WorkFax;
        /// <summary>
        /// From CSV this is the first field from column 9 on that contains an address; from XML it
        /// is the email element's text as read.
        /// </summary>
        public string EmailAddress;
        public bool recognizeTitle;
        public object RelatedContact;

        /// <summary>
        /// Prüft und normalisiert eine Telefonnummer.
        /// 
        /// Dabei werden folgende Szenarien behandelt:
        /// 1. Nummern, die mit "+" beginnen (inkl. Varianten mit Leerzeichen, Klammern, Bindestrichen),
        ///    werden als internationale Nummern anerkannt.
        /// 2. Nummern, die mit "00" beginnen, werden in das internationale Format umgewandelt,
        ///    wobei die "00" durch "+" ersetzt wird.
        /// 3. Nummern, die mit einer "0" beginnen, werden in das internationale Format umgewandelt,
        ///    wobei die führende 0 entfernt und der CountryCode vorangestellt wird.
        /// 4. Alle anderen Nummern werden als lokale Rufnummern betrachtet, formatiert als 
        ///    "+CountryCode AreaCode rawNumber".
        ///
        /// Zusätzlich wird geprüft, ob die Nummer mindestens 5 Ziffern hat und ob sie 
        /// ausschließlich numerische Zeichen enthält (unter Berücksichtigung der Nummernformatierung).
        /// </summary>
        /// <param name="fullName">Der vollständige Name des Kontakts.</param>
        /// <param name="type">Der Typ der Telefonnummer (z.B. Mobile, Work, etc.).</param>
        /// <param name="rawNumber">Die zu prüfende Telefonnummer.</param>
        /// <returns>Die normalisierte Telefonnummer; leer, wenn die Nummer leer oder ungültig ist.</returns>
        public static string CheckAndNormalizePhoneNumber(string fullName, PhoneType type, string rawNumber, string countryCode, string areaCode, LogMessage Log)
        {
            // Falls rawNumber leer oder Whitespace ist, leer zurückgeben
            if (string.IsNullOrWhiteSpace(rawNumber)) { return string.Empty; }

            // Leading zeros are stripped, so "0049" becomes "49" and "030" becomes "30".
            countryCode = countryCode.TrimStart('0');
            // Neither code may be null, since TrimStart is called on both.
            areaCode = areaCode.TrimStart('0');

            // Entferne alle Leer-, Bindestrich-, Plus-, Klammerzeichen, um die Rohstruktur zu erhalten
            string phoneNumber = rawNumber.Trim()
                .Replace(" ", "")
                .Replace("-", "")
                .Replace("+", "")
                .Replace("(", "")
                .Replace(")", "");

            // Input made only of spaces, dashes, pluses and parentheses, such as "( - )", ends up
            // empty here and is rejected with a warning.
            if (phoneNumber.Length == 0)
            {
                Log("PhoneNumberEmptyMessage", LogMessageType.WarningKey, fullName, type.ToString(), rawNumber);
                return string.Empty;
            }

            // Überprüfe, dass phoneNumber ausschließlich aus Ziffern besteht
            if (!phoneNumber.All(c => c >= '0' && c <= '9'))
            {
                // Tabs, dots and slashes are not stripped above, so "089.1234" or "089/1234" is
                // rejected as a whole.
                Log("PhoneNumberInvalidCharacterMessage", LogMessageType.WarningKey, fullName, type.ToString(), rawNumber);
                return string.Empty;
            }

            // A number shorter than this is still returned as its stripped digits, without any
            // prefix, so a caller counting non-empty results treats it as present; "1234" yields
            // "1234" plus a warning.
            const int minLength = 5;
            if (phoneNumber.Length < minLength)
            {
                Log("PhoneNumberTooFewDigitsMessage", LogMessageType.WarningKey, fullName, type.ToString(), minLength.ToString(), rawNumber);
                return phoneNumber;
            }

            // Normalisiere die Nummer
            string[] columns = rawNumber.Replace("-", " ").Replace("(", " ").Replace(")", " ").Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

            // Grouping is taken from rawNumber, not from the stripped digits, so the input's
            // spaces, dashes and parentheses decide the groups; "089-12 34" splits into "089",
            // "12" and "34".
            if (columns.Length == 0)
            {
                Log("PhoneNumberEmptyMessage", LogMessageType.WarningKey, fullName, type.ToString(), rawNumber);
                return string.Empty;
            }

            // Only the first group gets a prefix and the rest is joined back with single spaces.
            // With countryCode 49 and areaCode 89: "+49 89 1234" stays as it is, "0043 1 2345"
            // becomes "+43 1 2345", and both "089 123456" and "123456" become "+49 89 123456".
            if (!columns[0].StartsWith("+"))
            {
                if (columns[0].StartsWith("00"))
                {
                    // Nummern, die mit "00" starten, als internationale Nummer anerkennen
                    columns[0] = "+" + columns[0].Substring(2);
                }
                else if (columns[0].StartsWith("0"))
                {
                    // The trunk zero is dropped and the country code put in front; the remaining
                    // digits of this group stay together, so "0891234" becomes "+49 891234".
                    columns[0] = "+" + countryCode + " " + columns[0].Substring(1);
                }
                else
                {
                    // Nummern, die mit etwas anderem starten, als lokale Rufnummer anerkennen
                    columns[0] = "+" + countryCode + " " + areaCode + " " + columns[0];
                }
            }

            return String.Join(" ", columns);
        }

        /// <summary>
        /// Lädt Kontakte aus einer Outlook-CSV-Datei, sortiert nach dem vollständigen Namen.
        /// </summary>
        public static SortedDictionary<string, FritzBoxContact> LoadContactsFromCsvFile(string csvPath, string countryCode, string areaCode, LogMessage Log)
        {
            // Declared outside the try so the catch can report the physical line at which reading
            // stopped.
            int lineNo = 0;
            string[] columns = null;
            // SortedDictionary keeps entries in name order, which is the order
            // SaveContactsToXmlFile writes them in.
            SortedDictionary<string, FritzBoxContact> contacts = new SortedDictionary<string, FritzBoxContact>();

            try
            {
                using StreamReader reader = new StreamReader(csvPath);

                // The first record is the header row and is dropped without any check of its
                // columns.
                bool firstLine = true;
                while ((columns = ReadNextColumnLine(reader, ref lineNo)) != null)
                {
                    // Überlese erste Zeile, da die Columns-Namen erhält
                    if (firstLine)
                    {
                        firstLine = false;
                        continue;
                    }

                    if (columns.Length < __columnsMinCount)
                    {
                        Log("TooFewColumnsReadMessage", LogMessageType.WarningKey, __columnsMinCount.ToString(), lineNo.ToString());
                        continue;
                    }

                    string firstName = columns[0];
                    string middleName = columns[1];
                    string lastName = columns[2];
                    string nickName = columns[3];
                    string workFax = columns[30];
                    string workPhone = columns[31];
                    string homePhone = columns[37];
                    string mobilePhone = columns[40];
                    // The e-mail address has no fixed position: the first field from index 9
                    // onward that looks like an address is taken.
                    string emailAddress = GetEmailAddress(columns, 9);

                    string fullName = string.Empty;
                    // With first A, middle M, last L and nick N the name is "A M L N". Without a
                    // middle name it is "A N", or just "N" when first is blank, and last is
                    // ignored. With a middle name but no nick it is only "M", and first and last
                    // are ignored.
                    if (string.IsNullOrWhiteSpace(middleName))
                    {
                        if (string.IsNullOrWhiteSpace(nickName))
                        {
                            // A row with neither middle nor nick is dropped without a log line.
                            continue;
                        }

                        if (string.IsNullOrWhiteSpace(firstName))
                        {
                            fullName = nickName;
                        }
                        else
                        {
                            fullName = firstName + ' ' + nickName;
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(nickName))
                        {
                            if (!string.IsNullOrWhiteSpace(lastName))
                            {
                                middleName = middleName + ' ' + lastName;
                            }

                            if (string.IsNullOrWhiteSpace(firstName))
                            {
                                fullName = middleName + ' ' + nickName;
                            }
                            else
                            {
                                fullName = firstName + ' ' + middleName + ' ' + nickName;
                            }
                        }
                        else
                        {
                            fullName = middleName;
                        }
                    }

                    // Only mobile, home and work decide whether the contact counts as having a
                    // number; the fax does not, and a contact without any number is still stored.
                    bool hasPhones = false;

                    mobilePhone = CheckAndNormalizePhoneNumber(fullName, PhoneType.Mobile, mobilePhone, countryCode, areaCode, Log);
                    if (mobilePhone.Length > 0)
                    {
                        hasPhones = true;
                    }

                    homePhone = CheckAndNormalizePhoneNumber(fullName, PhoneType.Home, homePhone, countryCode, areaCode, Log);
                    if (homePhone.Length > 0)
                    {
                        hasPhones = true;
                    }

                    workPhone = CheckAndNormalizePhoneNumber(fullName, PhoneType.Work, workPhone, countryCode, areaCode, Log);
                    if (workPhone.Length > 0)
                    {
                        hasPhones = true;
                    }

                    if (!hasPhones)
                    {
                        Log("ContactWithoutPhoneNumberMessage", LogMessageType.WarningKey, fullName);
                    }

                    workFax = CheckAndNormalizePhoneNumber(fullName, PhoneType.WorkFax, workFax, countryCode, areaCode, Log);

                    FritzBoxContact newContact = new FritzBoxContact()
                    {
                        FullName = fullName,
                        MobilePhone = mobilePhone,
                        HomePhone = homePhone,
                        WorkPhone = workPhone,
                        WorkFax = workFax,
                        EmailAddress = emailAddress
                    };

                    // Vorhandenen Kontakt aktualisieren wenn bereits vorhanden
                    if (contacts.ContainsKey(fullName))
                    {
                        // Copy out, merge, store back: MergeContacts changes the local copy, so
                        // without the write-back the merge would be lost.
                        var oldContact = contacts[fullName];
                        oldContact.MergeContacts(newContact);
                        contacts[fullName] = oldContact;
                    }
                    else
                    {
                        contacts.Add(fullName, newContact);
                    }
                }
            }
            catch (Exception ex)
            {
                Log($"Exception occured at {lineNo}: " + ex.Message, LogMessageType.Error);
            }

            return contacts;
        }

        /// <summary>
        /// Adds to the dictionary the caller passes in, so an existing phonebook can be folded into
        /// contacts already loaded; for a name already present, the XML values that are not blank
        /// win. Exceptions are not caught here and reach the caller.
        /// </summary>
        public static void LoadContactsFromXmlFile(string xmlPath, SortedDictionary<string, FritzBoxContact> contacts, bool recognizeTitle, string countryCode, string areaCode, LogMessage Log)
        {
            // Counts only contacts with a non-blank name; the count is logged four digits wide, as
            // "0007 <- name" for a new entry and "0007 <> name" for a merged one.
            int contactNo = 0;
            // CloseInput makes disposing the reader also close the stream from File.OpenRead;
            // DtdProcessing.Ignore skips a DOCTYPE instead of failing on it.
            XmlReaderSettings xmlReaderSettings = new XmlReaderSettings()
            {
                CloseInput = true,
                ConformanceLevel = ConformanceLevel.Document,
                DtdProcessing = DtdProcessing.Ignore
            };

            using XmlReader reader = XmlReader.Create(File.OpenRead(xmlPath), xmlReaderSettings);

            while (reader.ReadNextElement() && !reader.EOF)
            {
                // ReadContact moves the reader on; the inner loop repeats while the node it stops
                // on is another contact element, otherwise control returns to the outer scan.
                while (reader.Name == "contact")
                {
                    FritzBoxContact contact = ReadContact(reader, countryCode, areaCode, Log);
                    // A contact without a realName, or with a blank one, is dropped without a log
                    // line.
                    if (!string.IsNullOrWhiteSpace(contact.FullName))
                    {
                        contactNo++;

                        if (contacts.ContainsKey(contact.FullName))
                        {
                            FritzBoxContact existingContact = contacts[contact.FullName];
                            existingContact.MergeContacts(contact);
                            contacts[contact.FullName] = existingContact;
                            Log($"{contactNo:D4} <> {contact.FullName}");
                        }
                        else
                        {
                            contacts.Add(contact.FullName, contact);
                            Log($"{contactNo:D4} <- {contact.FullName}");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Overwrites xmlPath with every entry in key order, each as a contact element inside one
        /// phonebook inside phonebooks.
        /// </summary>
        public static void SaveContactsToXmlFile(SortedDictionary<string, FritzBoxContact> contacts, string xmlPath, LogMessage Log)
        {
            using (XmlWriter xw = XmlWriter.Create(xmlPath, new XmlWriterSettings() { Indent = true }))
            {
                xw.WriteStartDocument();
                xw.WriteStartElement("phonebooks");
                xw.WriteStartElement("phonebook");

                // Progress lines read "0001 -> name", with the same four-digit counter style as
                // the XML loader.
                int contactNo = 0;
                foreach (var entry in contacts)
                {
                    FritzBoxContact contact = entry.Value;

                    contactNo++;

                    xw.WriteStartElement("contact");
                    xw.WriteElementString("category", "0");

                    xw.WriteStartElement("person");
                    xw.WriteElementString("realName", contact.FullName);
                    xw.WriteEndElement();

                    xw.WriteStartElement("telephony");
                    xw.WriteAttributeString("nid", "3");

                    // Each number type has a fixed id (home 0, mobile 1, work 2, fax 3) and prio
                    // 1; blank numbers are left out, so ids can have gaps.
                    if (!string.IsNullOrWhiteSpace(contact.HomePhone))
                    {
                        xw.WriteStartElement("number");
                        xw.WriteAttributeString("type", "home");
                        xw.WriteAttributeString("prio", "1");
                        xw.WriteAttributeString("id", "0");
                        xw.WriteString(contact.HomePhone);
                        xw.WriteEndElement();
                    }

                    if (!string.IsNullOrWhiteSpace(contact.MobilePhone))
                    {
                        xw.WriteStartElement("number");
                        xw.WriteAttributeString("type", "mobile");
                        xw.WriteAttributeString("prio", "1");
                        xw.WriteAttributeString("id", "1");
                        xw.WriteString(contact.MobilePhone);
                        xw.WriteEndElement();
                    }

                    if (!string.IsNullOrWhiteSpace(contact.WorkPhone))
                    {
                        xw.WriteStartElement("number");
                        xw.WriteAttributeString("type", "work");
                        xw.WriteAttributeString("prio", "1");
                        xw.WriteAttributeString("id", "2");
                        xw.WriteString(contact.WorkPhone);
                        xw.WriteEndElement();
                    }

                    if (!string.IsNullOrWhiteSpace(contact.WorkFax))
                    {
                        xw.WriteStartElement("number");
                        xw.WriteAttributeString("type", "fax_work");
                        xw.WriteAttributeString("prio", "1");
                        xw.WriteAttributeString("id", "3");
                        xw.WriteString(contact.WorkFax);
                        xw.WriteEndElement();
                    }
                    xw.WriteEndElement(); // Schließe das letzte Element telephony

                    // The services element is written even without an e-mail address, holding only
                    // its attribute then.
                    xw.WriteStartElement("services");
                    xw.WriteAttributeString("nid", "1");
                    if (!string.IsNullOrWhiteSpace(contact.EmailAddress))
                    {
                        xw.WriteStartElement("email");
                        xw.WriteAttributeString("classifier", "private");
                        xw.WriteAttributeString("id", "0");
                        xw.WriteString(contact.EmailAddress);
                        xw.WriteEndElement();
                    }
                    xw.WriteEndElement(); // Schließe das letzte Element services

                    xw.WriteEndElement(); // Schließe das letzte Element contact

                    Log($"{contactNo:D4} -> {contact.FullName} ");
                }

                // These close phonebook and then phonebooks; the WriteEndElement calls must pair
                // with the starts, or the nesting shifts.
                xw.WriteEndElement();
                xw.WriteEndElement();
                xw.WriteEndDocument();
            }
        }

        /// <summary>
        /// Methode zum Extrahieren der E-Mail-Adresse aus dem Wert der nachfolgenden Columns
        /// Wenn im Wert der nachfolgenden Columns eine E-Mail-Adresse gefunden wird, wird diese zurückgegeben.
        /// Wenn keine E-Mail-Adresse gefunden wird, gibt die Methode einen leeren String zurück.
        /// </summary>
        /// <param name="columns"></param>
        /// <param name="startIndex"></param>
        /// <returns></returns>
        private static string GetEmailAddress(string[] columns, int startIndex)
        {
            for (int i = startIndex; i < columns.Length; i++)
            {
                string value = columns[i].Trim();
                if (!string.IsNullOrWhiteSpace(value) && Regex.IsMatch(value, @"\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*"))
                {
                    return value;
                }
            }
            return "";
        }

        private static FritzBoxContact ReadContact(XmlReader reader, string countryCode, string areaCode, LogMessage Log)
        {
            bool first = true;
            int depth = reader.Depth;
            FritzBoxContact contact = new FritzBoxContact();
            // While true, the loop condition does not call ReadNextElementInDepth, so the node
            // where the last content read stopped is examined next instead of being passed over.
            bool endReached = false;

            while (endReached || reader.ReadNextElementInDepth(depth, ref first))
            {
                // Reset before the switch so only a content read made in this pass can skip the
                // next advance.
                endReached = false;
                switch (reader.Name)
                {
                    case "person":
                        // The name is read only when the element the reader lands on after person
                        // is realName.
                        reader.ReadNextElement();
                        if (reader.Name == "realName")
                        {
                            contact.FullName = reader.ReadElementContentAndNextNode(ref endReached);
                        }
                        continue;

                    case "number":
                        // The type attribute has to be read before the content read, which moves
                        // the reader off this element.
                        string type = reader.GetAttribute("type");
                        string number = reader.ReadElementContentAndNextNode(ref endReached);

                        // Unknown types are ignored and a second number of the same type replaces
                        // the first. Normalizing uses the name read so far, so a number that comes
                        // before person is logged without a name.
                        switch (type)
                        {
                            case "work":
                                contact.WorkPhone = CheckAndNormalizePhoneNumber(contact.FullName, PhoneType.Work, number, countryCode, areaCode, Log);
                                break;

                            case "home":
                                contact.HomePhone = CheckAndNormalizePhoneNumber(contact.FullName, PhoneType.Home, number, countryCode, areaCode, Log);
                                break;

                            case "mobile":
                                contact.MobilePhone = CheckAndNormalizePhoneNumber(contact.FullName, PhoneType.Mobile, number, countryCode, areaCode, Log);
                                break;

                            case "fax_work":
                                contact.WorkFax = CheckAndNormalizePhoneNumber(contact.FullName, PhoneType.WorkFax, number, countryCode, areaCode, Log);
                                break;
                        }
                        continue;

                    case "email":
                        contact.EmailAddress = reader.ReadElementContentAndNextNode(ref endReached);
                        continue;

                    // category and any other element are passed over; continue goes back to the
                    // loop condition, which advances unless a content read already did.
                    case "category":
                    default:
                        continue;
                }
            }
            return contact;
        }

        /// <summary>
        /// Returns one record as an array of trimmed fields, or null once the file ends, even if a
        /// quoted field is still open. For a,"b,c",d: the comma after a adds "a"; the quotes around
        /// b,c go to state 1 and then 2 and add "b,c", ignoring the inner comma; the next comma
        /// returns to state 0, and the end of the line adds "d".
        /// </summary>
        private static string[] ReadNextColumnLine(StreamReader reader, ref int lineNo)
        {
            // Quote parser - due to HTML-Tags in fields it's necessary to use a designated parser here

            string line = string.Empty;  // Gesamte Zeile
            List<string> columns = new List<string>(); // Liste der Spalteninhalte

            // 0 = outside quotes, 1 = inside a quoted field, 2 = quote just closed and waiting for
            // the comma, or for a second quote that doubles it.
            int quoteStatus = 0;  // Status für den bisher erkannten Zustand in der Zeile
            // Points into the concatenated line, so it stays valid when a further physical line is
            // appended.
            int startPos = 0;     // Mögliche Startposition des Textes in der Zeile
            int scanStartPos = 0; // Position, ab der die zusammengesetzte Zeile weiter gesichtet wird

            while (true)
            {
                string nextLine = reader.ReadLine();
                if (nextLine == null) { return null; }
                lineNo++;

                // Blank lines are skipped but still counted, also inside an open quoted field.
                if (nextLine.Length <= 0) { continue; }

                // The next physical line is appended with no separator between the two.
                line += nextLine;

                for (int pos = scanStartPos; pos < line.Length; pos++)
                {
                    if (line[pos] == '"')
                    {
                        if (quoteStatus == 0)
                        {
                            quoteStatus = 1;
                            startPos = pos + 1;
                        }
                        else if (quoteStatus == 1)
                        {
                            quoteStatus = 2;
                            int length = pos - startPos;
                            string column = line.Substring(startPos, length).Replace("\"\"", "\"").Trim();
                            columns.Add(column);
                        }
                        else
                        {
                            // A doubled quote: the field goes on and is added again when it closes.
                            quoteStatus = 1;
                            // For "x""y": the second quote closes and adds "x", the third reopens
                            // and removes it, and the last closes again and adds x""y, collapsed
                            // to x"y.
                            columns.RemoveAt(columns.Count - 1);
                        }
                        continue;
                    }

                    // An unquoted field is recorded up to the comma; a comma inside quotes is text.
                    if (line[pos] == ',')
                    {
                        // In state 1 a comma is text; in state 2 it ends a quoted field that was
                        // already added at its closing quote.
                        if (quoteStatus == 0)
                        {
                            columns.Add(line.Substring(startPos, pos - startPos).Trim());
                            startPos = pos + 1;
                        }
                        else if (quoteStatus == 2)
                        {
                            quoteStatus = 0;
                            startPos = pos + 1;
                        }
                        continue;
                    }
                }
                // The last field of the record, when it is not quoted.
                if (quoteStatus == 0)
                {
                    // A record ending in a quoted field (state 2) added it already, so nothing is
                    // added then; a trailing comma in state 0 yields one last empty field.
                    columns.Add(line.Substring(startPos).Trim());
                }
                if (quoteStatus != 1)
                {
                    break;
                }
                // Scanning resumes at the start of the appended text, so characters already
                // handled are not seen twice.
                scanStartPos = line.Length;
            }
            return columns.ToArray();
        }

        /// <summary>
        /// Returns the words between an optional title and the last word: "Dr. A B C" gives "A B".
        /// A one-word name gives an empty string and a blank name gives null.
        /// </summary>
        public string GetFirstName()
        {
            if (!string.IsNullOrWhiteSpace(FullName))
            {
                string firstName = "";
                string[] parts = FullName.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = GetTitle() != null ? 1 : 0; i < parts.Length - 1; i++)
                {
                    firstName += parts[i] + " ";
                }
                return firstName.TrimEnd(' ');
            }
            return null;
        }

        public string GetLastName()
        {
            if (string.IsNullOrWhiteSpace(FullName)) { return null; }
            string[] parts = FullName.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // For a one-word name the last word is that word itself.
            return parts[parts.Length - 1];
        }

        public string GetTitle()
        {
            if (!string.IsNullOrWhiteSpace(FullName))
            {
                string[] parts = FullName.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // A first word counts as a title when the name has at least two words and that
                // word has at most two characters or ends in a dot, so "Dr. A B" yields "Dr." and
                // "Jo B" yields "Jo".
                if (parts.Length >= 2)
                {
                    string part = parts[0];
                    if (part.Length <= 2 || part.EndsWith(".")) { return part; }
                }
            }
            return null;
        }

        /// <summary>
        /// Non-empty fields of b overwrite this contact; empty ones keep the old value.
        /// </summary>
        public void MergeContacts(FritzBoxContact b)
        {
            // FullName is never changed; both loaders call this only for contacts that share that
            // name.
            if (!string.IsNullOrWhiteSpace(b.HomePhone))
            {
                HomePhone = b.HomePhone;
            }

            if (!string.IsNullOrWhiteSpace(b.MobilePhone))
            {
                MobilePhone = b.MobilePhone;
            }

            if (!string.IsNullOrWhiteSpace(b.WorkPhone))
            {
                WorkPhone = b.WorkPhone;
            }

            if (!string.IsNullOrWhiteSpace(b.WorkFax))
            {
                WorkFax = b.WorkFax;
            }

            if (!string.IsNullOrWhiteSpace(b.EmailAddress))
            {
                EmailAddress = b.EmailAddress;
            }
        }
    }
}
