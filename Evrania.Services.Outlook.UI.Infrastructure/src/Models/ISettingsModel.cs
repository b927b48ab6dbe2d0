/*
 * Declares the stored settings for appearance, archive folder aspects, synchronization and
 * telemetry. Every value except IsHighlightEnabled has a Can flag beside it. Through
 * IChangeTracking, implementers report IsChanged and accept changes with AcceptChanges.
 */
using System.ComponentModel;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public interface ISettingsModel : IChangeTracking
    {
        // Appearance
        bool IsHighlightEnabled { get; set; }

        /// <summary>
        /// This has the same type and the same Can flag pairing as in
        /// IEditableSettingsDataViewModel.
        /// </summary>
        PanePositionNames ReadingPanePosition { get; set; }

        bool CanChangeReadingPanePosition { get; set; }

        ColorThemeNames Theme { get; set; }

        bool CanChangeTheme { get; set; }

        // Archive Folder
        ArchiveFolderAspectNames TreeAspect { get; set; }

        bool CanToggleTreeAspect { get; set; }

        ArchiveFolderAspectNames ListAspect { get; set; }

        bool CanToggleListAspect { get; set; }

        // Synchronization
        bool DisabledOnHoldItemsNotification { get; set; }

        bool CanDisabledOnHoldItemsNotification { get; set; }

       

        // Telemetry        
        bool DisableTracking { get; set; }

        bool CanDisableTracking { get; set; }
    }
}
