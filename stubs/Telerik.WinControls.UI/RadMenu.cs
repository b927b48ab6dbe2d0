// Stand-in for Telerik's menu (Telerik.WinControls.UI): RadMenu, RadMenuItem and RadMenuSeparatorItem, a WinForms
// MenuStrip with its items (029 MainForm's File and Help menus: Click, Enabled).
namespace Telerik.WinControls.UI
{
    using System.ComponentModel;
    using System.Windows.Forms;

    public class RadMenu : MenuStrip, ISupportInitialize
    {
        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }

    public class RadMenuItem : ToolStripMenuItem
    {
        /// <summary>
        /// The items of the item's sub-menu.
        /// </summary>
        public ToolStripItemCollection Items
        {
            get { return DropDownItems; }
        }
    }

    public class RadMenuSeparatorItem : ToolStripSeparator
    {
    }
}
