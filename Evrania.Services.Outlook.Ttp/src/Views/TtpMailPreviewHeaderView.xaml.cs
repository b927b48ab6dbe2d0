/*
 * Code-behind for the preview header. The view model that MEF imports becomes the DataContext, and
 * the attachment list's selection is mirrored into the view model's SelectedAttachments
 * collection. A right-click on an unselected attachment makes that attachment the only selection,
 * so the right-click acts on the item under the pointer.
 */
using System.Collections;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Evrania.Services.Outlook.UI.Infrastructure.Extensions;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.Ttp.Views
{
    /// <summary>
    /// Interaction logic for TtpMailPreviewHeaderView.xaml
    /// </summary>
    public partial class TtpMailPreviewHeaderView : UserControl
    {
        public TtpMailPreviewHeaderView()
        {
            InitializeComponent();
        }

        [Import]
        public TtpMailPreviewViewModel ViewModel
        {
            set { DataContext = value; }
        }

        /// <summary>
        /// Keeps the view model's selected attachments, which the open and save commands act on, in step with the
        /// list.
        /// </summary>
        private void LstMessageAttachments_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selectedAttachments = (DataContext as TtpMailPreviewViewModel)?.SelectedAttachments;
            if (selectedAttachments == null) return;

            // Only the changes are applied, removals before additions, so the collection follows
            // the list without being rebuilt.
            foreach (MailAttachment attachment in e.RemovedItems) selectedAttachments.Remove(attachment);
            foreach (MailAttachment attachment in e.AddedItems) selectedAttachments.Add(attachment);
        }

        private void LstMessageAttachments_OnMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            ListBox listBox = (ListBox)sender;
            if (listBox == null) return;

            var dependencyObject = e.OriginalSource as Visual;
            // Climbs from the clicked element to its ListBoxItem; a click on empty space outside
            // any item ends here.
            var listBoxItem = dependencyObject.GetParentByType<ListBoxItem>();
            if (listBoxItem == null) return;
            // Right-clicking an item that is already selected keeps the whole multi-selection.
            if (!listBoxItem.IsSelected)
            {
                listBox.SelectedIndex = -1;

                IList selectedItems = listBox.SelectedItems;
                for (var i = selectedItems.Count - 1; i >= 0; --i)
                {
                    ((ListBoxItem)selectedItems[i]).IsSelected = false;
                }

                // The clicked item becomes the sole selection, and the resulting SelectionChanged
                // updates the view model.
                listBoxItem.IsSelected = true;
            }
        }
    }
}
