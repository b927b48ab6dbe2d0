/*
 * Code-behind for a popup view exported under the stationary policies view name; it uses the same
 * PoliciesViewViewModel type as the document policies view, with one new instance per view.
 */
using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace Evrania.Services.Outlook.UI.Modules.Policy.Views
{
    [ViewExport(ViewNames.StationaryPoliciesView)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class StationaryPoliciesView : UserControl
    {
        public StationaryPoliciesView()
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
