/*
 * Sliding panel view shown in the SlidingPanelManagerRegion, with its view model imported by MEF
 * into the DataContext. Once loaded, it ties its minimum width to the navigation control's actual
 * width.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Data;
using Evrania.Services.Outlook.UI.Controls;
using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;

namespace Evrania.Services.Outlook.UI.Modules.Core.Profile
{
	[ViewExport(RegionName = "SlidingPanelManagerRegion")]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public partial class ProfileSlidingPanelView : SlidingPanel
	{
		public ProfileSlidingPanelView()
		{
			InitializeComponent();

            // The search waits for Loaded and walks the main window's visual tree; with no main
            // window, or no control named NavigationControl, MinWidth stays unbound.
            Loaded += (sender, args) =>
            {
                if (Application.Current.MainWindow != null)
                {
	                if (Controls.TreeHelper.FindChild<NavigationControl>(Application.Current.MainWindow,
		                    "NavigationControl") is NavigationControl navigationControl)
	                {
		                var myBinding = new System.Windows.Data.Binding
			                {Source = navigationControl, Path = new PropertyPath("ActualWidth")};
		                // ActualWidth changes flow through this binding, so the panel's minimum
		                // width follows the navigation pane as it resizes.
		                BindingOperations.SetBinding(this, MinWidthProperty, myBinding);
	                }
                }
            };
        }

        [Import]
		private ProfileSlidingPanelViewModel ViewModel
		{
			get { return (ProfileSlidingPanelViewModel)DataContext; }
			set { DataContext = value; }
		}
	}//class ProfileSlidingPanelView
}//ns
