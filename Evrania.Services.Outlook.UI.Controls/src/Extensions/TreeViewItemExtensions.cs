using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;


namespace Evrania.Services.Outlook.UI.Infrastructure.Extensions
{
    /// <summary>
    /// Class TreeViewItemExtensions. This class cannot be inherited.
    /// </summary>
    public static class TreeViewItemExtensions
    {
        /// <summary>
        /// Gets the depth of this <see cref="TreeViewItem"/>.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>System.Int32.</returns>
        public static int GetDepth(this TreeViewItem item)
        {
            // The loop body always returns, so it runs at most once and acts as an if.
            TreeViewItem parent;
            // Recursion depth equals the item depth: a root item gives 0, its child 1.
            while ((parent = GetParent(item)) != null)
                return GetDepth(parent) + 1;
            return 0;
        }

        /// <summary>
        /// Gets the parent of this <see cref="TreeViewItem"/>.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>TreeViewItem.</returns>
        private static TreeViewItem GetParent(TreeViewItem item)
        {
            // Walks the visual tree, so the item must already be in a rendered TreeView.
            var parent = VisualTreeHelper.GetParent(item);

            // Skips visual elements between items and stops at the next TreeViewItem or at the
            // TreeView itself.
            while (!(parent is TreeViewItem || parent is TreeView))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }

            // Reaching the TreeView gives null, which makes GetDepth return 0 for a top-level
            // item.
            return parent as TreeViewItem;
        }
    }
}
