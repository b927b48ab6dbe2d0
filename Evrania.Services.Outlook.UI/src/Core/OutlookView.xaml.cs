/*
 * A MEF-exported WPF user control whose imported view model becomes its DataContext.
 */
using Evrania.Services.Outlook.UI.Controls;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace Evrania.Services.Outlook.UI.Core
{
    /// <summary>
    /// Interaction logic for OutlookView.xaml
    /// </summary>
    [Export]
    public partial class OutlookView : UserControl
    {
        public OutlookView()
        {
            InitializeComponent();
        }

        [Import]
        public OutlookViewModel ViewModel
        {
            // Returns null when DataContext holds anything other than an OutlookViewModel.
            get { return DataContext as OutlookViewModel; }

            set { DataContext = value; }
        }
    }
}
