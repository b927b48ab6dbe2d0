/*
 * Names the channels a password reset code can be sent through.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public enum PasswordResetNotificationTypeNames
    {
        Email,
        Sms
    }
}
