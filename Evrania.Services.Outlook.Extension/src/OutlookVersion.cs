namespace Evrania.Services.Outlook.Extension
{
    /// <summary>
    /// The mail client's major version, as the file version of its executable gives it.
    /// </summary>
    public enum OutlookVersion
    {
        Unknown = 0,
        Unspecified = Unknown,
        Outlook2010 = 14,
        Outlook2013 = 15,
        Outlook2016 = 16,
        // Names the add-in's search panel uses; W161 is the major version after 16.
        W15 = Outlook2013,
        W16 = Outlook2016,
        W161 = 17,
    }
}
