using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.SmartCompose
{
    /// <summary>
    /// Pages the attach-from-cloud list: the archive is searched a page of messages at a time, and the list shows
    /// their attachments a page (AttachmentPageSize) at a time. A search can run while nothing was searched yet, or
    /// while the last page of messages says another follows.
    /// </summary>
    public class MailAttachmentPager
    {
        private NextPageMetadata _nextPageMetadata;
        private bool _searched;

        public int AttachmentPageSize { get; } = 20;

        /// <summary>
        /// The next page of messages, as the last search returned it.
        /// </summary>
        public NextPageMetadata NextPageMetadata
        {
            get { return _nextPageMetadata; }
            set
            {
                _nextPageMetadata = value;
                _searched = true;
            }
        }

        public bool HasNextEmailPage => _nextPageMetadata != null && _nextPageMetadata.HasNextPage;

        public bool CanSearch => !_searched || HasNextEmailPage;

        /// <summary>
        /// Back to the first page (a new search).
        /// </summary>
        public void Reset()
        {
            _nextPageMetadata = null;
            _searched = false;
        }
    }
}
