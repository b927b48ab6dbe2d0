using System;
using System.ComponentModel;
using System.Resources;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Evrania.Logging;
using Evrania.Services.Outlook.Assets;

namespace Evrania.Services.Outlook.UI.Controls
{
    /// <summary>
    /// Control to display information relating to Single Sign On provider authentication.
    /// </summary>
    /// <seealso cref="Control" />
    [TemplatePart(Name = WebBrowserPartName, Type = typeof(WebBrowser))]
    public class SsoControl : Control, IDisposable
    {
        /// <summary>
        /// The web browser part name.
        /// </summary>
        internal const string WebBrowserPartName = "PART_WebBrowser";

        /// <summary>
        /// State of the control.
        /// </summary>
        /// <value>
        /// A dependency property is based on <seealso cref="FederationStates"/>.
        /// </value>
        public static readonly DependencyProperty StateProperty;

        /// <summary>
        /// Url for SSO.
        /// </summary>
        /// <value>
        /// A dependency property is based on <seealso cref="System.String"/>.
        /// <para>Defaults to null.</para>
        /// </value>
        public static readonly DependencyProperty UrlProperty;

        /// <summary>
        /// Command invoked when an SSO page has loaded.
        /// </summary>
        /// <value>
        /// A dependency property is based on <seealso cref="ICommand"/>.
        /// <para>Defaults to null.</para>
        /// </value>
        public static readonly DependencyProperty CommandProperty;

        /// <summary>
        /// Parameter for the SSO command.
        /// </summary>
        /// <value>
        /// A dependency property is based on <seealso cref="System.Object"/>.
        /// <para>Defaults to null.</para>
        /// </value>
        public static readonly DependencyProperty CommandParameterProperty;

        /// <summary>
        /// An instance of a logger registered for <see cref="SsoControl"/>.
        /// </summary>
        /// <value>
        /// Instance of <see cref="ILog"/> providing the logger for <see cref="SsoControl"/>.
        /// </value>
        ///<seealso cref="ILog"/>
        protected readonly ILog Log = Evrania.Logging.Log.Default.GetLogger<SsoControl>();

