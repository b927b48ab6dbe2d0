/*
 * Kinds of progress alert; Background is an alias equal to Export, value 0.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public enum ProgressAlertType
    {
        Export,
        LargeFileSend,
        SaveEmails,
        Download,
        Print,
        Background = Export,
    }
}
