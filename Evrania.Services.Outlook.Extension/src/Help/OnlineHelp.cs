/*
 * Builds the help address for an aspect from resource strings and opens it with the system's
 * default handler, showing a wait cursor meanwhile.
 */
using System;
using System.Windows.Forms;
using Evrania.Logging;
using Evrania.Services.Outlook.Assets;

namespace Evrania.Services.Outlook.Extension.Help
{
    public class OnlineHelp
    {
        private string Resource { get; set; }
        private const string docsPage = @"/docs/DOC-{0}";

        public OnlineHelp(OnlineHelpAspectId aspectId)
        {
            Resource = ResolveResource(aspectId);
        }

        private string ResolveResource(OnlineHelpAspectId aspectId)
        {
            switch (aspectId)
            {
                case OnlineHelpAspectId.Downloads:
                    return Resources.MSO;

                case OnlineHelpAspectId.Welcome:
                    return Resources.Welcome;

                default:
                    // Other aspects use the enum's numeric value in docsPage, so an aspect with
                    // value 1234 gives /docs/DOC-1234.
                    return string.Format(docsPage, (int)aspectId);
            }
        }

        /// <summary>
        /// Resources.Url is a format string filled with the host name and the resolved resource.
        /// </summary>
        public string HelpUrl => string.Format(Resources.Url, Resources.HostName, Resource);

        private static readonly ILog _log = Log.Default.GetLogger<OnlineHelp>();

        public static void OpenUri(string uri)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                // Process.Start hands the string to the shell. Failures are logged and not
                // rethrown, and the cursor is reset on both paths.
                System.Diagnostics.Process.Start(uri);
                Cursor.Current = Cursors.Default;
            }
            catch (Exception exn)
            {
                Cursor.Current = Cursors.Default;
                if (_log.IsErrorEnabled) _log.Error("Failed to open online help url: {0}. {1}", uri, exn.Message);
            }
        }

        public static void ShowHelp(OnlineHelpAspectId contextId)
        {
            OpenUri(new OnlineHelp(contextId).HelpUrl);
        }
    }
}
