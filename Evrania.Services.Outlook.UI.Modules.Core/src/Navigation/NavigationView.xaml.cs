/*
 * Code-behind for the navigation control, exported for NavigationRegion; MEF supplies a new
 * NavigationViewModel through the ViewModel import, which stores it as DataContext.
 */
using System.ComponentModel.Composition;
using Evrania.Services.Outlook.UI.Controls;
using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;

namespace Evrania.Services.Outlook.UI.Modules.Core.Navigation
{
    [ViewExport(RegionName = "NavigationRegion")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class NavigationView : NavigationControl
    {
        public NavigationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The getter casts DataContext back and throws if an object of another type was assigned.
        /// </summary>
        [Import]
        private NavigationViewModel ViewModel { get => (NavigationViewModel)DataContext; set => DataContext = value; }
    }
}
