/*
 * Tests that settings start from built-in defaults, that a value set on one instance is saved to
 * the add-in's settings file and read back by a fresh instance, and that a file holding the text
 * null falls back to defaults. Both tests first delete that shared file.
 */
using System.IO;

using PrivaLin.OutlookFritzBox;
using Xunit;

namespace OutlookFritzBoxAddIn.Tests
{
    public class SharedSettingsTests
    {
        [Fact]
        public void DefaultsHoldUntilAValueIsSetAndTheNextStartReadsItBack()
        {
            File.Delete(AddIn.SettingsFile);
            var settings = SharedSettings.Create();
            Assert.Equal(("49", "89", "", Options.RecognizeTitle), (settings.Get<string>("CountryCode"), settings.Get<string>("AreaCode"), settings.Get<string>("XmlPath"), settings.Get<Options>("Options")));

            settings.Set("AreaCode", "30");
            settings.Set("Options", Options.ShowAllContactsFolder);

            var next = SharedSettings.Create();
            Assert.Equal(AddIn.SettingsFile, next.FilePath);
            Assert.Equal(("49", "30", Options.ShowAllContactsFolder), (next.Get<string>("CountryCode"), next.Get<string>("AreaCode"), next.Get<Options>("Options")));
            Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => next.Get<string>("Unknown"));

            // Writing null here shows the fallback: after CountryCode is set to 43, AreaCode reads
            // 89 again, not the 30 saved above.
            File.WriteAllText(AddIn.SettingsFile, "null");
            SharedSettings.Create().Set("CountryCode", "43");
            Assert.Equal(("43", "89"), (SharedSettings.Create().Get<string>("CountryCode"), SharedSettings.Create().Get<string>("AreaCode")));
        }

        [Fact]
        public void WithoutALicenceTheCheckFails()
        {
            File.Delete(AddIn.SettingsFile);
            Assert.False(SharedSettings.Create().CheckLicense());
        }
    }
}
