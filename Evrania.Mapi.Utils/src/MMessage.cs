using System.Runtime.InteropServices;

namespace Evrania.Mapi.Utils
{
    /// <summary>
    /// One message as browser_get_last_messages_in_all_folders lays it out in its returned block;
    /// the strings are ANSI and COM-allocated, DeliveryTimeUtc is a FILETIME.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal struct MMessage
    {
        public string EntryId;
        public string InternetId;
        public string SmtpHeaders;
        public string Subject;
        public long DeliveryTimeUtc;
    }
}
