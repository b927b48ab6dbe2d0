// Stand-in for Telerik's RadTreeView and RadTreeNode (Telerik.WinControls.UI): a WinForms TreeView whose nodes can
// be selected several at a time (029 MainForm's capability tree: Nodes, SelectedNode(s), ClearSelection,
// NodeMouseDoubleClick with RadTreeViewEventArgs.Node, node Text/Nodes/Parent/Selected/Expanded/Expand).
namespace Telerik.WinControls.UI
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public delegate void RadTreeViewEventHandler(object sender, RadTreeViewEventArgs e);

    public class RadTreeViewEventArgs : EventArgs
    {
        public RadTreeViewEventArgs(RadTreeNode node)
        {
            Node = node;
        }

        public RadTreeNode Node { get; private set; }
    }

    /// <summary>
    /// A click selects the node alone; Ctrl+click adds it to (or takes it from) the selection.
    /// </summary>
    public class RadTreeView : TreeView, ISupportInitialize
    {
        public new event RadTreeViewEventHandler NodeMouseDoubleClick;

        public new RadTreeNode SelectedNode
        {
            get { return base.SelectedNode as RadTreeNode; }
            set { base.SelectedNode = value; }
        }

        /// <summary>
        /// The selected nodes, in tree order.
        /// </summary>
        public ReadOnlyCollection<RadTreeNode> SelectedNodes
        {
            get
            {
                var selected = new List<RadTreeNode>();
                foreach (RadTreeNode node in AllNodes(Nodes))
                {
                    if (node.Selected)
                    {
                        selected.Add(node);
                    }
                }
                return selected.AsReadOnly();
            }
        }

        public void ClearSelection()
        {
            foreach (RadTreeNode node in AllNodes(Nodes))
            {
                node.Selected = false;
            }
        }

        private static IEnumerable<RadTreeNode> AllNodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                var radNode = node as RadTreeNode;
                if (radNode != null)
                {
                    yield return radNode;
                }
                foreach (RadTreeNode child in AllNodes(node.Nodes))
                {
                    yield return child;
                }
            }
        }

        private void SelectByUser(RadTreeNode node, bool add)
        {
            if (add)
            {
                node.Selected = !node.Selected;
                return;
            }
            ClearSelection();
            node.Selected = true;
        }

        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            var node = e.Node as RadTreeNode;
            if (node != null && e.Button == MouseButtons.Left)
            {
                SelectByUser(node, (ModifierKeys & Keys.Control) == Keys.Control);
            }
            base.OnNodeMouseClick(e);
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            var node = e.Node as RadTreeNode;
            if (node != null && e.Action == TreeViewAction.ByKeyboard)
            {
                SelectByUser(node, false);
            }
            base.OnAfterSelect(e);
        }

        protected override void OnNodeMouseDoubleClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseDoubleClick(e);
            var node = e.Node as RadTreeNode;
            var handler = NodeMouseDoubleClick;
            if (node != null && handler != null)
            {
                handler(this, new RadTreeViewEventArgs(node));
            }
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }

    public class RadTreeNode : TreeNode
    {
        private bool _selected;

        public RadTreeNode()
        {
        }

        public RadTreeNode(string text)
            : base(text)
        {
        }

        public new RadTreeNode Parent
        {
            get { return base.Parent as RadTreeNode; }
        }

        /// <summary>
        /// Whether the node is in its tree's selection (shown highlighted).
        /// </summary>
        public bool Selected
        {
            get { return _selected; }
            set
            {
                _selected = value;
                BackColor = value ? SystemColors.Highlight : Color.Empty;
                ForeColor = value ? SystemColors.HighlightText : Color.Empty;
            }
        }

        public bool Expanded
        {
            get { return IsExpanded; }
            set
            {
                if (value)
                {
                    Expand();
                }
                else
                {
                    Collapse();
                }
            }
        }
    }
}
