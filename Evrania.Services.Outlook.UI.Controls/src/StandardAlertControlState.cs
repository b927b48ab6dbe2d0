namespace Evrania.Services.Outlook.UI.Controls
{
    /// <summary>
    /// Layout of a <see cref="StandardAlertControl"/>: Default shows the application name, Essential the timestamp.
    /// </summary>
    public enum StandardAlertControlState
    {
        Default,

        Essential
    }
}
