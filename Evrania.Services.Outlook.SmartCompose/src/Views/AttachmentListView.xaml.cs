using System.Windows;
using System.Windows.Controls;
using Evrania.Services.Outlook.SmartCompose.Models;

namespace Evrania.Services.Outlook.SmartCompose.Views
{
    /// <summary>
    /// Interaction logic for AttachmentListView.xaml
    /// </summary>
    public partial class AttachmentListView : UserControl
    {
        /// <summary>
        /// Message list view event when attempting to request for more messages to display
        /// </summary>
        public static readonly RoutedEvent RequestNextPageEvent = EventManager.RegisterRoutedEvent(
            "RequestNextPage", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(AttachFileFromCloudView));

        /// <summary>
        /// Occurs when next page is requested
        /// </summary>
        public event RoutedEventHandler RequestNextPage
        {
            add => AddHandler(RequestNextPageEvent, value);
            remove => RemoveHandler(RequestNextPageEvent, value);
        }

        /// <summary>
        /// Creates an instance of AttachmentListView
        /// </summary>
        public AttachmentListView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Keeps the view model's selected attachments, which OK, preview and the selection texts follow, in step
        /// with the list.
        /// </summary>
        private void AttachmentList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selectedAttachments = (DataContext as AttachFileFromCloudViewModel)?.SelectedAttachments;
            if (selectedAttachments == null)
                return;

            foreach (AttachmentItemModel item in e.RemovedItems)
            {
                item.IsSelected = false;
                selectedAttachments.Remove(item);
            }

            foreach (AttachmentItemModel item in e.AddedItems)
            {
                item.IsSelected = true;
                selectedAttachments.Add(item);
            }
        }

        /// <summary>
        /// The function which is called when the attachment list is scrolled. When the view is scrolled
        /// to the bottom, this raises for the next page of messages to be loaded
        /// </summary>
        /// <param name="sender">The originator of the scroll event</param>
        /// <param name="e">The scroll changed event args</param>
        public void MessageList_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Raises within one unit of the bottom, skipping a zero offset (unscrolled, or the content
            // fits) and an empty extent. For example, extent 500, viewport 200 and offset 300 give
            // 300 + 200 = 500, so a page is requested. The scrolled control becomes the event
            // source.
            if (e.VerticalOffset > 0 &&
                e.ExtentHeight > 0 &&
                e.ExtentHeight - (e.VerticalOffset + e.ViewportHeight) < 1)
                RaiseEvent(new RoutedEventArgs(RequestNextPageEvent, sender));
        }
    }
}
