/*
 * Wraps an add-senders view model as the settable Data of a sliding panel.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public interface IManagedSenderAddSendersSlidingPanelViewModel : ISlidingPanelViewModel
    {
        IManagedSenderAddSendersViewModel Data { get; set; }
    }
}
