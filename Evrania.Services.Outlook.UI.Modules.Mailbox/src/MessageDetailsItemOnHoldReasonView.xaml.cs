using Evrania.Services.Outlook.UI.Controls;
using System.Windows.Controls;

namespace Evrania.Services.Outlook.UI.Modules.Mailbox.Views
{
    /// <summary>
    /// Interaction logic for MessageDetailsItemOnHoldReasonView.xaml.
    /// </summary>
    public partial class MessageDetailsItemOnHoldReasonView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MessageDetailsItemOnHoldReasonView"/> class.
        /// </summary>
        public MessageDetailsItemOnHoldReasonView()
        {
            // Loads the named hold-reason and hidden-image rows; nothing else is set up here.
            InitializeComponent();
        }
    }
}
