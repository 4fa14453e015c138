using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;

using Microsoft.Office.Core;
using PrivaLin.OutlookFritzBox;

using Outlook = Microsoft.Office.Interop.Outlook;

namespace OutlookFritzBoxAddIn
{
    /// <summary>
    /// The add-in's start: Outlook hands it the application, runs ThisAddIn_Startup and asks
    /// CreateRibbonExtensibilityObject for the ribbon. The statics serve the dialogs and the log
    /// window.
    /// </summary>
    public class ThisAddIn
    {
        private const string HelpUrl = "https://help.example/OutlookFritzBox/";

        public ThisAddIn(Outlook.Application application)
        {
            Application = application;
            Globals.ThisAddIn = this;
        }

        public Outlook.Application Application { get; }

        public static Outlook.Application App { get; private set; }

        public static CultureInfo OutlookCulture { get; private set; }

        public static SharedSettings SharedSettings { get; private set; }

        public static AssemblyInfo Info { get; private set; }

        public void ThisAddIn_Startup(object sender, EventArgs e)
        {
            App = Application;
            OutlookCulture = new CultureInfo(Application.LanguageSettings.get_LanguageID(MsoAppLanguageID.msoLanguageIDUI));
            SharedStrings.Initialize(null, OutlookCulture);
            SharedSettings = SharedSettings.Create();
            Info = new AssemblyInfo(Assembly.GetExecutingAssembly(), SharedStrings.Get("VersionFromFormat"));
        }

        public IRibbonExtensibility CreateRibbonExtensibilityObject() => new RibbonManager();

        /// <summary>
        /// Opens the online help page of the topic in the default browser.
        /// </summary>
        public static void ShowHelp(string topic)
        {
            try
            {
                Process.Start(HelpUrl + topic);
            }
            catch (Win32Exception)
            {
                // Mono on Linux cannot open an address through the shell; xdg-open starts the
                // default browser there.
                Process.Start("xdg-open", HelpUrl + topic);
            }
        }

        public static string GetString(string name) => SharedStrings.Get(name);
    }

    /// <summary>
    /// The running add-in, as Outlook's add-in runtime offers it.
    /// </summary>
    internal static class Globals
    {
        internal static ThisAddIn ThisAddIn { get; set; }
    }
}
