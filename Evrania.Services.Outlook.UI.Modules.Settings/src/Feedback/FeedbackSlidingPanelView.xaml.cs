/*
 * Code-behind for the feedback panel view, exported to the SlidingPanelManagerRegion region rather
 * than under a view name, with a new instance for each import.
 */
using System.ComponentModel.Composition;
using System.Windows;
using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;

namespace Evrania.Services.Outlook.UI.Modules.Settings.Views.Feedback
{
    /// <summary>
    /// Interaction logic for FeedbackSlidingPanelView.xaml
    /// </summary>  
    [ViewExport(RegionName = "SlidingPanelManagerRegion")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class FeedbackSlidingPanelView
    {
        public FeedbackSlidingPanelView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the FeedbackSlidingPanelViewModel
        /// </summary>
        [Import]
        private FeedbackSlidingPanelViewModel ViewModel
        {
            // MEF fills this private import after construction. Until then, or whenever the
            // DataContext is not a FeedbackSlidingPanelViewModel, the getter returns null.
            get { return DataContext as FeedbackSlidingPanelViewModel; }
            set { DataContext = value; }
        }

    }
}
