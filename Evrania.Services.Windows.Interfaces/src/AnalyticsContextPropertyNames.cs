namespace Evrania.Services.Windows.Interfaces.Data
{
    /// <summary>
    /// Names of context properties attached to each analytics event.
    /// </summary>
    public enum AnalyticsContextPropertyNames
    {
        Ip,
        UserAgent,
        Title,
        Url,
        // Names the callers in the other parts use.
        EventTitle,
        Outlook
    }
}
