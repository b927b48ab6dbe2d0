/*
 * Backs the popup that asks the user to confirm recipients flagged by validation before a message
 * is sent. A validation result arrives either as a navigation parameter or through a constructor.
 * Initialize copies its match flags, composes the header text from them and copies its match list
 * for binding. The Yes and No commands answer the compose view by publishing a boolean popup
 * result. A new instance is created for each import, and a derived sample class fills the same
 * properties with fixed matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using System.ComponentModel.Composition;
using System.Collections.ObjectModel;
using Evrania.Services.Outlook.Ttp.Model;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.Ttp.Views
{
    [Export(typeof(TtpRecipientValidationViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TtpRecipientValidationViewModel : NavigationAwareViewModelBase
    {
        private ICommand _yesCommand;

        private ICommand _noCommand;

        private string _headerText;

        private ObservableCollection<TtpRecipientValidationMatch> _matchList;

        public TtpRecipientValidationViewModel()
        {
        }

        [ImportingConstructor]
        public TtpRecipientValidationViewModel(
           IRegionManager regionManager,
           IEventAggregator eventAggregator,
           IServiceAgent service,
           IProfileService profileService)
           : base(regionManager, eventAggregator, service, profileService)
        {
        }

        /// <summary>
        /// Builds directly from a result without injected services; a null result leaves every
        /// property at its default.
        /// </summary>
        public TtpRecipientValidationViewModel(TtpRecipientValidationResult ttpRecipientValidationResult)
        {
            Initialize(ttpRecipientValidationResult);
        }

        protected override void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Only a non-empty parameter set is read. A value under the key that is not a
            // TtpRecipientValidationResult becomes null through the cast, and Initialize then
            // returns without changes.
            if (navigationContext?.Parameters != null && navigationContext.Parameters.Any())
            {
                var ttpMailPreviewData = navigationContext.Parameters["TtpMailPreviewData"] as TtpRecipientValidationResult;
                Initialize(ttpMailPreviewData);
            }

            base.OnNavigatedTo(navigationContext);
        }

        /// <summary>
        /// Flags are copied before the header is built. They are plain auto-properties, so unlike
        /// HeaderText and MatchList their changes raise no notification.
        /// </summary>
        public void Initialize(TtpRecipientValidationResult ttpRecipientValidationResult)
        {
            if (ttpRecipientValidationResult == null)
            {
                return;
            }

            DisplayNameMatch = ttpRecipientValidationResult.DisplayNameMatch;
            EmailPrefixNameMatch = ttpRecipientValidationResult.EmailPrefixNameMatch;
            AccountProfileMatch = ttpRecipientValidationResult.AccountProfileMatch;
            Match = ttpRecipientValidationResult.Match;

            // Each true flag adds one sentence and a line break, in a fixed order. For example,
            // with only DisplayNameMatch set, the text is the display-name sentence, a newline,
            // another newline, then the closing question. NewRecipientMatch also adds a blank line
            // before its sentence and is not stored as a property.
            var sb = new StringBuilder();

            if (ttpRecipientValidationResult.DisplayNameMatch)
            {
                sb.Append(
                    "TTP detected a similar email in your address book with the same recipient display name but a different email address.");
                sb.Append(Environment.NewLine);
            }

            if (ttpRecipientValidationResult.EmailPrefixNameMatch)
            {
                sb.Append("TTP detected a similar email in your address book with the same email prefix.");
                sb.Append(Environment.NewLine);
            }

            if (ttpRecipientValidationResult.AccountProfileMatch)
            {
                sb.Append(
                    "It appears that you have multiple accounts configured. TTP detected an attempt to send email to a recipient with a different account.");
                sb.Append(Environment.NewLine);
            }

            if (ttpRecipientValidationResult.NewRecipientMatch)
            {
                sb.Append(Environment.NewLine);
                sb.Append("It appears that you want to reply or forward an email and you added additional recipients.");
                sb.Append(Environment.NewLine);
            }
            // This break always runs, so the question is separated from the flag sentences by a
            // blank line, or starts after one newline when no flag is set.
            sb.Append(Environment.NewLine);

            sb.Append("Did you mean to send the email to this recipient(s)?");
            HeaderText = sb.ToString();

            // The match list is copied into a new collection, so later changes to the result's
            // list do not reach the view; a null list makes the ObservableCollection constructor
            // throw.
            MatchList = new ObservableCollection<TtpRecipientValidationMatch>(ttpRecipientValidationResult.MatchList);
        }

        /// <summary>
        /// Created lazily once and always executable, it publishes a true result addressed to the
        /// TtpCompose view name through the event aggregator. EventAggregator must be set, or
        /// invoking the command throws.
        /// </summary>
        public ICommand YesCommand => _yesCommand ?? (_yesCommand = new DelegateCommand(
                                    () =>
                                    {
                                        EventAggregator
                                            .GetEvent<PopupViewResultEvent<bool>>().Publish(
                                                new PopupViewResultPayload<bool>(
                                                    ViewNames.TtpCompose,
                                                    true));
                                    },
                                    () => true));

        /// <summary>
        /// Same as YesCommand, but publishes false for the compose view.
        /// </summary>
        public ICommand NoCommand => _noCommand ?? (_noCommand = new DelegateCommand(
                                    () =>
                                    {
                                        EventAggregator
                                            .GetEvent<PopupViewResultEvent<bool>>().Publish(
                                                new PopupViewResultPayload<bool>(
                                                    ViewNames.TtpCompose,
                                                    false));
                                    },
                                    () => true));

        public bool DisplayNameMatch { get; set; }

        public bool EmailPrefixNameMatch { get; set; }

        public bool AccountProfileMatch { get; set; }

        public bool Match { get; set; }

        public string HeaderText
        {
            get => _headerText;
            set => SetProperty(ref _headerText, value);
        }

        public ObservableCollection<TtpRecipientValidationMatch> MatchList
        {
            get => _matchList;
            set => SetProperty(ref _matchList, value);
        }
    }

    /// <summary>
    /// Runs the parameterless base constructor, then loads three sample matches, one for each match
    /// type, and a header built from the same sentences Initialize produces, without going through
    /// Initialize.
    /// </summary>
    public class TtpRecipientValidationViewModelMoq : TtpRecipientValidationViewModel
    {
        public TtpRecipientValidationViewModelMoq()
        {
            var dummyResults = new List<TtpRecipientValidationMatch>
            {
               new TtpRecipientValidationMatch("corp.example",
                   new MailAddress("John Doe", "idoe@corp.example"),
                   new List<MailAddress>
                   {
                       new MailAddress("John Doe", "jdoe@partner.example"),
                       new MailAddress("John Doe", "john@vendor.example"),
                   }, TtpRecipientValidationMatchType.DisplayName),

                new TtpRecipientValidationMatch("corp.example",
                    new MailAddress("John Doe Outlook", "john1@corp.example"),
                    new List<MailAddress>
                    {
                        new MailAddress("John Doe", "john1@partner.example"),
                    }, TtpRecipientValidationMatchType.EmailPrefix),

                new TtpRecipientValidationMatch("corp.example",
                    new MailAddress("John Doe Outlook", "john1@outlook.com"),
                    new List<MailAddress>
                    {
                        new MailAddress("John Doe", "john1@partner.example"),
                    }, TtpRecipientValidationMatchType.AccountProfile)
            };

            MatchList = new ObservableCollection<TtpRecipientValidationMatch>(dummyResults);

            DisplayNameMatch = true;
            Match = true;
            AccountProfileMatch = true;

            var sb = new StringBuilder();

            sb.Append(
                    "TTP detected a similar email in your address book with the same recipient display name but a different email address.");
            sb.Append(Environment.NewLine);

            sb.Append("TTP detected a similar email in your address book with the same email prefix.");
            sb.Append(Environment.NewLine);

            sb.Append(
                    "It appears that you have multiple accounts configured. TTP detected an attempt to send email to a recipient with a different account.");
            sb.Append(Environment.NewLine);
            sb.Append(Environment.NewLine);

            sb.Append("Did you mean to send the email to this recipient(s)?");

            HeaderText = sb.ToString();
        }
    }
}
