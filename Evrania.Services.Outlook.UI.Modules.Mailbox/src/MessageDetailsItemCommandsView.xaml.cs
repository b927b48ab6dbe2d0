/*
 * Code-behind for the message details commands view; the constructor only loads the XAML.
 */
using System.Windows.Controls;

namespace Evrania.Services.Outlook.UI.Modules.Mailbox.Views
{
    public partial class MessageDetailsItemCommandsView : UserControl
    {
        public MessageDetailsItemCommandsView()
        {
            InitializeComponent();
        }
    }
}
