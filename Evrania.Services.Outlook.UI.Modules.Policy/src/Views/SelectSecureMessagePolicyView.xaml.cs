/*
 * Code-behind for the secure message policy popup view: MEF creates a new instance for each
 * request and injects a fresh SelectSecureMessagePolicyViewModel, which is set as the data context
 * for all bindings.
 */
using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace Evrania.Services.Outlook.UI.Modules.Policy.Views
{
    // Popup views are always NonShared and don't have a region target
    [ViewExport(ViewNames.SecureMessagePolicyView)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class SelectSecureMessagePolicyView : UserControl
    {
        public SelectSecureMessagePolicyView()
        {
            this.InitializeComponent();
        }

        [Import]
        SelectSecureMessagePolicyViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
