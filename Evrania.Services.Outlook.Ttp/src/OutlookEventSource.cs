namespace Evrania.Services.Outlook.Framework
{
    /// <summary>
    /// The window a command came from: the main window, an item window, or an item window's ribbon.
    /// </summary>
    public enum OutlookEventSource
    {
        Explorer,
        Inspector,
        InspectorRibbon
    }
}
