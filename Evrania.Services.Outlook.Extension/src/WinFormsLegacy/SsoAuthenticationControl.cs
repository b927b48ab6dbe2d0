/*
 * Hosts an embedded web browser that walks the user through single sign-on at an identity provider
 * and reports the outcome through SsoProviderCompleted. NavigateToProviderUrl validates the SSO
 * data, ends the WinINet browser session, turns on navigation and event monitoring, then loads the
 * provider URL. Each completed page is checked first for the expected redirect or a SAML login
 * path, then for an error recognisable from the page title; either result turns navigation off and
 * raises the event. ShowAuthStatus replaces the browser content with an embedded HTML page chosen
 * by status. The _monitorWebBrowserEvents flag gates all three browser handlers, so pages loaded
 * after a result is reported are ignored.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Evrania.Logging;
using Evrania.Services.Outlook.Extension.Authentication;
using Evrania.Services.Outlook.Extension.Views;
using Evrania.Services.Windows.Interfaces.Data.Authentication;
namespace Evrania.Services.Outlook.Extension.WinFormsLegacy
{
    public class SsoAuthenticationControl : UserControl, ISsoAuthenticationView
    {
        /// <summary>
        /// Short resource names; GetEmbeddedResource prefixes each with the resources namespace
        /// before lookup.
        /// </summary>
        private const string SsoCertificateError = "Authentication.SsoCertificateError.html";
        private const string SsoCredentialsError = "Authentication.SsoCredentialsError.html";
        private const string SsoStartupMessage = "Authentication.SsoStartupMessage.html";
        private const string SsoCommunicationError = "Authentication.SsoCommunicationError.html";
        private const string SsoSuccess = "Authentication.SsoSuccess.html";
        private readonly ILog _log = Log.Default.GetLogger<SsoAuthenticationControl>();
        /// <summary>
        /// Set by NavigateToProviderUrl and read by GetIdpAuthenticationStatus; monitoring is only
        /// switched on after this passes validation, so the handlers see it non-null.
        /// </summary>
        private SingleSignOnData _ssoData;
        /// <summary>
        /// Gate for the browser handlers, flipped only through AllowNavigation together with the
        /// browser's navigation and scrollbar settings.
        /// </summary>
        private bool _monitorWebBrowserEvents;
        private IContainer components;
        private Label ui_label_sso_header1;
        private Label ui_label_sso_header2;
        private WebBrowser idpWebBrowser;

        public event EventHandler<IdpAuthStatusEventArgs> SsoProviderCompleted;

        public SsoAuthenticationControl()
        {
            InitializeComponent();
            // Repeats the designer's browser settings and adds ScriptErrorsSuppressed, so script
            // errors on provider pages still surface to the user.
            idpWebBrowser.ScriptErrorsSuppressed = false;
            idpWebBrowser.AllowWebBrowserDrop = false;
            idpWebBrowser.IsWebBrowserContextMenuEnabled = false;
            idpWebBrowser.WebBrowserShortcutsEnabled = false;
            idpWebBrowser.Navigating += idpWebBrowser_Navigating;
            idpWebBrowser.Navigated += idpWebBrowser_Navigated;
            idpWebBrowser.DocumentCompleted += idpWebBrowser_DocumentCompleted;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Text = Assets.Resources.SingleSignOnDialogHeaderText;
            ui_label_sso_header1.Text = Assets.Resources.SingleSignOnDialogTextHeader1;
            ui_label_sso_header2.Text = Assets.Resources.SingleSignOnDialogTextHeader2;
        }

        /// <summary>
        /// Unsubscribes the handlers before disposing so no browser event reaches this control
        /// afterwards, then nulls the field so a second call does nothing.
        /// </summary>
        private void DisposeWebBrowser()
        {
            if (idpWebBrowser != null)
            {
                idpWebBrowser.Navigating -= idpWebBrowser_Navigating;
                idpWebBrowser.Navigated -= idpWebBrowser_Navigated;
                idpWebBrowser.DocumentCompleted -= idpWebBrowser_DocumentCompleted;
                idpWebBrowser.Dispose();
                idpWebBrowser = null;
            }
        }

        /// <summary>
        /// Classifies the page by substrings of its title, checked in a fixed order with the first
        /// match winning; for example a title containing both "401" and "HTTP 500" yields
        /// InvalidCredentials. Unknown means nothing was recognised, and the caller then reports
        /// nothing.
        /// </summary>
        private FederationStates GetAuthenticationError()
        {
            if (string.IsNullOrWhiteSpace(idpWebBrowser.DocumentTitle))
            {
                return FederationStates.Unknown;
            }
            if (idpWebBrowser.DocumentTitle.Contains("401"))
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error(string.Format("{0}: SSO, IDP Auth = Invalid Credentials", "AUTH"), new object[0]);
                }
                return FederationStates.InvalidCredentials;
            }
            if (idpWebBrowser.DocumentTitle.Contains("Certificate Error"))
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error(string.Format("{0}: SSO, IDP Auth = Certificate Error.", "AUTH"), new object[0]);
                }
                return FederationStates.CertificateError;
            }
            if (idpWebBrowser.DocumentTitle.Contains("HTTP 500"))
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error(string.Format("{0}: SSO, IDP Auth = Internal Server Error", "AUTH"), new object[0]);
                }
                return FederationStates.InternalServerError;
            }
            if (idpWebBrowser.DocumentTitle.Contains("This page can"))
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error(string.Format("{0}: SSO, IDP Auth = Page Error", "AUTH"), new object[0]);
                }
                return FederationStates.PageError;
            }
            return FederationStates.Unknown;
        }

        /// <summary>
        /// Builds the manifest name from the prefix plus the short name, for example the prefix
        /// followed by "Authentication.SsoSuccess.html". A missing resource returns an empty string
        /// rather than null, so SetHtmlContent still writes it and the browser shows a blank page.
        /// </summary>
        private string GetEmbeddedResource(string name)
        {
            var assembly = Assembly.GetExecutingAssembly();
            using (var ms = assembly.GetManifestResourceStream("Evrania.Services.Outlook.Forms.Resources." + name))
            {
                if (ms != null)
                {
                    using (var sReader = new StreamReader(ms))
                    {
                        return sReader.ReadToEnd();
                    }
                }
            }
            // Reached only when the stream was not found, since a found resource returns from
            // inside the using blocks.
            if (_log.IsErrorEnabled)
            {
                _log.Error("Embedded Resource: Unable to find {0}.", new object[] { name });
            }
            return string.Empty;
        }

        private void idpWebBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            if (!_monitorWebBrowserEvents)
            {
                return;
            }
            if (_log.IsDebugEnabled)
            {
                _log.Debug(string.Format("{0}: SSO, Navigated : {1}", "AUTH", e.Url), new object[0]);
            }
        }

        private void idpWebBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            if (!_monitorWebBrowserEvents)
            {
                return;
            }
            if (_log.IsDebugEnabled)
            {
                _log.Debug(string.Format("{0}: SSO, Navigating : {1}", "AUTH", e.Url), new object[0]);
            }
        }

        /// <summary>
        /// Runs the success check before the error check, so a redirect page whose title happens to
        /// contain an error phrase is still reported as a completed login.
        /// </summary>
        private void idpWebBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            if (!_monitorWebBrowserEvents)
            {
                return;
            }
            if (_log.IsDebugEnabled)
            {
                _log.Debug(string.Format("{0}: SSO, DocumentCompleted : {1}", "AUTH", e.Url), new object[0]);
            }
            // Null means the URL is neither the expected redirect nor a SAML login path.
            string statusQuery = GetIdpAuthenticationStatus(e.Url);
            if (statusQuery != null)
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug(string.Format("{0}: SSO, IDP Auth completed.", "AUTH"), new object[0]);
                }
                SignalSsoProviderCompleted(new IdpAuthStatusEventArgs(statusQuery));
                return;
            }
            // When the title matches nothing, monitoring stays on and the next page load is
            // checked again.
            FederationStates error = GetAuthenticationError();
            if (error != FederationStates.Unknown)
            {
                SignalSsoProviderCompleted(new IdpAuthStatusEventArgs(error));
            }
        }

        private void AllowNavigation(bool allow)
        {
            _monitorWebBrowserEvents = allow;
            idpWebBrowser.AllowNavigation = allow;
            idpWebBrowser.ScrollBarsEnabled = allow;
        }

        /// <summary>
        /// Turns navigation and monitoring off before raising the event, so status HTML written by
        /// a subscriber fires a DocumentCompleted that the handler ignores. The delegate is copied
        /// to a local so an unsubscribe between the check and the call cannot cause a null call.
        /// </summary>
        private void SignalSsoProviderCompleted(IdpAuthStatusEventArgs statusEventArgs)
        {
            AllowNavigation(false);
            EventHandler<IdpAuthStatusEventArgs> handler = SsoProviderCompleted;
            if (handler != null)
            {
                handler(this, statusEventArgs);
            }
        }

        private string GetIdpAuthenticationStatus(Uri currentUri)
        {
            if (currentUri.OriginalString.StartsWith(_ssoData.ExpectedRedirect))
            {
                return currentUri.Query;
            }
            if (currentUri.AbsolutePath.StartsWith("/login/saml"))
            {
                return "?status=false";
            }
            return null;
        }

        /// <summary>
        /// Marshals to the UI thread with BeginInvoke, so a call from another thread returns before
        /// the content is set. With no document yet it assigns DocumentText; otherwise
        /// OpenNew(true) clears the current document before the new HTML is written into it.
        /// </summary>
        private void SetHtmlContent(string html)
        {
            if (html == null)
            {
                return;
            }
            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker)(() => SetHtmlContent(html)));
            }
            else
            {
                if (idpWebBrowser.Document == null)
                {
                    idpWebBrowser.DocumentText = html;
                    return;
                }
                idpWebBrowser.Document.OpenNew(true);
                idpWebBrowser.Document.Write(html);
            }
        }

        /// <summary>
        /// Turns navigation off first so the status page cannot be navigated away from. Three
        /// failure states share the credentials page and two share the communication page; Unknown
        /// and any other value fall to the startup message.
        /// </summary>
        public void ShowAuthStatus(FederationStates authStatus)
        {
            AllowNavigation(false);
            string content = null;
            switch (authStatus)
            {
                case FederationStates.AuthenticationCompleted:
                    content = GetEmbeddedResource(SsoSuccess);
                    break;
                case FederationStates.CertificateError:
                    content = GetEmbeddedResource(SsoCertificateError);
                    break;
                case FederationStates.InvalidCredentials:
                case FederationStates.InvalidSamlKey:
                case FederationStates.Failed:
                    content = GetEmbeddedResource(SsoCredentialsError);
                    break;
                case FederationStates.InternalServerError:
                case FederationStates.PageError:
                    content = GetEmbeddedResource(SsoCommunicationError);
                    break;
                default:
                    content = GetEmbeddedResource(SsoStartupMessage);
                    break;
            }
            SetHtmlContent(content);
        }

        /// <summary>
        /// Stores the data even when it fails validation; in that case a PageError page is shown
        /// and false is returned without navigating. The WinINet session is ended before navigating
        /// so an earlier sign-in's session cookies are not reused at the provider.
        /// </summary>
        public bool NavigateToProviderUrl(SingleSignOnData ssoData)
        {
            _ssoData = ssoData;
            if (_ssoData == null || string.IsNullOrWhiteSpace(_ssoData.IdpUrl) || string.IsNullOrWhiteSpace(_ssoData.ExpectedRedirect))
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("{0}: SSO login is missing required information.", new object[] { "AUTH" });
                }
                ShowAuthStatus(FederationStates.PageError);
                return false;
            }
            AllowNavigation(true);
            CredentialsManager.FlushCredentials();
            idpWebBrowser.Navigate(_ssoData.IdpUrl);
            return true;
        }

        /// <summary>
        /// The components container and the browser are released only on the disposing path; the
        /// finaliser path just calls the base.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
                DisposeWebBrowser();
            }
            base.Dispose(disposing);
        }

        private static class CredentialsManager
        {
            /// <summary>
            /// WinINet option code passed to InternetSetOption to end the browser session.
            /// </summary>
            private const int INTERNET_OPTION_END_BROWSER_SESSION = 42;

            [StructLayout(LayoutKind.Sequential)]
            private struct INTERNET_CONNECTED_INFO
            {
                public int dwConnectedState;
                public int dwFlags;
            }

            [DllImport("wininet.dll", EntryPoint = "InternetSetOption")]
            private static extern bool InternetSetOption(
                int hInternet,
                int dwOption,
                ref INTERNET_CONNECTED_INFO lpBuffer,
                int lpdwBufferLength);

            /// <summary>
            /// Passes a null internet handle, which applies the option process-wide, with a zeroed
            /// struct as the buffer and its marshalled size as the length; the call's return value
            /// is not checked.
            /// </summary>
            public static void FlushCredentials()
            {
                INTERNET_CONNECTED_INFO connectionInfo = new INTERNET_CONNECTED_INFO();
                InternetSetOption(
                    0,
                    INTERNET_OPTION_END_BROWSER_SESSION,
                    ref connectionInfo,
                    Marshal.SizeOf(connectionInfo));
            }
        }

        /// <summary>
        /// Designer layout: two header labels above a fixed-size browser. Navigation and scrollbars
        /// start disabled, the same state AllowNavigation(false) sets, and the label texts are
        /// placeholders that OnLoad replaces with resource strings.
        /// </summary>
        private void InitializeComponent()
        {
            ui_label_sso_header1 = new Label();
            ui_label_sso_header2 = new Label();
            idpWebBrowser = new WebBrowser();
            SuspendLayout();
            ui_label_sso_header1.AutoSize = true;
            ui_label_sso_header1.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            ui_label_sso_header1.Location = new Point(9, 21);
            ui_label_sso_header1.Name = "ui_label_sso_header1";
            ui_label_sso_header1.Size = new Size(116, 15);
            ui_label_sso_header1.TabIndex = 10;
            ui_label_sso_header1.Text = "ui_label_sso_header1";
            ui_label_sso_header2.AutoSize = true;
            ui_label_sso_header2.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            ui_label_sso_header2.Location = new Point(9, 51);
            ui_label_sso_header2.Name = "ui_label_sso_header2";
            ui_label_sso_header2.Size = new Size(116, 15);
            ui_label_sso_header2.TabIndex = 11;
            ui_label_sso_header2.Text = "ui_label_sso_header2";
            idpWebBrowser.AllowNavigation = false;
            idpWebBrowser.AllowWebBrowserDrop = false;
            idpWebBrowser.IsWebBrowserContextMenuEnabled = false;
            idpWebBrowser.Location = new Point(8, 81);
            idpWebBrowser.MinimumSize = new Size(20, 20);
            idpWebBrowser.Name = "idpWebBrowser";
            idpWebBrowser.ScrollBarsEnabled = false;
            idpWebBrowser.Size = new Size(485, 355);
            idpWebBrowser.TabIndex = 12;
            idpWebBrowser.TabStop = false;
            idpWebBrowser.WebBrowserShortcutsEnabled = false;
            AutoScaleMode = AutoScaleMode.Inherit;
            Controls.Add(idpWebBrowser);
            Controls.Add(ui_label_sso_header2);
            Controls.Add(ui_label_sso_header1);
            Name = "SsoAuthenticationControl";
            Size = new Size(500, 450);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
