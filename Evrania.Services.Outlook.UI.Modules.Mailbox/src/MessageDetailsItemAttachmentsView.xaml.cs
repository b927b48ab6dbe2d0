/*
 * Code-behind for the message attachments list: it mirrors the list's selection into the details
 * view model and makes a right-click act on the attachment under the pointer.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evrania.Services.Outlook.UI.Infrastructure.Extensions;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Windows.Interfaces.Data;
using Microsoft.Practices.Prism.Commands;

namespace Evrania.Services.Outlook.UI.Modules.Mailbox.Views
{
    public partial class MessageDetailsItemAttachmentsView
    {
        public MessageDetailsItemAttachmentsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Keeps the details' SelectedAttachments, which the open and save commands act on, in step with the list, and
        /// has the menu ask those commands again.
        /// </summary>
        private void LstMessageAttachments_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var details = DataContext as MessageDetailsItemViewModel;
            if (details == null) return;

            foreach (MailAttachment attachment in e.RemovedItems) details.SelectedAttachments.Remove(attachment);
            foreach (MailAttachment attachment in e.AddedItems) details.SelectedAttachments.Add(attachment);
            (details.OpenAttachmentsCommand as DelegateCommandBase)?.RaiseCanExecuteChanged();
            (details.SaveAttachmentsCommand as DelegateCommandBase)?.RaiseCanExecuteChanged();
        }

        private void LstMessageAttachments_OnMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            var listBox = (ListBox)sender;
            if (listBox == null) return;

            // Walks up from the clicked element to its ListBoxItem; a click outside any item
            // leaves the selection alone.
            var item = (e.OriginalSource as System.Windows.Media.Visual)?.GetParentByType<ListBoxItem>();
            if (item == null) return;

            // Only an unselected item changes the selection: right-clicking inside an existing
            // multi-selection keeps it, while right-clicking another attachment clears the
            // selection and selects just that one.
            if (!item.IsSelected)
            {
                listBox.SelectedIndex = -1;

                var items = listBox.SelectedItems;
                // Runs from the end because deselecting removes entries from SelectedItems while
                // it is being walked, which would shift the indices of a forward loop.
                for (var i = items.Count - 1; i >= 0; i--)
                {
                    ((ListBoxItem)items[i]).IsSelected = false;
                }
                item.IsSelected = true;
            }
        }
    }
}
