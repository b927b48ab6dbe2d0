/*
 * Code-behind for a sliding-panel view tagged for the SlidingPanelManagerRegion; MEF creates a new
 * instance for each import and injects the view model, which becomes the data context.
 */
using System.ComponentModel.Composition;
using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;

namespace Evrania.Services.Outlook.UI.Modules.Mailbox.Views
{
    [ViewExport(RegionName = "SlidingPanelManagerRegion")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class ExportDestinationSlidingPanelView
    {
        public ExportDestinationSlidingPanelView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF sets this write-only import after the constructor runs, so DataContext stays unset
        /// until composition finishes.
        /// </summary>
        [Import]
        private ExportDestinationSlidingPanelViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
