using System;

namespace OutlookFritzBoxAddIn
{
    /// <summary>
    /// Bit flags combined with |; Merge is bit 0, RecognizeTitle bit 1 and ShowAllContactsFolder
    /// bit 2.
    /// </summary>
    [Flags]
    internal enum Options
    {
        None = 0,
        RecognizeTitle = 1 << 1,
        Merge = 1 << 0,
        ShowAllContactsFolder = 1 << 2
    }
}
