/*
 * Exposes the shared settings service's editable settings data to a look-and-feel view. It also
 * asks that service to set its context each time the view is navigated to.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Outlook.UI.Infrastructure.Services;

namespace Evrania.Services.Outlook.UI.Modules.Settings.Views.LookAndFeel
{
    /// <summary>
    /// A Shared creation policy means MEF hands every importer of this type the same instance.
    /// </summary>
    [Export(typeof(LookAndFeelViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LookAndFeelViewModel : NavigationAwareViewModelBase, ILookAndFeelViewModel
    {
        [ImportingConstructor]
        public LookAndFeelViewModel(IRegionManager regionManager,
                                    IEventAggregator eventAggregator,
                                    IServiceAgent service,
                                    IProfileService profileService,
                                    IArchiveFolderService archiveFolderService,
                                    IWindowService windowService,
                                    ISettingsService settingsService)
            : base(regionManager,
                eventAggregator,
                service,
                profileService,
                windowService,
                settingsService)
        {

        }

        #region Methods

        /// <summary>
        /// No check for repeated navigation is made, so SetContext runs on every arrival at this
        /// view.
        /// </summary>
        protected override void OnNavigatedTo(NavigationContext navigationContext)
        {
            SettingsService.SetContext();
        }        

        #endregion

        #region Properties
        /// <summary>
        /// The value is not cached: each read goes back to SettingsService, so the view sees
        /// whatever object the service holds at that moment.
        /// </summary>
        public IEditableSettingsDataViewModel EditableSettingsData
        {
            get { return SettingsService.EditableSettingsData; }
        }

        #endregion

    }
}
