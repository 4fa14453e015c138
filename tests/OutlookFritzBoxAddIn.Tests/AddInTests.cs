/*
 * Checks what the add-in offers after start-up. It covers the ribbon buttons with labels in the UI
 * language, callbacks that exist by name, and the version text. It also covers the export dialog's
 * folders, codes and path, and the help button, which starts a browser through a fake xdg-open
 * placed first on PATH.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;

using Xunit;

namespace OutlookFritzBoxAddIn.Tests
{
    public class AddInTests
    {
        [Theory]
        [InlineData("en-US", "Export", "Import", "Online help")]
        [InlineData("de-DE", "Exportieren", "Importieren", "Online-Hilfe")]
        public void RibbonShowsTheButtonsInOutlooksLanguage(string culture, string export, string import, string help)
        {
            AddIn.Start(culture);
            var ribbon = Globals.ThisAddIn.CreateRibbonExtensibilityObject();

            var buttons = XDocument.Parse(ribbon.GetCustomUI("Microsoft.Outlook.Explorer")).Descendants().Where(e => e.Name.LocalName == "button").ToList();

            Assert.Equal(new[] { "btnContactsExport", "btnContactsImport", "btnOnlineHelp" }, buttons.Select(b => (string)b.Attribute("id")));
            Assert.Equal(new[] { export, import, help }, buttons.Select(b => (string)b.Attribute("label")));
            // The customUI names its callbacks as text, so each onAction and getImage must be a
            // public method of the ribbon object, found here by reflection as the host finds it.
            Assert.All(buttons, b => Assert.NotNull(ribbon.GetType().GetMethod((string)b.Attribute("onAction"))));
            Assert.All(buttons, b => Assert.NotNull(ribbon.GetType().GetMethod((string)b.Attribute("getImage"))));
            var assembly = typeof(ThisAddIn).Assembly;
            // The date is the assembly file's last write time in the culture's short date format.
            Assert.Equal(culture == "de-DE" ? $"Version 1.0 vom {File.GetLastWriteTime(assembly.Location):d}" : $"Version 1.0 of {File.GetLastWriteTime(assembly.Location):d}", ThisAddIn.Info.VersionFrom);
        }

        [Fact]
        public void ExportDialogListsTheAddressBooksWithTheDefaultFolderAndTheSavedCodes()
        {
            AddIn.Start();
            using var form = new PrivaLin.OutlookFritzBox.ContactsImExportForm(true);
            form.Show();

            var controls = form.Controls[0].Controls;
            var folders = controls.OfType<ComboBox>().Single();
            // Only address-book folders are listed, each labelled with its store and folder name.
            Assert.Equal(new[] { "Personal - Contacts", "Work - Customers" }, folders.Items.Cast<object>().Select(f => f.ToString()));
            Assert.Equal("Work - Customers", folders.SelectedItem.ToString());
            Assert.Equal(new[] { "49", "89" }, controls.OfType<MaskedTextBox>().Select(t => t.Text));
            Assert.EndsWith(Path.Combine("Downloads", "FritzBox-Contacts.xml"), controls.OfType<TextBox>().Single().Text);
        }

        [Fact]
        public void OnlineHelpOpensTheTopicInTheBrowser()
        {
            var bin = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            var opened = Path.Combine(bin, "opened");
            // The fake xdg-open writes its arguments to a temporary file and then renames it, so
            // the polling below never reads a half-written file.
            File.WriteAllText(Path.Combine(bin, "xdg-open"), $"#!/bin/sh\necho \"$@\" > {opened}.part && mv {opened}.part {opened}\n");
            Process.Start("chmod", $"+x {bin}/xdg-open").WaitForExit();
            var path = Environment.GetEnvironmentVariable("PATH");
            // Prepending bin to PATH makes this xdg-open the one found when ShowHelp falls back to
            // it.
            Environment.SetEnvironmentVariable("PATH", bin + Path.PathSeparator + path);
            try
            {
                ThisAddIn.ShowHelp("ExportForm");
                // The browser starts without being waited for, so the test polls up to 100 times
                // at 50 ms each, five seconds in all.
                for (var i = 0; i < 100 && !File.Exists(opened); i++) { System.Threading.Thread.Sleep(50); }
                Assert.EndsWith("/ExportForm", File.ReadAllText(opened).Trim());
            }
            finally
            {
                // PATH is restored even when the test fails, because the process environment is
                // shared with later tests.
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }
    }
}
