/*
 * Code-behind for the message details view registered under ViewNames.MessageContainerDetailsView;
 * NonShared gives each request a new instance, and the constructor only loads the XAML.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;

namespace Evrania.Services.Outlook.UI.Modules.Mailbox.Views
{
  /// <summary>
  /// Interaction logic for MessageContainerDetailsView.xaml
  /// </summary>
  [ViewExport(ViewNames.MessageContainerDetailsView)]
  [PartCreationPolicy(CreationPolicy.NonShared)]
  public partial class MessageContainerDetailsView : UserControl
  {
    public MessageContainerDetailsView()
    {
      InitializeComponent();
    }
  }
}
