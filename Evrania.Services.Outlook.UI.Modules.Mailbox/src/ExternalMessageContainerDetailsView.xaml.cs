/*
 * Details view exported as a non-shared part; composition injects its view model, which becomes
 * the data context for the XAML bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;

namespace Evrania.Services.Outlook.UI.Modules.Mailbox.Views
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ViewExport(ViewNames.ExternalMessageDetails)]
    public partial class ExternalMessageContainerDetailsView : UserControl
    {
        public ExternalMessageContainerDetailsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Write-only: the setter exists only for the import to assign.
        /// </summary>
        [Import]
        private ExternalMessageContainerDetailsViewModel ViewModel
        {
            set
            {
                DataContext = value;
            }
        }
    }
}
