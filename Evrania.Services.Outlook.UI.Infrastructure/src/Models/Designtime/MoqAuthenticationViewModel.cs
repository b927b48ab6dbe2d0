/*
 * Builds an IAuthenticationListViewModel that holds fourteen authentication method view models,
 * each fixed to a different mix of type, status, two-step flag, registration URL and workflow
 * state. The constructor runs in three steps. It first builds one password validator, then fills
 * AuthMethodsVm in a set order, and only then picks one entry as SelectedMethod, since the pick
 * reads by index from the filled list. The commands and AuthManager are never assigned here, so
 * they stay null.
 */
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.UI.Infrastructure.Converters;
using Evrania.Services.Outlook.UI.Infrastructure.Extensions;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Evrania.Services.Windows.Interfaces.Data.Authentication;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Input;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models.Designtime
{
    /// <summary>
    /// Shared creation policy means one instance per MEF container, so every import sees the same
    /// list and the same selected method.
    /// </summary>
    [Export(typeof(MoqAuthenticationViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    public sealed class MoqAuthenticationViewModel : IAuthenticationListViewModel
    {
        /// <summary>
        /// Represents a default internal converter for translating strings to other types.
        /// </summary>
        internal TranslateConverter Translator { get; } = new TranslateConverter();

        [ImportingConstructor]
        public MoqAuthenticationViewModel()
        {
            // The collection has to exist before the Add calls below. SelectedMethod is cleared
            // first and set only after every entry is in place.
            AuthMethodsVm = new ObservableCollection<IAuthenticationMethodViewModel>();
            SelectedMethod = null;

            // One SecureStringValidator with seven rules is built once and given to five of the
            // credential entries, so those entries share this one instance. The first five rules
            // are regex lookaheads anchored at the start of the value. They require at least 12
            // characters, then at least one lowercase letter, one uppercase letter, one digit and
            // one character from the listed symbol set. For example, an 11-character value that
            // has all four character classes fails only the length rule. The 12 appears in both
            // the message format and the pattern, so changing the minimum means changing both.
            var pwdValidator = new SecureStringValidator(new List<ISecureStringRule>
                                                            {
                                                                new SecureStringRegExValidationRule("PasswordMinLength",
                                                                                                    string.Format(Resources.Settings_Password_AMinimumOfCharacters,
                                                                                                                  12),
                                                                                                    "^(?=.{" + 12.ToString() + ",})"),
                                                                new SecureStringRegExValidationRule("PasswordLowerChar",
                                                                                                    Resources.Settings_Password_IncludeAtLeastOneLowercaseCharacter,
                                                                                                    "^(?=.*[a-z])"),
                                                                new SecureStringRegExValidationRule("PasswordUpperChar",
                                                                                                    Resources.Settings_Password_IncludeAtLeastOneUppercaseCharacter,
                                                                                                    "^(?=.*[A-Z])"),
                                                                new SecureStringRegExValidationRule("PasswordNumericChar",
                                                                                                    Resources.Settings_Password_IncludeAtLeastOneNumericCharacter,
                                                                                                    "^(?=.*\\d)"),
                                                                new SecureStringRegExValidationRule("PasswordSpecialChar",
                                                                                                    Resources.Settings_Password_IncludeAtLeastOneSpecialCharacter,
                                                                                                    @"^(?=.*[\(\)\{\}\[\]*+=/\-_<>?~&^%$£!@#$.;])"),
                                                                new SecureStringEqualComparisonRule("NewAndConfirmationPwdAreEqual",
                                                                                                    Resources.Settings_Password_NewAndConfirmPasswordsMustBeEquals),
                                                                new SecureStringSimilarityComparisonRule("PasswordNotSimilarValid",
                                                                                                         Resources.Settings_Password_CurrentAndNewPasswordAreTooSimilar)
                                                            });

            // Integrated
            AuthMethodsVm.Add(new IntegratedAuthenticationMethodViewModel
            {
                AuthStatus = AuthMethodStatus.Completed
            });

            // Credential (Ok, No)
            AuthMethodsVm.Add(new CredentialAuthenticationMethodViewModel
            {
                AuthType = AuthMethodType.CredentialSecureMessagingPortal,
                AuthStatus = AuthMethodStatus.NotCompleted,
                IsTwoStepAuthentication = false
            });

            // SecureMessagingPortal (Required for Registration)
            AuthMethodsVm.Add(new CredentialAuthenticationMethodViewModel
            {
                AuthType = AuthMethodType.CredentialSecureMessagingPortal,
                AuthStatus = AuthMethodStatus.RequiredTotpRegistration,
                IsTwoStepAuthentication = true,
                RegistrationUrl = "http://testurl-registration.dummy-corp.org"
            });

            // SecureMessagingPortal (Required for TVC Entry)
            AuthMethodsVm.Add(new CredentialAuthenticationMethodViewModel
            {
                AuthType = AuthMethodType.CredentialSecureMessagingPortal,
                AuthStatus = AuthMethodStatus.RequiredTwoStepVerification,
                IsTwoStepAuthentication = true
            });

            // SecureMessagingPortal (Required with Registration + TVC Entry)
            AuthMethodsVm.Add(new CredentialAuthenticationMethodViewModel
            {
                AuthType = AuthMethodType.CredentialSecureMessagingPortal,
                AuthStatus = AuthMethodStatus.RequiredTotpRegistrationAndTwoStepVerification,
                IsTwoStepAuthentication = true
            });

            // AppPassword (No)
            AuthMethodsVm.Add(new CredentialAuthenticationMethodViewModel
            {
                AuthType = AuthMethodType.CredentialOutlook,
                AuthStatus = AuthMethodStatus.RequiredTotpRegistration,
                IsTwoStepAuthentication = false
            });

            // AppPassword (Required for 2SV Entry)
            AuthMethodsVm.Add(new CredentialAuthenticationMethodViewModel
            {
                AuthType = AuthMethodType.CredentialOutlook,
                AuthStatus = AuthMethodStatus.RequiredTwoStepVerification,
                AuthWorkflowState = AuthWorkflowState.TwoStepVerificationCodeEntry,
                VerificationCodeDeliveryMethod = VerificationCodeDeliveryMethod.Sms,
                VerificationCodeDeliveryAddress = "**45",
                IsTwoStepAuthentication = true,
                PasswordValidator = pwdValidator
            });

            // AppPassword (Failed)
            AuthMethodsVm.Add(new CredentialAuthenticationMethodViewModel
            {
                AuthType = AuthMethodType.CredentialOutlook,
                AuthStatus = AuthMethodStatus.Failed,
                IsTwoStepAuthentication = true,
                PasswordValidator = pwdValidator
            });

            // AppPassword (Ok)
            AuthMethodsVm.Add(new CredentialAuthenticationMethodViewModel
            {
                AuthType = AuthMethodType.CredentialOutlook,
                AuthStatus = AuthMethodStatus.RequiredTotpRegistrationAndTwoStepVerification,
                AuthWorkflowState = AuthWorkflowState.TotpRegisteredVerificationCodeEntry,
                IsTwoStepAuthentication = true,
                IsTotpRegistrationProcessActive = false,
                RegistrationUrl = "http://testurl-registration.dummy-corp.org",
                VerificationCodeDeliveryMethod = VerificationCodeDeliveryMethod.Sms,
                VerificationCodeDeliveryAddress = "**45",
                PasswordValidator = pwdValidator
            });

            // AppPassword (Ok with ManualRegistration)
            AuthMethodsVm.Add(new CredentialAuthenticationMethodViewModel
            {
                AuthType = AuthMethodType.CredentialOutlook,
                AuthStatus = AuthMethodStatus.RequiredTotpRegistrationAndTwoStepVerification,
                IsTwoStepAuthentication = true,
                RegistrationUrl = "http://testurl-registration.dummy-corp.org",
                IsTotpRegistrationProcessActive = true,
                PasswordValidator = pwdValidator
            });

            // AppPassword (Ok with no registration link)
            AuthMethodsVm.Add(new CredentialAuthenticationMethodViewModel
            {
                AuthType = AuthMethodType.CredentialOutlook,
                AuthStatus = AuthMethodStatus.RequiredTotpRegistrationAndTwoStepVerification,
                IsTwoStepAuthentication = true,
                RegistrationUrl = null
            });

            // SSO (Disabled)
            AuthMethodsVm.Add(new SsoAuthenticationMethodViewModel
            {
                AuthType = AuthMethodType.IntegratedSso,
                AuthStatus = AuthMethodStatus.Disabled
            });

            // AppPassword (Required for SecureMessagingPortal registration, this case will actually display as if SecureMessagingPortal were required.
            AuthMethodsVm.Add(new CredentialAuthenticationMethodViewModel
            {
                AuthType = AuthMethodType.CredentialOutlook,
                AuthStatus = AuthMethodStatus.RequiredCredentialSecureMessagingPortal,
                IsTwoStepAuthentication = true,
                RegistrationUrl = "http://testurl-registration.dummy-corp.org",
                PasswordValidator = pwdValidator
            });

            // AppPassword (Failed)
            AuthMethodsVm.Add(new CredentialAuthenticationMethodViewModel
            {
                AuthType = AuthMethodType.CredentialOutlook,
                AuthStatus = AuthMethodStatus.Failed,
                IsTwoStepAuthentication = true
            });

            // The list has fourteen entries, so valid indexes run from 0 to 13. Index 8 is the
            // ninth entry, the AppPassword (Ok) case, whose status is
            // RequiredTotpRegistrationAndTwoStepVerification and whose workflow state is
            // TotpRegisteredVerificationCodeEntry. Any index of 14 or more makes the indexer throw
            // ArgumentOutOfRangeException.
            const int selectedIndex = 8; // Index for the selected method within the available list...
            SelectedMethod = AuthMethodsVm[selectedIndex];
            // Only the chosen entry is flagged as selected and gets its test status set to
            // Completed. No other entry is touched.
            SelectedMethod.IsSelected = true;
            SelectedMethod.TestStatus = MethodActionStatus.Completed;

            // With index 8 the status is not Failed, so MessageInfo stays unset. Choosing index 7
            // or 13, the two Failed entries, would take this branch. The branch fills MessageInfo
            // by passing the status enum through Translator and casting the result to string.
            if (SelectedMethod.AuthStatus == AuthMethodStatus.Failed)
                SelectedMethod.MessageInfo = (string)Translator.Convert(SelectedMethod.AuthStatus, typeof(object), null, CultureInfo.CurrentUICulture);

            // Called last, after every property of the selected entry has been set, so the
            // commands are refreshed against the final state. Moving this call earlier would
            // refresh them before IsSelected, TestStatus and MessageInfo change.
            SelectedMethod.InvalidateCommands();
        }

        /// <summary>
        /// Nothing here assigns a progress message, so this keeps the enum's default value.
        /// </summary>
        public AuthenticationMethodsProgressMessageNames AuthenticationMethodsProgressMessage { get; set; }

        /// <summary>
        /// Never set in this class, so no authentication service is reachable through this view
        /// model.
        /// </summary>
        public IAuthenticationService AuthManager { get; set; }

        /// <summary>
        /// The setter lets a caller replace the whole collection, and SelectedMethod is not checked
        /// against the new collection when that happens.
        /// </summary>
        public ObservableCollection<IAuthenticationMethodViewModel> AuthMethodsVm { get; set; }

        /// <summary>
        /// Get-only and never assigned, so this command and ShowAuthenticationSettingsHelp both
        /// stay null.
        /// </summary>
        public ICommand RetryRefreshAuthenticationMethods { get; }

        public IAuthenticationMethodViewModel SelectedMethod { get; set; }

        public ICommand ShowAuthenticationSettingsHelp { get; }
    }
}
