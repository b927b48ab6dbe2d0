using System;

namespace Evrania.Services.Outlook.UI.Controls
{
    /// <summary>
    /// Navigation result passed to the SSO command once a page has loaded.
    /// </summary>
    public class FederationParameter
    {
        /// <summary>
        /// Both values are stored as given. Title is null when the loaded document's title could
        /// not be read.
        /// </summary>
        public FederationParameter(Uri url, string title)
        {
            Url = url;
            Title = title;
        }

        /// <summary>
        /// Gets the url that was navigated to.
        /// </summary>
        public Uri Url { get; }

        /// <summary>
        /// Gets the title of the loaded document.
        /// </summary>
        public string Title { get; }
    }
}
