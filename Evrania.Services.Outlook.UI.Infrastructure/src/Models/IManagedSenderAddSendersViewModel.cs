/*
 * Declares the add-senders view model for one managed sender type. It holds header and help text,
 * the address being typed with its watermark, and the list of addresses to add. It also holds busy
 * flags for adding, saving and removing, and add, OK and cancel commands, each with its own text
 * and tooltip. The same file holds the sender type and show-option enums.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public interface IManagedSenderAddSendersViewModel : INotifyPropertyChanged
    {
        ManagedSenderTypeNames SendersType { get; }

        bool IsAdding { get; set; }

        bool IsSaving { get; set; }

        bool IsRemoving { get; set; }

        string Header { get; set; }

        string HelpText { get; set; }

        string AddressToAdd { get; set; }

        string AddressToAddWatermark { get; set; }

        ObservableCollection<IManagedSenderAddSendersItemViewModel> AddressesToAdd { get; set; }

        ICommand AddCommand { get; set; }

        string AddCommandText { get; set; }

        string AddCommandTooltip { get; set; }

        ICommand OkCommand { get; set; }

        string OkCommandText { get; set; }

        string OkCommandTooltip { get; set; }

        ICommand CancelCommand { get; set; }

        string CancelCommandText { get; set; }

        string CancelCommandTooltip { get; set; }
    }

    /// <summary>
    /// Blocked is 0, so a default value reads as Blocked, not Unknown.
    /// </summary>
    public enum ManagedSenderTypeNames
    {
        Blocked,

        Permitted,

        AutoPermitted,

        Trusted,

        Unknown
    }

    /// <summary>
    /// All is 0 and the default; the values run up to 7 for TrustedSender.
    /// </summary>
    public enum ManagedSendersShowOptionNames
    {
        All,

        Domains,

        EmailAddresses,

        WouldHaveBeenMicro,

        RecipientEnterprise,

        EditableRecipientEnterprise,

        EditableMicro,

        TrustedSender
    }
}
