/*
 * Declares the editable settings for appearance, synchronization and telemetry, each value paired
 * with a Can flag that sits beside it. Through IChangeTracking, implementers also expose IsChanged
 * and AcceptChanges, and through INotifyPropertyChanged they expose PropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    #region Public Interfaces

    public interface IEditableSettingsDataViewModel : IChangeTracking, INotifyPropertyChanged
    {
        #region Public Properties

        // Appearance
        Array ColorThemeItems { get; }
        Windows.Interfaces.Data.ColorThemeNames Theme { get; set; }
        bool CanChangeTheme { get; set; }

        /// <summary>
        /// Like ColorThemeItems, this is an untyped Array, so a bound list receives its elements as
        /// object.
        /// </summary>
        Array ReadingPanePositionItems { get; }
        Windows.Interfaces.Data.PanePositionNames ReadingPanePosition { get; set; }
        bool CanChangeReadingPanePosition { get; set; }

        // Synchronization
        bool DisabledOnHoldItemsNotification { get; set; }
        bool CanDisabledOnHoldItemsNotification { get; set; }

        // Telemetry
        bool DisableTracking { get; set; }
        bool CanDisableTracking { get; set; }

        EditableSettingsContainerStateNames ContainerState { get; set; }

        // Command
        ICommand Save { get; set; }

        #endregion
    }

    #endregion
}
