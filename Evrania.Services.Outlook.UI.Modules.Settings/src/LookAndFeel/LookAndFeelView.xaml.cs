using System.ComponentModel.Composition;
using System.Windows.Controls;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;

namespace Evrania.Services.Outlook.UI.Modules.Settings.Views.LookAndFeel
{
    /// <summary>
    /// Interaction logic for LookAndFeelView.xaml
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ViewExportAttribute(ViewNames.LookAndFeelView)]
    public partial class LookAndFeelView : UserControl
    {
        public LookAndFeelView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF sets the shared view model after construction; it becomes the binding source.
        /// </summary>
        [Import]
        private LookAndFeelViewModel ViewModel
        {
            set
            {
                DataContext = value;
            }
        }
    }
}
