/*
 * Code-behind for the message list column view, exported under
 * ViewNames.MessageContainerColumnView with a new instance per request. Its one handler does
 * nothing when the data context is not an IDataContainerViewModel or the command is null.
 */
using Evrania.Services.Outlook.UI.Controls;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace Evrania.Services.Outlook.UI.Modules.Mailbox.Views
{
    [ViewExport(ViewNames.MessageContainerColumnView)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class MessageContainerViewColumn : UserControl
    {
        public MessageContainerViewColumn()
        {
            InitializeComponent();
        }

        private void MessageList_RequestNextPage(object sender, RoutedEventArgs e)
        {
            // The list raises this when scrolled to its end; the view model loads the next page.
            (DataContext as IDataContainerViewModel)?.RequestNextPageCommand?.Execute(null);
        }
    }
}
