/*
 * Turns a notification type string into a password-reset notification type and keeps the string in
 * TypeName.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    using System;

    public sealed class NotificationTypeModel
    {
        public NotificationTypeModel(string type)
        {
            // The comparison is exact and case-sensitive, so "Email" or null falls through to the
            // exception.
            if (type == "email")
            {
                this.TypeName = type;
                this.NotificationType = PasswordResetNotificationTypeNames.Email;
            }
            else if (type == "sms")
            {
                this.TypeName = type;
                this.NotificationType = PasswordResetNotificationTypeNames.Sms;
            }
            else
            {
                throw new ArgumentException("Invalid notification type '" + type + "'. Only 'email' and 'sms' permitted.");
            }
        }

        /// <summary>
        /// TypeName stays settable, but NotificationType is fixed at construction, so changing
        /// TypeName later does not change it.
        /// </summary>
        public string TypeName { get; set; }

        public PasswordResetNotificationTypeNames NotificationType { get; }
    }
}
