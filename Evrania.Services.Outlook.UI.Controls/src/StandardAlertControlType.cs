namespace Evrania.Services.Outlook.UI.Controls
{
    /// <summary>
    /// Severity of a <see cref="StandardAlertControl"/>; the values match the infrastructure's StandardAlertType.
    /// </summary>
    public enum StandardAlertControlType
    {
        Information,

        Success,

        Warning,

        Error
    }
}
