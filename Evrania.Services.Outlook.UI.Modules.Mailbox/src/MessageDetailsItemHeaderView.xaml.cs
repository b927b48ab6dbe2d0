using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using Evrania.Services.Outlook.UI.Infrastructure.Extensions;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.UI.Modules.Mailbox.Views
{
  /// <summary>
  /// Interaction logic for MessageDetailsItemHeaderView.xaml
  /// </summary>
  public partial class MessageDetailsItemHeaderView : UserControl
  {
    public MessageDetailsItemHeaderView()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Shared by the Other, Cc and Bcc lists: keeps the details' SelectedRecipients, SelectedCcs or SelectedBccs, which
    /// the list's copy and compose menu passes, in step with the list's selection.
    /// </summary>
    private void ListMailAddress_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      var details = DataContext as MessageDetailsItemViewModel;
      if(details == null) return;

      var selected = sender == LstCc ? details.SelectedCcs : sender == LstBcc ? details.SelectedBccs : details.SelectedRecipients;
      foreach(MailAddress address in e.RemovedItems) selected.Remove(address);
      foreach(MailAddress address in e.AddedItems) selected.Add(address);
    }

    /// <summary>
    /// Shared by the Other, Cc and Bcc lists: right-click selects only the clicked address unless
    /// it is already selected.
    /// </summary>
    private void ListMailAddress_OnMouseRightButtonUp(object sender, MouseButtonEventArgs e)
    {
      var listBox = (ListBox)sender;
      if(listBox == null) return;

      var item = (e.OriginalSource as System.Windows.Media.Visual)?.GetParentByType<ListBoxItem>();
      if(item == null) return;

      if(!item.IsSelected)
      {
        listBox.SelectedIndex = -1;

        var items = listBox.SelectedItems;
        // Iterates backwards because deselecting shrinks SelectedItems.
        for(var i = items.Count - 1; i >= 0; i--)
        {
          ((ListBoxItem)items[i]).IsSelected = false;
        }
        item.IsSelected = true;
      }
    }
  }
}
