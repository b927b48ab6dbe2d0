/*
 * Declares one sender address row with its From text, a remove command and tooltip, and its
 * address type, plus read-only email and domain flags.
 */
using System.Windows.Input;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public interface IManagedSenderAddSendersItemViewModel
    {
        string From { get; set; }

        ICommand RemoveCommand { get; set; }

        string RemoveCommandTooltip { get; set; }

        ManagedSenderAddressTypeNames AddressType { get; }

        bool IsEmailAddress { get; }

        bool IsDomainAddress { get; }
    }

    /// <summary>
    /// Domain is 0, so an unset value reads as Domain rather than Unknown.
    /// </summary>
    public enum ManagedSenderAddressTypeNames
    {
        Domain,

        Email,

        Unknown
    }
}
