/*
 * Pairs an Outlook folder with its caption; the combo box shows items through ToString, so the
 * user sees DisplayName.
 */
using Microsoft.Office.Interop.Outlook;

namespace PrivaLin.OutlookFritzBox
{
	class OutlookFolderItem
	{
		public string DisplayName { get; set; }
		public Folder Folder { get; set; }

		public override string ToString()
		{
			return DisplayName;
		}
	}
}
