/*
 * Severity levels of a standard alert, from information up to error.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public enum StandardAlertType
    {
        Information,
        Success,
        Warning,
        Error,
    }
}
