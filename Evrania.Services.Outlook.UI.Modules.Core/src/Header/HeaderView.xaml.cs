/*
 * Code-behind for the header control: it builds its XAML content and, through a MEF property
 * import, takes a new HeaderViewModel as its DataContext.
 */
using System.ComponentModel.Composition;
using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;
using System.Windows.Controls;

namespace Evrania.Services.Outlook.UI.Modules.Core.Header
{
    [ViewExport(RegionName = "HeaderRegion")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class HeaderView : UserControl
    {
        public HeaderView()
        {
            InitializeComponent();
        }

        [Import]
        private HeaderViewModel ViewModel { set => DataContext = value; }
    }
}
