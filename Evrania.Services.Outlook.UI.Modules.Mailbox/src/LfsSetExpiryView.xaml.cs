/*
 * Sliding panel view that MEF exports into "SlidingPanelManagerRegion", creating a new instance
 * for each import.
 */
using System.ComponentModel.Composition;
using Evrania.Services.Outlook.UI.Controls;
using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;

namespace Evrania.Services.Outlook.UI.Modules.Mailbox.Views
{
    [ViewExport(RegionName = "SlidingPanelManagerRegion")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class LfsSetExpiryView : SlidingPanel
    {
        public LfsSetExpiryView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF sets the imported view model through this setter-only property, and it becomes the
        /// DataContext.
        /// </summary>
        [Import]
        LfsSetExpiryViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
