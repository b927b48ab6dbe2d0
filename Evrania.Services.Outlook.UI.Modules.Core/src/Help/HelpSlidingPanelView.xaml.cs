/*
 * Code-behind for the help sliding panel, exported for the SlidingPanelManagerRegion; MEF sets the
 * write-only ViewModel import after construction, which assigns the HelpSlidingPanelViewModel as
 * DataContext.
 */
using Evrania.Services.Outlook.UI.Controls;
using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;
using System.ComponentModel.Composition;

namespace Evrania.Services.Outlook.UI.Modules.Core.Help
{
    [ViewExport(RegionName = "SlidingPanelManagerRegion")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class HelpSlidingPanelView : SlidingPanel
    {
        public HelpSlidingPanelView()
        {
            InitializeComponent();
        }

        [Import]
        private HelpSlidingPanelViewModel ViewModel { set => DataContext = value; }
    }
}
