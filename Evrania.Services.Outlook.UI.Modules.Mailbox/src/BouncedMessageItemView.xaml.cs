/*
 * Code-behind for a user control whose only work is loading its XAML layout.
 */
using System.Windows.Controls;

namespace Evrania.Services.Outlook.UI.Modules.Mailbox.Views
{
    public partial class BouncedMessageItemView : UserControl
    {
        public BouncedMessageItemView()
        {
            InitializeComponent();
        }
    }
}
