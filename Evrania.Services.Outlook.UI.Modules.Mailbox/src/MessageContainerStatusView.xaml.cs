/*
 * Code-behind for a status user control; the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace Evrania.Services.Outlook.UI.Modules.Mailbox.Views
{
    public partial class MessageContainerStatusView : UserControl
    {
        public MessageContainerStatusView()
        {
            InitializeComponent();
        }
    }
}
