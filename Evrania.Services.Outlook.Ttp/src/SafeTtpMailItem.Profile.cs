using Evrania.Services.Outlook.Framework;
using OfficeInterop = Microsoft.Office.Interop.Outlook;

namespace Evrania.Services.Outlook.Ttp
{
    /// <summary>
    /// The profile the item belongs to, and the constructor that owns the item.
    /// </summary>
    public partial class SafeTtpMailItem
    {
        private readonly OutlookProfile _outlookProfile;

        /// <summary>
        /// Takes the mail item over: disposing releases it.
        /// </summary>
        public SafeTtpMailItem(OutlookProfile outlookProfile, OfficeInterop.MailItem mailItem)
            : this(outlookProfile, mailItem, false)
        {
        }
    }
}
