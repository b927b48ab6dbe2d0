using System.ComponentModel.Composition;
using System.Windows.Controls;
using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;

namespace Evrania.Services.Outlook.Ttp.Views
{
    /// <summary>
    /// Interaction logic for ImpersonationProtectDetailsView.xaml
    /// </summary>
    [ViewExport(ViewNames.TtpImpersonationProtectDetails)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class ImpersonationProtectDetailsView : UserControl
    {
        public ImpersonationProtectDetailsView()
        {
            InitializeComponent();
        }

        [Import]
        public ImpersonationProtectDetailsViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
