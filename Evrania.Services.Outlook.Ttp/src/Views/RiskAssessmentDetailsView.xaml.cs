/*
 * Code-behind for a sliding panel exported to MEF under the region name "OutlookRegion", with a
 * new instance for each import. The constructor builds the XAML layout, and MEF then supplies the
 * view model through a property import that becomes the data context.
 */
using Evrania.Services.Outlook.UI.Controls;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Grid = System.Windows.Controls.Grid;
using UserControl = System.Windows.Controls.UserControl;

namespace Evrania.Services.Outlook.Ttp.Views
{
    /// <summary>
    /// Interaction logic for RiskAssessmentDetailsView.xaml
    /// </summary>
    [ViewExport(RegionName = "OutlookRegion")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class RiskAssessmentDetailsView : SlidingPanel
    {
        public RiskAssessmentDetailsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Write-only import: MEF sets it after the constructor runs, so bindings see the view
        /// model only once composition fills this import.
        /// </summary>
        [Import]
        private RiskAssessmentDetailsViewModel ViewModel
        {
            set
            {
                DataContext = value;
            }
        }
    }
}
