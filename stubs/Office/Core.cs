// Stand-in for Microsoft Office's shared types (Microsoft.Office.Core, office.dll), which do not
// exist outside Windows: only the members the add-in calls.
using System.Globalization;

namespace Microsoft.Office.Core
{
    public interface IRibbonExtensibility
    {
        string GetCustomUI(string ribbonID);
    }

    public interface IRibbonControl
    {
        string Id { get; }
    }

    public enum MsoAppLanguageID { msoLanguageIDUI = 2 }

    public class LanguageSettings
    {
        /// <summary>Office shows its user interface in the language of the user's locale here.</summary>
        public int get_LanguageID(MsoAppLanguageID id) => CultureInfo.CurrentUICulture.LCID;
    }
}
