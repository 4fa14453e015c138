namespace PrivaLin.OutlookFritzBox
{
    /// <summary>
    /// How a logged message is meant: plain text, the key of a warning text in the shared strings,
    /// or an error.
    /// </summary>
    public enum LogMessageType
    {
        Normal,
        WarningKey,
        Error
    }
}
