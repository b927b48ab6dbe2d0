/*
 * Sliding panel view that MEF exports into "SlidingPanelManagerRegion". Its view model is imported
 * and stored as the DataContext.
 */
using System.ComponentModel.Composition;
using Evrania.Services.Outlook.UI.Controls;
using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;

namespace Evrania.Services.Outlook.UI.Modules.Mailbox.Views
{
    [ViewExport(RegionName = "SlidingPanelManagerRegion")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class ManagedSenderAddSendersSlidingPanelView : SlidingPanel
    {
        public ManagedSenderAddSendersSlidingPanelView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The getter casts DataContext back to the view model type. The setter is what MEF uses to
        /// attach the imported view model.
        /// </summary>
        [Import]
        ManagedSenderAddSendersSlidingPanelViewModel ViewModel
        {
            get { return (ManagedSenderAddSendersSlidingPanelViewModel)DataContext; }
            set { DataContext = value;}
        }
    }
}
