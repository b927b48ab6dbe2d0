/*
 * Backs one shared feedback page with four commands. Three pass a fixed web address to the
 * feedback service to open, and the fourth asks that service to activate its container. Only the
 * importing constructor builds the commands and sets the service. Every CanExecute delegate
 * returns true, so this class never disables the bound controls. Because the export is Shared, MEF
 * hands every importer the same instance.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Outlook.UI.Infrastructure.Services;

namespace Evrania.Services.Outlook.UI.Modules.Settings.Views.Feedback
{
    [Export(typeof(FeedbackViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class FeedbackViewModel : NavigationAwareViewModelBase, IFeedbackViewModel
    {
        private ICommand _contactSupportCommand;
        private ICommand _askAQuestionCommand;
        private ICommand _shareAnIdeaCommand;
        private ICommand _submitTechnicalInformationCommand;

        /// <summary>
        /// This constructor sets neither the service nor any command, so all four command
        /// properties stay null.
        /// </summary>
        public FeedbackViewModel()
        {
        }

        [ImportingConstructor]
        public FeedbackViewModel(IRegionManager regionManager, IEventAggregator eventAggregator,
            IServiceAgent service, IProfileService profileService, IFeedbackService feedbackService) :
            base(regionManager, eventAggregator, service, profileService)
        {
            FeedbackService = feedbackService;

            // Each command is built once, with the matching Execute and CanExecute pair. The
            // CanExecute results never change, so nothing here calls RaiseCanExecuteChanged.
            ContactSupportCommand = new DelegateCommand(ExecuteContactSupportCommand, CanExecuteContactSupportCommand);
            AskAQuestionCommand = new DelegateCommand(ExecuteAskAQuestionCommand, CanExecuteAskAQuestionCommand);
            ShareAnIdeaCommand = new DelegateCommand(ExecuteShareAnIdeaCommand, CanExecuteShareAnIdeaCommand);
            SubmitTechnicalInformationCommand = new DelegateCommand(ExecuteSubmitTechnicalInformationCommand, CanExecuteSubmitTechnicalInformationCommand);
        }

        private IFeedbackService FeedbackService { get; }

        #region Command Actions

        private void ExecuteContactSupportCommand()
        {
            // The address goes to the service unchanged; how the link is opened is decided by
            // LaunchExternalLink.
            FeedbackService.LaunchExternalLink("https://www.vendor.example/customer-success/technical-support");
        }

        private bool CanExecuteContactSupportCommand()
        {
            return true;
        }

        private void ExecuteAskAQuestionCommand()
        {
            FeedbackService.LaunchExternalLink("https://community.vendor.example/community/community-forums");
        }

        private bool CanExecuteAskAQuestionCommand()
        {
            return true;
        }
        
        private void ExecuteShareAnIdeaCommand()
        {
            FeedbackService.LaunchExternalLink("https://community.vendor.example/community/share-ideas");
        }

        private bool CanExecuteShareAnIdeaCommand()
        {
            return true;
        }

        private void ExecuteSubmitTechnicalInformationCommand()
        {
            // The call is not awaited, so the command returns before any asynchronous activation
            // work finishes, and no result or failure is observed here.
            FeedbackService.ActivateContainerAsync();
        }

        private bool CanExecuteSubmitTechnicalInformationCommand()
        {
            return true;
        }

        #endregion

        #region Commands & Events

        /// <summary>
        /// Each command setter goes through SetProperty, so assigning a different command raises
        /// PropertyChanged and bound controls pick up the replacement.
        /// </summary>
        public ICommand ContactSupportCommand
        {
            get { return _contactSupportCommand; }
            set { SetProperty(ref _contactSupportCommand, value); }
        }
        
        public ICommand AskAQuestionCommand
        {
            get { return _askAQuestionCommand; }
            set { SetProperty(ref _askAQuestionCommand, value); }
        }
        
        public ICommand ShareAnIdeaCommand
        {
            get { return _shareAnIdeaCommand; }
            set { SetProperty(ref _shareAnIdeaCommand, value); }
        }
        
        public ICommand SubmitTechnicalInformationCommand
        {
            get { return _submitTechnicalInformationCommand; }
            set { SetProperty(ref _submitTechnicalInformationCommand, value); }
        }
        #endregion
    }
}
