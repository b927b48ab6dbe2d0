/*
 * Code-behind for a plain user control that only loads its XAML.
 */
using System.Windows.Controls;

namespace Evrania.Services.Outlook.UI.Modules.Mailbox.Views
{
    public partial class LfsQueuedItemDetailsView : UserControl
    {
        public LfsQueuedItemDetailsView()
        {
            InitializeComponent();
        }
    }
}
