/*
 * Code-behind for the external delivery metadata popup view. A new instance is created for each
 * import, and the view model it receives becomes the data context for the XAML bindings.
 */
namespace Evrania.Services.Outlook.UI.Modules.Mailbox.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;

    using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;

    [ViewExport(ViewNames.ExternalDeliveryMetadata)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class ExternalDeliveryMetadataView : UserControl
    {
        public ExternalDeliveryMetadataView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// MEF sets this write-only property during composition, after the constructor has run. The
        /// view model is only handed on to DataContext.
        /// </summary>
        [Import]
        private ExternalDeliveryMetadataViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
