using System;
using System.Globalization;
using System.Reflection;

namespace PrivaLin.OutlookFritzBox
{
    public class AssemblyInfo
    {
        // Hole das Datum aus den Assembly-Attributen
        private static DateTime GetLinkerTime(Assembly assembly)
        {
            var informationalVersionAttribute = assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>();
            if (informationalVersionAttribute?.InformationalVersion != null)
            {
                // Extrahiere den Compile-Zeitstempel aus der InformationalVersion
                string buildDate = informationalVersionAttribute.InformationalVersion;
                int metadataStartIndex = buildDate.IndexOf("+build");
                if (metadataStartIndex > 0)
                {
                    buildDate = buildDate.Substring(metadataStartIndex + "+build".Length);
                    return DateTime.ParseExact(buildDate, "yyyy-MM-ddTHH:mm:ss:fffZ", CultureInfo.InvariantCulture);
                }
            }
            return default;  // Standardwert, wenn keine Build-Zeit verfügbar ist
        }

        public AssemblyInfo(Assembly assembly, string versionFromFormat)
        {
            var version = assembly.GetName().Version;
            Name = assembly.GetName().Name;

            Copyright = assembly.GetCustomAttribute<AssemblyCopyrightAttribute>().Copyright;

            DateTime buildDateTime = new DateTime(2000, 1, 1);
            buildDateTime = buildDateTime.AddDays(Convert.ToDouble(version.Build));
            buildDateTime = buildDateTime.AddSeconds(version.Revision * 2);
            VersionFrom = string.Format(versionFromFormat, $"{version.Major}.{version.Minor}", buildDateTime);
        }


        public string Name { get; private set; }

        public string Copyright { get; private set; }

        public string VersionFrom { get; private set; }
    }
}
