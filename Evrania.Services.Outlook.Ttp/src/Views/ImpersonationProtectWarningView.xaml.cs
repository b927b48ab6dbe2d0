using System.ComponentModel.Composition;
using System.Windows.Controls;
using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;

namespace Evrania.Services.Outlook.Ttp.Views
{
    /// <summary>
    /// The TTP warning banners over a message (suspicious, external sender, recalled), in the add-in's warning panel.
    /// </summary>
    [ViewExport(ViewNames.TtpMessageWarning)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class ImpersonationProtectWarningView : UserControl
    {
        public ImpersonationProtectWarningView()
        {
            InitializeComponent();
        }

        [Import]
        public ImpersonationProtectWarningViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
