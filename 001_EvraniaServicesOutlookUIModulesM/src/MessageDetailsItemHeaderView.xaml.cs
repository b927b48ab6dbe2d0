using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using Evrania.Services.Outlook.UI.Infrastructure.Extensions;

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
