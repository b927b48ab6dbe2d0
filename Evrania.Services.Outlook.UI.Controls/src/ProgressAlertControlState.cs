namespace Evrania.Services.Outlook.UI.Controls
{
    /// <summary>
    /// Layout of a <see cref="ProgressAlertControl"/>: Default shows the application name, Essential the timestamp.
    /// </summary>
    public enum ProgressAlertControlState
    {
        Default,

        Essential
    }
}
