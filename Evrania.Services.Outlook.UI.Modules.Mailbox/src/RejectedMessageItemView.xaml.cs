using System.Windows.Controls;

namespace Evrania.Services.Outlook.UI.Modules.Mailbox.Views
{
    /// <summary>
    /// Interaction logic for RejectedMessageItemView.xaml.
    /// </summary>
    public partial class RejectedMessageItemView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RejectedMessageItemView"/> class.
        /// </summary>
        public RejectedMessageItemView()
        {
            // Loads a view whose content is the data context itself, shown through the template
            // the view names.
            InitializeComponent();
        }
    }
}
