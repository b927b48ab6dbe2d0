/*
 * Code-behind for the large-file receive options popup. A new instance is created for each import,
 * and its injected view model becomes the data context for the XAML.
 */
namespace Evrania.Services.Outlook.UI.Modules.Mailbox.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;

    using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;

    [ViewExport(ViewNames.LfsReceiveMailMessageOptions)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class LargeFileSendReceiveOptionsView : UserControl
    {
        public LargeFileSendReceiveOptionsView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// MEF sets this during composition, after the constructor has run. The value is only
        /// passed to DataContext.
        /// </summary>
        [Import]
        private LargeFileSendReceiveOptionsViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
