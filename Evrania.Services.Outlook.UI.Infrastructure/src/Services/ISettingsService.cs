/*
 * Declares the settings service: stored and editable settings data, preference saving, theme
 * loading and reset, and toggling of aspects per container. IsInitialised reports state separately
 * from the Initialise call it inherits.
 */
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;

namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    public interface ISettingsService : INotifyPropertyChanged, IDisposable, IRequireInitialisation
    {
        ISettingsModel SettingsData { get; set; }

        IEditableSettingsDataViewModel EditableSettingsData { get; set; }

        Boolean IsInitialised { get; }

        Task SavePreferencesAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Unlike SavePreferencesAsync, the theme calls take no cancellation token.
        /// </summary>
        Task LoadTheme();

        Task ResetTheme();

        void ToggleAspect(ArchiveFolderAspectContainerNames container);

        void SetContext();
    }
}
