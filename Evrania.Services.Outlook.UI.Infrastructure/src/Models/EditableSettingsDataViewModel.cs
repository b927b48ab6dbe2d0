using System;
using System.Linq;
using System.Windows.Input;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// The look-and-feel page's copy of the preferences: the choices it offers (themes, reading pane positions),
    /// what the user picked, what may be changed, the page state and the Save command. IsChanged tells whether
    /// there is anything to save.
    /// </summary>
    public class EditableSettingsDataViewModel : ObservableBase, IEditableSettingsDataViewModel
    {
        private ColorThemeNames _theme;
        private bool _canChangeTheme;
        private PanePositionNames _readingPanePosition;
        private bool _canChangeReadingPanePosition;
        private bool _disabledOnHoldItemsNotification;
        private bool _canDisabledOnHoldItemsNotification;
        private bool _disableTracking;
        private bool _canDisableTracking;
        private EditableSettingsContainerStateNames _containerState;
        private ICommand _save;

        /// <summary>
        /// The themes there are to choose from.
        /// </summary>
        public Array ColorThemeItems
        {
            get { return new[] { ColorThemeNames.Default, ColorThemeNames.Light, ColorThemeNames.Dark, ColorThemeNames.Adcon }; }
        }

        /// <summary>
        /// Each reading pane position once (the enum names some positions twice).
        /// </summary>
        public Array ReadingPanePositionItems
        {
            get { return Enum.GetValues(typeof(PanePositionNames)).Cast<PanePositionNames>().Distinct().ToArray(); }
        }

        public ColorThemeNames Theme
        {
            get { return _theme; }
            set { SetProperty(ref _theme, value); }
        }

        public bool CanChangeTheme
        {
            get { return _canChangeTheme; }
            set { SetProperty(ref _canChangeTheme, value); }
        }

        public PanePositionNames ReadingPanePosition
        {
            get { return _readingPanePosition; }
            set { SetProperty(ref _readingPanePosition, value); }
        }

        public bool CanChangeReadingPanePosition
        {
            get { return _canChangeReadingPanePosition; }
            set { SetProperty(ref _canChangeReadingPanePosition, value); }
        }

        public bool DisabledOnHoldItemsNotification
        {
            get { return _disabledOnHoldItemsNotification; }
            set { SetProperty(ref _disabledOnHoldItemsNotification, value); }
        }

        public bool CanDisabledOnHoldItemsNotification
        {
            get { return _canDisabledOnHoldItemsNotification; }
            set { SetProperty(ref _canDisabledOnHoldItemsNotification, value); }
        }

        public bool DisableTracking
        {
            get { return _disableTracking; }
            set { SetProperty(ref _disableTracking, value); }
        }

        public bool CanDisableTracking
        {
            get { return _canDisableTracking; }
            set { SetProperty(ref _canDisableTracking, value); }
        }

        public EditableSettingsContainerStateNames ContainerState
        {
            get { return _containerState; }
            set { SetProperty(ref _containerState, value); }
        }

        public ICommand Save
        {
            get { return _save; }
            set { SetProperty(ref _save, value); }
        }
    }
}
