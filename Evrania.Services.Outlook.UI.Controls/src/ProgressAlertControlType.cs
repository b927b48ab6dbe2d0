namespace Evrania.Services.Outlook.UI.Controls
{
    /// <summary>
    /// Kind of work a <see cref="ProgressAlertControl"/> reports; the values match the infrastructure's ProgressAlertType,
    /// which converts to this type by value.
    /// </summary>
    public enum ProgressAlertControlType
    {
        Export,

        LargeFileSend,

        Save,

        Download,

        Print
    }
}
