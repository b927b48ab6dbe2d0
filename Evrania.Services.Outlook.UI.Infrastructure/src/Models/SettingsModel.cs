using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// The add-in's preferences as loaded from the settings: appearance (highlighting, reading pane, theme), the
    /// archive folder tree and list aspects, on-hold notifications and tracking, each with whether the user may
    /// change it. A new model starts unchanged.
    /// </summary>
    public class SettingsModel : ObservableBase, ISettingsModel
    {
        private bool _isHighlightEnabled;
        private PanePositionNames _readingPanePosition;
        private bool _canChangeReadingPanePosition;
        private ColorThemeNames _theme;
        private bool _canChangeTheme;
        private ArchiveFolderAspectNames _treeAspect;
        private bool _canToggleTreeAspect;
        private ArchiveFolderAspectNames _listAspect;
        private bool _canToggleListAspect;
        private bool _disabledOnHoldItemsNotification;
        private bool _canDisabledOnHoldItemsNotification;
        private bool _disableTracking;
        private bool _canDisableTracking;

        public SettingsModel()
        {
        }

        public SettingsModel(bool canChangeReadingPanePosition, PanePositionNames readingPanePosition, bool canToggleTreeAspect,
            ArchiveFolderAspectNames treeAspect, bool canToggleListAspect, ArchiveFolderAspectNames listAspect, bool isHighlightEnabled,
            bool canChangeTheme, ColorThemeNames theme, bool canDisabledOnHoldItemsNotification, bool disabledOnHoldItemsNotification,
            bool canDisableTracking, bool disableTracking)
        {
            CanChangeReadingPanePosition = canChangeReadingPanePosition;
            ReadingPanePosition = readingPanePosition;
            CanToggleTreeAspect = canToggleTreeAspect;
            TreeAspect = treeAspect;
            CanToggleListAspect = canToggleListAspect;
            ListAspect = listAspect;
            IsHighlightEnabled = isHighlightEnabled;
            CanChangeTheme = canChangeTheme;
            Theme = theme;
            CanDisabledOnHoldItemsNotification = canDisabledOnHoldItemsNotification;
            DisabledOnHoldItemsNotification = disabledOnHoldItemsNotification;
            CanDisableTracking = canDisableTracking;
            DisableTracking = disableTracking;
            AcceptChanges();
        }

        public bool IsHighlightEnabled
        {
            get { return _isHighlightEnabled; }
            set { SetProperty(ref _isHighlightEnabled, value); }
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

        public ArchiveFolderAspectNames TreeAspect
        {
            get { return _treeAspect; }
            set { SetProperty(ref _treeAspect, value); }
        }

        public bool CanToggleTreeAspect
        {
            get { return _canToggleTreeAspect; }
            set { SetProperty(ref _canToggleTreeAspect, value); }
        }

        public ArchiveFolderAspectNames ListAspect
        {
            get { return _listAspect; }
            set { SetProperty(ref _listAspect, value); }
        }

        public bool CanToggleListAspect
        {
            get { return _canToggleListAspect; }
            set { SetProperty(ref _canToggleListAspect, value); }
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
    }
}
