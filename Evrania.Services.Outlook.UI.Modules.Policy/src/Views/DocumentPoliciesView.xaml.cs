/*
 * Code-behind for a popup view exported under the document policies view name; each instance is
 * created anew and gets its own PoliciesViewViewModel, which becomes its data context.
 */
using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace Evrania.Services.Outlook.UI.Modules.Policy.Views
{
    [ViewExport(ViewNames.DocumentPoliciesView)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class DocumentPoliciesView : UserControl
    {
        public DocumentPoliciesView()
        {
            this.InitializeComponent();
        }

        [Import]
        PoliciesViewViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
