using System.Windows.Controls;

namespace Evrania.Services.Outlook.AddIn.Forms.Panels
{
    /// <summary>
    /// The smart search box of the mail client's main window (hosted by SmartSearchPanel): the search of the
    /// mail client's composer and the sort direction of the search data.
    /// </summary>
    public partial class SearchView : UserControl
    {
        public SearchView()
        {
            InitializeComponent();
        }

        public SearchViewModel ViewModel
        {
            get => DataContext as SearchViewModel;
            set => DataContext = value;
        }
    }
}
