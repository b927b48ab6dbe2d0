// Stand-in for Telerik's RadPageView and RadPageViewPage (Telerik.WinControls.UI): a WinForms TabControl and its
// TabPages (029 MainForm: Pages.Add/Remove, SelectedPage, a removed page has no Parent).
namespace Telerik.WinControls.UI
{
    using System.ComponentModel;
    using System.Windows.Forms;

    public class RadPageView : TabControl, ISupportInitialize
    {
        public RadPageView()
        {
            Pages = new RadPageViewPageCollection(this);
        }

        public RadPageViewPageCollection Pages { get; private set; }

        /// <summary>
        /// The page shown; setting a page that is not in <see cref="Pages"/> changes nothing.
        /// </summary>
        public RadPageViewPage SelectedPage
        {
            get { return SelectedTab as RadPageViewPage; }
            set
            {
                if (value != null && TabPages.Contains(value))
                {
                    SelectedTab = value;
                }
            }
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }

    public class RadPageViewPage : TabPage
    {
    }

    public class RadPageViewPageCollection
    {
        private readonly RadPageView _owner;

        internal RadPageViewPageCollection(RadPageView owner)
        {
            _owner = owner;
        }

        public int Count
        {
            get { return _owner.TabPages.Count; }
        }

        public void Add(RadPageViewPage page)
        {
            _owner.TabPages.Add(page);
        }

        public void Remove(RadPageViewPage page)
        {
            _owner.TabPages.Remove(page);
        }
    }
}
