// Stand-in for the Infragistics WinForms tree (Infragistics.Win.UltraWinTree), on a WinForms
// TreeView: nodes with keys, several selected nodes, an active node and per-node images taken from
// the tree's image list (the expanded image while a node is open).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTree
{
    public enum UltraTreeDisplayStyle { Default, Standard, WindowsVista }

    public class NodeOverride
    {
        private readonly UltraTreeNode node;

        internal NodeOverride(UltraTreeNode node)
        {
            this.node = node;
            NodeAppearance = new Appearance();
            ExpandedNodeAppearance = new Appearance();
        }

        public Appearance NodeAppearance { get; private set; }
        public Appearance ExpandedNodeAppearance { get; private set; }
    }

    public class UltraTreeNode : TreeNode
    {
        public UltraTreeNode(string key, string text) : base(text)
        {
            Name = key ?? "";
            Override = new NodeOverride(this);
            Nodes = new UltraTreeNodesCollection(base.Nodes);
        }

        public string Key
        {
            get { return Name; }
            set { Name = value; }
        }

        public NodeOverride Override { get; private set; }

        public new UltraTreeNodesCollection Nodes { get; private set; }

        /// <summary>Whether the node is among the tree's selected nodes.</summary>
        public bool Selected
        {
            get { return Tree != null && Tree.SelectedNodes.Contains(this); }
            set
            {
                if (Tree == null)
                    return;
                if (value)
                    Tree.SelectedNodes.Add(this);
                else
                    Tree.SelectedNodes.Remove(this);
            }
        }

        internal UltraTree Tree
        {
            get { return TreeView as UltraTree; }
        }

        /// <summary>Shows the image of the node's state (an image-list index or key).</summary>
        internal void ApplyImage()
        {
            object image = IsExpanded && ExpandedNodeImage != null ? ExpandedNodeImage : Override.NodeAppearance.Image;
            if (image is int)
            {
                ImageIndex = (int)image;
                SelectedImageIndex = (int)image;
            }
            else if (image is string)
            {
                ImageKey = (string)image;
                SelectedImageKey = (string)image;
            }
        }

        private object ExpandedNodeImage
        {
            get { return Override.ExpandedNodeAppearance.Image; }
        }
    }

    public class UltraTreeNodesCollection : IEnumerable<UltraTreeNode>
    {
        private readonly TreeNodeCollection nodes;

        internal UltraTreeNodesCollection(TreeNodeCollection nodes)
        {
            this.nodes = nodes;
        }

        public int Count
        {
            get { return nodes.Count; }
        }

        public UltraTreeNode this[int index]
        {
            get { return (UltraTreeNode)nodes[index]; }
        }

        public UltraTreeNode Add(string key, string text)
        {
            var node = new UltraTreeNode(key, text);
            nodes.Add(node);
            return node;
        }

        public void Clear()
        {
            nodes.Clear();
        }

        public IEnumerator<UltraTreeNode> GetEnumerator()
        {
            foreach (TreeNode n in nodes)
                yield return (UltraTreeNode)n;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class SelectedNodesCollection : IEnumerable<UltraTreeNode>, ICloneable
    {
        private readonly List<UltraTreeNode> nodes = new List<UltraTreeNode>();
        private readonly UltraTree tree;

        internal SelectedNodesCollection(UltraTree tree)
        {
            this.tree = tree;
        }

        public int Count
        {
            get { return nodes.Count; }
        }

        public UltraTreeNode this[int index]
        {
            get { return nodes[index]; }
        }

        internal bool Contains(UltraTreeNode node)
        {
            return nodes.Contains(node);
        }

        internal void Add(UltraTreeNode node)
        {
            if (nodes.Contains(node))
                return;
            nodes.Add(node);
            node.BackColor = SystemColors.Highlight;
            node.ForeColor = SystemColors.HighlightText;
        }

        internal void Remove(UltraTreeNode node)
        {
            if (!nodes.Remove(node))
                return;
            node.BackColor = Color.Empty;
            node.ForeColor = Color.Empty;
        }

        internal void Clear()
        {
            foreach (UltraTreeNode n in nodes.ToArray())
                Remove(n);
        }

        /// <summary>A copy, to change the selection while going through it.</summary>
        public object Clone()
        {
            var copy = new SelectedNodesCollection(tree);
            copy.nodes.AddRange(nodes);
            return copy;
        }

        public IEnumerator<UltraTreeNode> GetEnumerator()
        {
            return ((IEnumerable<UltraTreeNode>)nodes.ToArray()).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class UltraTree : TreeView, System.ComponentModel.ISupportInitialize
    {
        public UltraTree()
        {
            Nodes = new UltraTreeNodesCollection(base.Nodes);
            SelectedNodes = new SelectedNodesCollection(this);
        }

        public new UltraTreeNodesCollection Nodes { get; private set; }

        public SelectedNodesCollection SelectedNodes { get; private set; }

        public UltraTreeDisplayStyle DisplayStyle { get; set; }

        /// <summary>The node with the focus; setting it does not change the selection.</summary>
        public UltraTreeNode ActiveNode
        {
            get { return SelectedNode as UltraTreeNode; }
            set { SelectedNode = value; }
        }

        public UltraTreeNode GetNodeFromPoint(Point point)
        {
            return GetNodeAt(point) as UltraTreeNode;
        }

        /// <summary>The node with the key anywhere in the tree, or null.</summary>
        public UltraTreeNode GetNodeByKey(string key)
        {
            TreeNode[] found = base.Nodes.Find(key, true);
            return found.Length == 0 ? null : found[0] as UltraTreeNode;
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            var node = e.Node as UltraTreeNode;
            if (node != null && e.Action != TreeViewAction.Unknown)
            {
                if ((ModifierKeys & Keys.Control) == 0)
                    SelectedNodes.Clear();
                SelectedNodes.Add(node);
            }
            base.OnAfterSelect(e);
        }

        protected override void OnAfterExpand(TreeViewEventArgs e)
        {
            (e.Node as UltraTreeNode)?.ApplyImage();
            base.OnAfterExpand(e);
        }

        protected override void OnAfterCollapse(TreeViewEventArgs e)
        {
            (e.Node as UltraTreeNode)?.ApplyImage();
            base.OnAfterCollapse(e);
        }

        /// <summary>Images set through a node's appearances show once the tree draws the node.</summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            ApplyImages(Nodes);
        }

        private static void ApplyImages(UltraTreeNodesCollection nodes)
        {
            foreach (UltraTreeNode n in nodes)
            {
                n.ApplyImage();
                ApplyImages(n.Nodes);
            }
        }
    }

    /// <summary>The cell of a tree node an embedded editor is shown in.</summary>
    public class UltraTreeNodeCellUIElement
    {
        public UltraTreeNodeCellUIElement(Rectangle rect)
        {
            Rect = rect;
        }

        public Rectangle Rect { get; private set; }
    }
}
