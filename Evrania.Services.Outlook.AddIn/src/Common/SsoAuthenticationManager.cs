using System;
using System.Windows.Forms;
using Evrania.Logging;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension;
using Evrania.Services.Outlook.Extension.Authentication;
using Evrania.Services.Outlook.Extension.Views;
using Evrania.Services.Outlook.Extension.WinFormsLegacy;
using Evrania.Services.Windows.Interfaces.Data.Authentication;

namespace Evrania.Services.Outlook.AddIn
{
    /// <summary>
    /// Automatic single sign-on the local service asks for: for a domain user the identity provider's page is
    /// opened in a sign-in window (SsoAuthenticationControl), and the SAML key its redirect carries
    /// ("...?status=...&amp;key=...") is handed back to the service.
    /// </summary>
    internal static class SsoAuthenticationManager
    {
        private const string SamlKeyFlag = "key=";
        private const char SamlKeySeparator = '&';

        private static readonly ILog _log = Log.Default.GetLogger(typeof(SsoAuthenticationManager));

        /// <summary>Only a domain user can be signed in without typing credentials.</summary>
        public static bool CanAuthenticate(bool isDomainUser)
        {
            return isDomainUser;
        }

        /// <summary>
        /// Shows the provider's sign-in window on the UI thread, owned by the mail client's main window, until
        /// the provider has redirected back or failed; returns the SAML key, or null when there is none.
        /// </summary>
        public static string GetSamlKey(SingleSignOnData ssoData, AddInApplication application)
        {
            string samlKey = null;

            UiScheduler.UiExecuteSync(() =>
            {
                using (var form = new Form())
                using (var ssoView = new SsoAuthenticationControl { Dock = DockStyle.Fill })
                {
                    form.Text = Resources.SingleSignOnDialogHeaderText;
                    form.StartPosition = FormStartPosition.CenterParent;
                    form.ShowInTaskbar = false;
                    form.Controls.Add(ssoView);

                    ssoView.SsoProviderCompleted += (sender, e) =>
                    {
                        if (e.SsoAuthStatus == FederationStates.SsoProviderCompleted)
                        {
                            samlKey = ExtractSamlKey(e.IdpParams);
                        }

                        form.Close();
                    };

                    form.Shown += (sender, e) =>
                    {
                        if (!ssoView.NavigateToProviderUrl(ssoData))
                        {
                            form.Close();
                        }
                    };

                    form.ShowDialog(application?.Utils?.GetCurrentExplorerHandle());
                }
            });

            return samlKey;
        }

        /// <summary>The value of "key=" in the provider's redirect query; null when missing, empty or "null".</summary>
        private static string ExtractSamlKey(string query)
        {
            if (string.IsNullOrWhiteSpace(query))
            {
                return null;
            }

            var startIndex = query.IndexOf(SamlKeyFlag, StringComparison.Ordinal);
            if (startIndex < 0)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("{0}: SSO redirect carries no SAML key.", "AUTH");
                }
                return null;
            }

            startIndex += SamlKeyFlag.Length;
            var endIndex = query.IndexOf(SamlKeySeparator, startIndex);
            var key = endIndex != -1 ? query.Substring(startIndex, endIndex - startIndex) : query.Substring(startIndex);

            return string.IsNullOrEmpty(key) || string.Equals(key, "null", StringComparison.InvariantCultureIgnoreCase) ? null : key;
        }
    }
}
