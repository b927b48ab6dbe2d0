using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace Evrania.Services.Outlook.UI.Modules.Mailbox.Views
{
    /// <summary>
    /// Interaction logic for MessageContainerViewStack.xaml
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
	[ViewExport(ViewNames.MailContainerStack)]
    public partial class MessageContainerViewStack : UserControl
    {
        /// <summary>
        /// Each request for MailContainerStack gets a new instance, and it only loads its XAML.
        /// </summary>
        public MessageContainerViewStack()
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
