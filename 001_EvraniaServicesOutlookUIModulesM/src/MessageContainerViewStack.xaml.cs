using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;
using System.ComponentModel.Composition;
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
	}
}
