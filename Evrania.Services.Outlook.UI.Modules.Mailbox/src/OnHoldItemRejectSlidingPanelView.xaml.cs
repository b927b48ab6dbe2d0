/*
 * Sliding panel view exported non-shared into the sliding panel manager region. Composition
 * injects its reject view model as the data context.
 */
using Evrania.Services.Outlook.UI.Controls;
using System.ComponentModel.Composition;

namespace Evrania.Services.Outlook.UI.Modules.Mailbox.Views
{
    [Infrastructure.Behaviors.ViewExport(RegionName = "SlidingPanelManagerRegion")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class OnHoldItemRejectSlidingPanelView : SlidingPanel
    {
        public OnHoldItemRejectSlidingPanelView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Both parts are non-shared, so each view instance gets its own view model.
        /// </summary>
        [Import]
        private OnHoldItemRejectSlidingPanelViewModel ViewModel
        {
            set
            {
                DataContext = value;
            }
        }
    }
}
