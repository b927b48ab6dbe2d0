/*
 * Key names for stored settings and mail attachment entries.
 */
namespace Evrania.Services.Outlook.SmartCompose.Persistence
{
    public struct IsoCacheKeys
    {
        public const string Settings = "UserSettings";
        public const string MailAttachment = "MailAttachment";
    }
}