        /// <summary>
        /// Initializes the <see cref="SsoControl"/> class.
        /// </summary>
        /// <seealso cref="SsoControl" />
        static SsoControl()
        {
            // The State callback does not fire for the default Unknown value. OnApplyTemplate
            // therefore replays State, which selects the startup page.
            StateProperty = DependencyProperty.Register(nameof(State), typeof(FederationStates), typeof(SsoControl), new FrameworkPropertyMetadata(FederationStates.Unknown, OnStatePropertyChanged));
            UrlProperty = DependencyProperty.Register(nameof(Url), typeof(string), typeof(SsoControl), new FrameworkPropertyMetadata(null, OnUrlPropertyChanged));

            CommandProperty = DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(SsoControl), new FrameworkPropertyMetadata(null));
            CommandParameterProperty = DependencyProperty.Register(nameof(CommandParameter), typeof(object), typeof(SsoControl), new FrameworkPropertyMetadata(null, null));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(SsoControl), new FrameworkPropertyMetadata(typeof(SsoControl)));
        }

        /// <inheritdoc />
        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate" />. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
        /// </summary>
        /// <example>Reference https://msdn.microsoft.com/en-us/library/hh550704(v=vs.110).aspx </example>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The template part is optional. Without it, State and Url changes have no effect.
            WebBrowserPart = GetTemplateChild(WebBrowserPartName) as WebBrowser;
            if (WebBrowserPart == null) return;
            WebBrowserPart.AllowDrop = false;
            WebBrowserPart.LoadCompleted += WebBrowserPart_LoadCompleted;
            // Property changes made before the template existed could not navigate, so the current
            // values are replayed here. Url comes last, so a non-empty Url is requested after the
            // state page.
            OnStateChanged(null, State);
            OnUrlChanged(null, Url);
        }

        /// <summary>
        /// Gets or sets state of the control.
        /// </summary>
        /// <value>
        /// SSO State <see cref="FederationStates"/>
        /// </value>
        /// <seealso cref="FederationStates"/>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public FederationStates State
        {
            get => (FederationStates)GetValue(StateProperty);
            set => SetValue(StateProperty, value);
        }

        private WebBrowser WebBrowserPart { get; set; }

        private static void OnStatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var self = (SsoControl)d;
            self?.OnStateChanged(e.OldValue, e.NewValue);
        }

        private void OnStateChanged(object oldValue, object newValue)
        {
            // ApplyTemplate can re-enter this method through OnApplyTemplate, which already replays
            // State and Url, so nothing more is requested here. After Dispose the template is
            // already applied, no part is found, and the change is ignored.
            if (WebBrowserPart == null)
            {
                ApplyTemplate();
                return;
            }

            // Result blocks the UI thread until the pooled task finishes. The task only picks a
            // resource and never needs the UI thread. Any failure surfaces as an
            // AggregateException.
            var content = GetHtmlContent((FederationStates)newValue).Result;
            WebBrowserPart?.NavigateToString(content);
        }

        /// <summary>
        /// Gets or sets url used for SSO.
        /// </summary>
        /// <value>
        /// a string representing SSO url used for state managed navigation.
        /// </value>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public string Url
        {
            get => (string)GetValue(UrlProperty);
            set => SetValue(UrlProperty, value);
        }

        private static void OnUrlPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var self = (SsoControl)d;
            self?.OnUrlChanged(e.OldValue, e.NewValue);
        }

        private void OnUrlChanged(object oldUrl, object newUrl)
        {
            if (WebBrowserPart == null)
            {
                ApplyTemplate();
            }

            if (WebBrowserPart == null) return;

            // A null, empty or whitespace Url keeps the current page. Navigate(string) needs an
            // absolute URI and throws otherwise.
            if (!string.IsNullOrWhiteSpace(newUrl?.ToString()))
            {
                WebBrowserPart?.Navigate(newUrl.ToString());
            }
        }

        /// <summary>
        /// Gets or sets the command invoked when an SSO page has loaded.
        /// </summary>
        /// <value>
        /// an ICommand receiving a <see cref="FederationParameter"/>.
        /// </value>
        /// <seealso cref="ICommand"/>
        [Bindable(true)]
        [Category("Action")]
        [Localizability(LocalizationCategory.NeverLocalize)]
        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        /// <summary>
        /// Gets or sets the parameter for the SSO command.
        /// </summary>
        /// <value>
        /// an object used as command parameter.
        /// </value>
        /// <seealso cref="ICommand"/>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        private void WebBrowserPart_LoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            if (sender == null) throw new ArgumentNullException(nameof(sender));
            var title = GetTitle();

            Log.Info($"{nameof(WebBrowserPart_LoadCompleted)} - Navigated to: {e.Uri}, title: {title}");
            // CurrentDispatcher is the dispatcher of the thread raising LoadCompleted, so the
            // command runs inline before this handler returns. A null Command does nothing.
            Dispatcher.CurrentDispatcher.Invoke(() =>
            {
                // Invoke the command with the navigated url and title.
                Command?.Execute(new FederationParameter(e.Uri, title));
            });
        }

        /// <summary>
        /// Returns null when there is no document, or when reading the title fails. Failures are
        /// logged, not rethrown.
        /// </summary>
        private string GetTitle()
        {
            string title = null;

            try
            {
                // The document must implement the mshtml IHTMLDocument2 interface. A failed cast
                // is caught below.
                title = ((mshtml.IHTMLDocument2)WebBrowserPart?.Document)?.title;
            }
            catch (Exception ex)
            {
                Log.Error($"{nameof(GetTitle)} - {ex.Message}");
            }

            return title;
        }

        private Task<string> GetHtmlContent(FederationStates state)
        {
            return Task.Run(() =>
            {
                string file;

                // Several states share one page. Any state not listed, including Unknown, shows
                // the startup message.
                switch (state)
                {
                    case FederationStates.AuthenticationCompleted:
                        file = WebResource.SsoSuccess;
                        break;
                    case FederationStates.CertificateError:
                        file = WebResource.SsoCertificateError;
                        break;
                    case FederationStates.InvalidCredentials:
                    case FederationStates.InvalidSamlKey:
                    case FederationStates.Failed:
                        file = WebResource.SsoCredentialsError;
                        break;
                    case FederationStates.InternalServerError:
                    case FederationStates.PageError:
                        file = WebResource.SsoCommunicationError;
                        break;
                    default:
                        file = WebResource.SsoStartupMessage;
                        break;
                }

                return file;
            });
        }

        /// <summary>
        /// Dispose the main contents of the browser part.
        /// </summary>
        public void Dispose()
        {
            // Clearing the part makes later State and Url changes do nothing unless a new template
            // is applied.
            WebBrowserPart?.Dispose();
            WebBrowserPart = null;
        }
    }
}
