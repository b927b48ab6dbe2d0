/*
 * Holds two fully qualified class names as public static string fields, readable without creating
 * any instance.
 */
namespace Evrania.Services.Outlook.Ttp
{
    using System.Windows.Forms;


    public static class TtpFormClassNames
    {
        public static string MailPreviewPanel = "Evrania.Services.Outlook.AddIn.Forms.Ttp.TtpMailPreviewForm";

        public static string MailPreviewWarningPanel = "Evrania.Services.Outlook.AddIn.Forms.Ttp.TtpWarningPanel";
    }
}
