/*
 * Tests FritzBoxContact directly with a logger that records each message. A warning is recorded as
 * its key followed by its parameters in brackets, so the expected texts need no shared strings.
 * The tests cover number normalization, reading a phone-book XML file and reading a CSV export.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

using PrivaLin.OutlookFritzBox;
using Xunit;

namespace OutlookFritzBoxAddIn.Tests
{
    public class FritzBoxContactTests
    {
        private readonly List<string> _log = new List<string>();

        private void Log(string message, LogMessageType type = LogMessageType.Normal, params string[] pars) => _log.Add(type == LogMessageType.WarningKey ? $"{message}({string.Join(",", pars)})" : message);

        /// <summary>
        /// These cases use country code '0049' and area code '30'. Blank input gives an empty
        /// result and no warning. Only symbols, or a slash, gives an empty result with a warning.
        /// Fewer than five digits keeps just the digits. A '+' or '00' prefix stays international.
        /// A leading 0 gets the country code. A number without 0 gets both codes, so '123456'
        /// becomes '+49 30 123456'.
        /// </summary>
        [Theory]
        [InlineData("   ", "", null)]
        [InlineData("+ ( )", "", "PhoneNumberEmptyMessage(Anna,Home,+ ( ))")]
        [InlineData("089/123456", "", "PhoneNumberInvalidCharacterMessage(Anna,Home,089/123456)")]
        [InlineData("12-34", "1234", "PhoneNumberTooFewDigitsMessage(Anna,Home,5,12-34)")]
        [InlineData("+44 (20) 7946-0000", "+44 20 7946 0000", null)]
        [InlineData("0043 1 234567", "+43 1 234567", null)]
        [InlineData("(089) 12-34-56", "+49 89 12 34 56", null)]
        [InlineData("123456", "+49 30 123456", null)]
        public void NumbersAreNormalisedWithTheCodes(string rawNumber, string expected, string warning)
        {
            Assert.Equal(expected, FritzBoxContact.CheckAndNormalizePhoneNumber("Anna", PhoneType.Home, rawNumber, "0049", "30", Log));
            Assert.Equal(warning == null ? new string[0] : new[] { warning }, _log);
        }

        [Fact]
        public void XmlReadsContactsThatFollowEachOtherAndSkipsUnknownTypesAndNamelessContacts()
        {
            var xmlPath = Path.GetTempFileName();
            // The file has a number of type 'intern' that is not taken. It has two contacts
            // without a realName, one of which has telephony before an empty person. Its contacts
            // also follow each other without white space between them, and the reader must not
            // skip them.
            File.WriteAllText(xmlPath, @"<?xml version=""1.0"" encoding=""utf-8""?>
<phonebooks>
  <phonebook name=""Telefonbuch"">
    <contact><person><realName>Anna</realName></person><telephony><number type=""intern"">**610</number><number type=""home"">089 111111</number></telephony></contact><contact>
      <category>0</category>
      <person><imageURL /></person>
      <telephony><number type=""mobile"">0171 222222</number></telephony>
    </contact><contact><telephony><number type=""home"">089 999999</number></telephony><person/></contact><contact>
      <person>
        <realName>Bernd</realName>
      </person>
      <telephony nid=""2"">
        <number type=""work"" prio=""1"">089 333333</number>
        <number type=""fax_work"">089 444444</number>
      </telephony>
      <services><email classifier=""private"">bernd@example.org</email></services>
    </contact>
  </phonebook>
</phonebooks>");
            var contacts = new SortedDictionary<string, FritzBoxContact>();

            FritzBoxContact.LoadContactsFromXmlFile(xmlPath, contacts, false, "49", "89", Log);

            // Only the two named contacts are kept. The nameless ones are dropped without a log
            // line.
            Assert.Equal(new[] { "Anna", "Bernd" }, contacts.Keys);
            Assert.Equal(("+49 89 111111", null), (contacts["Anna"].HomePhone, contacts["Anna"].MobilePhone));
            var bernd = contacts["Bernd"];
            Assert.Equal((null, "+49 89 333333", "+49 89 444444", "bernd@example.org"), (bernd.HomePhone, bernd.WorkPhone, bernd.WorkFax, bernd.EmailAddress));
            // Each kept contact gets one numbered '<-' line, starting at 0001.
            Assert.Equal(new[] { "0001 <- Anna", "0002 <- Bernd" }, _log);
        }

        [Fact]
        public void CsvSkipsTheHeaderAndShortRowsJoinsQuotedLinesAndMergesDuplicates()
        {
            // Builds a 60-column CSV line with every field quoted, filling only the given columns.
            string Row(params (int Column, string Value)[] values) => string.Join(",", Enumerable.Range(0, 60).Select(i => "\"" + values.FirstOrDefault(v => v.Column == i).Value + "\""));
            var csvPath = Path.GetTempFileName();
            // The header row is skipped, and Hans's first row has a quoted field across two lines.
            // The ten-column row is too short. Anna's unquoted row puts its note at column 20, its
            // mobile at 40 and its e-mail at 45.
            File.WriteAllLines(csvPath, new[]
            {
                Row((0, "Title"), (1, "First Name"), (3, "Last Name"), (37, "Home Phone")),
                Row((0, "Dr."), (1, "Hans"), (3, "Meier"), (20, "line one\nline two"), (37, "089 123456"), (45, "hans@meier.example")),
                "\"Short\",\"Row\",\"\",\"Only\",\"\",\"\",\"\",\"\",\"\",\"\"",
                Row((0, "Dr."), (1, "Hans"), (3, "Meier"), (30, "089 654321"), (40, "0171 555555")),
                "Prof.,Anna,,Schmidt" + new string(',', 17) + "\"Note \"\"a, b\"\"\"" + new string(',', 20) + "0171 222222,,,,,anna@example.org",
            });

            var contacts = FritzBoxContact.LoadContactsFromCsvFile(csvPath, "49", "89", Log);

            // Full names are title, first and last name joined by spaces. Hans's second row merges
            // into his first.
            Assert.Equal(new[] { "Dr. Hans Meier", "Prof. Anna Schmidt" }, contacts.Keys);
            Assert.Equal(("+49 171 222222", "anna@example.org"), (contacts["Prof. Anna Schmidt"].MobilePhone, contacts["Prof. Anna Schmidt"].EmailAddress));
            var hans = contacts["Dr. Hans Meier"];
            Assert.Equal("Dr. Hans Meier", hans.FullName);
            // Home and e-mail come from Hans's first row, and fax (column 30) and mobile (column
            // 40) from his second.
            Assert.Equal(("+49 89 123456", "+49 171 555555", "+49 89 654321", "hans@meier.example"), (hans.HomePhone, hans.MobilePhone, hans.WorkFax, hans.EmailAddress));
            // Exactly one warning is logged, for the short row.
            Assert.Equal(new[] { "TooFewColumnsReadMessage(41,4)" }, _log);
        }
    }
}
