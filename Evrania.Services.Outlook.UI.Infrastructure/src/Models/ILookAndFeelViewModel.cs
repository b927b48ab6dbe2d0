/*
 * Gives read-only access to the editable settings for the look and feel view.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public interface ILookAndFeelViewModel
    {
        IEditableSettingsDataViewModel EditableSettingsData { get; }
    }
}
