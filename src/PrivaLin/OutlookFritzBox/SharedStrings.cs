/*
 * Gives static access to localized strings from a ResourceManager on this assembly; Initialize
 * picks the resource base name and the culture that Get then uses.
 */
using System.Globalization;
using System.Resources;

namespace PrivaLin.OutlookFritzBox
{
    public class SharedStrings
    {
        private static ResourceManager __rm = new ResourceManager("PrivaLin.OutlookFritzBox.Strings.Shared", typeof(SharedStrings).Assembly);
        private static CultureInfo __resourceCulture;

        public static CultureInfo ResourceCulture
        {
            get
            {
                return __resourceCulture;
            }
        }

        public static string Get(string name, CultureInfo culture = null)
        {
            try
            {
                // Before Initialize the culture is null and ResourceManager uses the current UI
                // culture; a missing key yields null, and the fallback text covers exceptions
                // only.
                culture = culture ?? __resourceCulture;
                return __rm.GetString(name, culture);
            }
            catch
            {
                return name + " not found!";
            }
        }

        public static void Initialize(string resourceNamespace = null, CultureInfo culture = null)
        {
            if (!string.IsNullOrEmpty(resourceNamespace))
            {
                __rm = new ResourceManager(resourceNamespace, typeof(SharedStrings).Assembly);
            }
            // A culture whose name starts with "de", such as de-AT, is kept; any other culture, or
            // none, becomes English.
            __resourceCulture = (culture != null && culture.Name.StartsWith("de")) ? culture : new CultureInfo("en");
        }
    }
}
