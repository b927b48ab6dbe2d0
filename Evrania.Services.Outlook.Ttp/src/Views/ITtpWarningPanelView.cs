/*
 * Gives a warning panel view a settable TtpMessageData property.
 */
using Evrania.Services.Outlook.Ttp.Model;

namespace Evrania.Services.Outlook.Ttp.Views
{
    public interface ITtpWarningPanelView
    {
        TtpMessageData TtpMessageData { get; set; }
    }
}
