using Evrania.Services.Outlook.UI.Controls;
using System.Windows.Controls;

namespace Evrania.Services.Outlook.UI.Modules.Mailbox.Views
{
    /// <summary>
    /// Interaction logic for MessageDetailsItemSecurityView.xaml.
    /// </summary>
    public partial class MessageDetailsItemSecurityView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MessageDetailsItemSecurityView"/> class.
        /// </summary>
        public MessageDetailsItemSecurityView()
        {
            // Loads the signed, encrypted and no-certificate rows; showing or hiding each is left
            // to bindings or styles.
            InitializeComponent();
        }
    }
}
