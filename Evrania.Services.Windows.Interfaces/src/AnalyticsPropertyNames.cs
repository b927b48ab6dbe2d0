namespace Evrania.Services.Windows.Interfaces.Data
{
    /// <summary>
    /// Names of properties attached to each analytics event.
    /// </summary>
    public enum AnalyticsPropertyNames
    {
        OutlookVersion,
        WindowsVersion,
        Title,
        Language,
        // Names the callers in the other parts use.
        EventTitle
    }
}
