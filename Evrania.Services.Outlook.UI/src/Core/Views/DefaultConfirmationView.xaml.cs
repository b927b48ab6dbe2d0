/*
 * Shows a confirmation popup and reports the user's choice back to whoever opened it. The view
 * receives its view model through a MEF property import and uses it as its data context. On
 * navigation, the view model fills Message and Detail from parameters. It then picks the two
 * button captions either from a ConfirmationButtons preset or from two custom text parameters.
 * Confirming publishes a PopupViewResultEvent<bool> carrying true and dismissing publishes false.
 * Both results are tagged with the DefaultConfirmationView name so a listener can tell which popup
 * answered.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Evrania.Logging;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Evrania.Services.Outlook.Ttp;

namespace Evrania.Services.Outlook.UI.Core.Views
{
    [ViewExport(ViewNames.DefaultConfirmationView)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class DefaultConfirmationView
    {
        public DefaultConfirmationView()
        {
            InitializeComponent();            
        }

        /// <summary>
        /// MEF sets this write-only import after construction, and assigning it to DataContext is
        /// what connects the view's bindings to this view model.
        /// </summary>
        [Import]
        private DefaultConfirmationViewModel ViewModel
        {
            set
            {
                DataContext = value;
            }
        }
    }

    [Export(typeof(DefaultConfirmationViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DefaultConfirmationViewModel : DefaultNotificationViewModel
    {
        /// <summary>
        /// Leaves the base services unset; when MEF composes the export it uses the importing
        /// constructor below instead.
        /// </summary>
        public DefaultConfirmationViewModel()
            : base()
        {}

        [ImportingConstructor]
        public DefaultConfirmationViewModel(
            IRegionManager regionManager,
            IEventAggregator eventAggregator,
            IServiceAgent service,
            IProfileService profileService)
            : base(regionManager, eventAggregator, service, profileService)
        { }

        #region Properties
        /// <summary>
        /// Caption of the confirm button, filled in OnNavigatedTo from a preset or a custom
        /// parameter; it is null when the custom parameter is absent or not a string.
        /// </summary>
        public string ConfirmButtonText
        {
            get
            {
                return _confirmButtonText;
            }
            set
            {
                SetProperty(ref _confirmButtonText, value);
            }
        }

        public string DismissButtonText
        {
            get
            {
                return _dismissButtonText;
            }
            set
            {
                SetProperty(ref _dismissButtonText, value);
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Confirming publishes true on PopupViewResultEvent&lt;bool&gt; under this view's name.
        /// The command is built on first read and cached in _defaultCommand, so bindings keep
        /// getting the same instance. Its can-execute delegate always returns true.
        /// </summary>
        public override System.Windows.Input.ICommand DefaultCommand
        {
            get
            {
                return _defaultCommand ?? (_defaultCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(
                    () =>
                    {
                        EventAggregator.GetEvent<PopupViewResultEvent<bool>>().Publish(new PopupViewResultPayload<bool>(
                            ViewNames.DefaultConfirmationView, true));
                    },
                    () =>
                    {
                        return true;
                    }));
            }
        }

        /// <summary>
        /// Counterpart of DefaultCommand that publishes false for the same view name, so a listener
        /// can tell the two outcomes apart; it is cached in _dismissCommand the same way.
        /// </summary>
        public System.Windows.Input.ICommand DismissCommand
        {
            get
            {
                return _dismissCommand ?? (_dismissCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(
                    () =>
                    {
                        EventAggregator.GetEvent<PopupViewResultEvent<bool>>().Publish(new PopupViewResultPayload<bool>(
                            ViewNames.DefaultConfirmationView, false));
                    },
                    () =>
                    {
                        return true;
                    }));
            }
        }
        #endregion


        #region Navigation Handling

        /// <summary>
        /// Runs when the region navigates here. A null context leaves every property unchanged. Any
        /// parameter of an unexpected type turns into null through the as casts.
        /// </summary>
        protected override void OnNavigatedTo(NavigationContext navigationContext)
        {
            if (navigationContext != null)
            {
                var content = navigationContext.Parameters[NavigationParameterNames.DefaultConfirmationView_Content] as string;
                Message = content;
                var detailContent = navigationContext.Parameters[NavigationParameterNames.DefaultConfirmationView_DetailContent] as string;
                Detail = detailContent;
                // The cast yields a value only when the parameter is a boxed ConfirmationButtons;
                // anything else gives null, which sends control to the custom-text branch.
                var confirmationButtons = navigationContext.Parameters[NavigationParameterNames.DefaultConfirmationView_ConfirmationButtons] as Nullable<ConfirmationButtons>;

                if (confirmationButtons.HasValue)   //  Use presets
                {
                    // Example: passing ConfirmationButtons.YesNo sets the captions to General_Yes
                    // and General_No. An enum value not listed falls into default and leaves both
                    // captions as they were before this navigation.
                    switch (confirmationButtons)
                    {
                        case ConfirmationButtons.OkCancel:
                            ConfirmButtonText = Resources.General_Ok;
                            DismissButtonText = Resources.General_Cancel;
                            break;
                        case ConfirmationButtons.YesNo:
                            ConfirmButtonText = Resources.General_Yes;
                            DismissButtonText = Resources.General_No;
                            break;
                        case ConfirmationButtons.ConfirmDismissReply:
                            ConfirmButtonText = Resources.Reply_ConfirmButton_Text;
                            DismissButtonText = Resources.General_Cancel;
                            break;
                        case ConfirmationButtons.ConfirmDismissForward:
                            ConfirmButtonText = Resources.Forward_ConfirmButton_Text;
                            DismissButtonText = Resources.General_Cancel;
                            break;
                        default:
                            break;
                    }
                }
                else //  Allow custom button text
                {
                    // Custom texts are read only when no preset was given; each caption is set on
                    // its own, so a missing dismiss text gives a null caption even if the confirm
                    // text is present.
                    ConfirmButtonText = navigationContext.Parameters[NavigationParameterNames.DefaultConfirmationView_ConfirmButtonText] as string;
                    DismissButtonText = navigationContext.Parameters[NavigationParameterNames.DefaultConfirmationView_DismissButtonText] as string;
                }               
            }           
        }
        #endregion

        #region Fields

        /// <summary>
        /// Cache for DismissCommand, filled on its first read.
        /// </summary>
        private System.Windows.Input.ICommand _dismissCommand;

        private ConfirmationButtons _confirmationButtons = ConfirmationButtons.OkCancel;
        
        private string _confirmButtonText;
        private string _dismissButtonText;

        #endregion

        #region Static

        #region Loggers

        private static readonly ILog Log = Logging.Log.Default.GetLogger<DefaultConfirmationViewModel>();

        #endregion

        #endregion

    }
}
