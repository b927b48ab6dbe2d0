/*
 * Profile names for the settings store and the mail attachment cache.
 */
namespace Evrania.Services.Outlook.SmartCompose.Persistence
{
    public struct IsoCacheProfiles
    {
        public const string Settings = "smcomposesettings";
        public const string MailAttachmentCache = "mailattachmentcache";
    }
}
