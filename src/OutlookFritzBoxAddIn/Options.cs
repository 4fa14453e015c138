using System;

namespace OutlookFritzBoxAddIn
{
    /// <summary>
    /// Bit flags combined with |; Merge is bit 0 and RecognizeTitle bit 1.
    /// </summary>
    [Flags]
    internal enum Options
    {
        None = 0,
        RecognizeTitle = 1 << 1,
        Merge = 1 << 0
    }
}
