namespace PrivaLin.OutlookFritzBox
{
    /// <summary>
    /// The kinds of number a contact holds; the name appears in the warnings about a number.
    /// </summary>
    public enum PhoneType
    {
        Mobile,
        Home,
        Work,
        WorkFax
    }
}
