/*
 * Supplies an ILookAndFeelViewModel whose editable settings are fixed in the constructor and
 * shared as one instance per MEF container.
 */
using Evrania.Services.Windows.Interfaces.Data;
using System.ComponentModel.Composition;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models.Designtime
{
    [Export(typeof(MoqLookAndFeelViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MoqLookAndFeelViewModel : ILookAndFeelViewModel
    {
        [ImportingConstructor]
        public MoqLookAndFeelViewModel()
        {
            // Every Can flag is true, so each setting is presented as changeable. On-hold
            // notifications are disabled, tracking stays enabled, the reading pane sits at the
            // bottom, and the theme is Office2013LightGray.
            EditableSettingsData = new EditableSettingsDataViewModel
                {
                    CanChangeTheme = true,
                    Theme = ColorThemeNames.Office2013LightGray,
                    ReadingPanePosition = PanePositionNames.Bottom,
                    CanDisabledOnHoldItemsNotification = true,
                    DisabledOnHoldItemsNotification = true,
                    CanDisableTracking = true,
                    DisableTracking = false
                };
        }

        public IEditableSettingsDataViewModel EditableSettingsData { get; set; }
    }
}
