/*
 * Code-behind for the large-file-send mail options popup. A new instance is created for each
 * import, and its injected view model becomes the data context the XAML binds to.
 */
namespace Evrania.Services.Outlook.UI.Modules.Mailbox.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;

    using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;

    [ViewExport(ViewNames.LfsMailMessageOptions)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class LargeFileSendMailOptionsView : UserControl
    {
        public LargeFileSendMailOptionsView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// MEF sets this during composition, after construction. The value is only passed on to
        /// DataContext and never read back.
        /// </summary>
        [Import]
        private LargeFileSendMailOptionsViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
