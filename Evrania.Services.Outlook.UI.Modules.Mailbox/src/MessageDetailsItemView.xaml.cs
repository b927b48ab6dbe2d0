using Evrania.Services.Outlook.UI.Controls;
using System.Windows.Controls;

namespace Evrania.Services.Outlook.UI.Modules.Mailbox.Views
{
    /// <summary>
    /// Interaction logic for MessageDetailsItemView.xaml.
    /// </summary>
    public partial class MessageDetailsItemView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MessageDetailsItemView"/> class.
        /// </summary>
        public MessageDetailsItemView()
        {
            // Loads the message's parts, header to body, under an overlay that only the Loading
            // visual state makes visible.
            InitializeComponent();
        }
    }
}
