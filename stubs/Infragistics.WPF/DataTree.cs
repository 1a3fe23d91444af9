// Stand-in for Infragistics' XamDataTree (Infragistics.Controls.Menus): a WPF TreeView over ItemsSource whose
// children are read from the property each NodeLayout names (Key), with the active node as its selection.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Infragistics.Controls.Menus
{
    public class XamDataTree : TreeView
    {
        private XamDataTreeNode activeNode;

        public XamDataTree()
        {
            GlobalNodeLayouts = new ObservableCollection<NodeLayout>();
            GlobalNodeLayouts.CollectionChanged += (s, e) => ItemTemplate = BuildTemplate();
        }

        /// <summary>How the data objects show: the children property (Key) and the text shown (DisplayMemberPath).</summary>
        public ObservableCollection<NodeLayout> GlobalNodeLayouts { get; }

        /// <summary>The node of the selected data object; setting null clears the selection.</summary>
        public XamDataTreeNode ActiveNode
        {
            get { return activeNode; }
            set
            {
                if (value == null && SelectedItem != null && ItemContainerGenerator.ContainerFromItem(SelectedItem) is TreeViewItem item)
                {
                    item.IsSelected = false;
                }
                SetActive(value);
            }
        }

        public event EventHandler<ActiveNodeChangedEventArgs> ActiveNodeChanged;

        protected override void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            base.OnSelectedItemChanged(e);
            SetActive(e.NewValue == null ? null : new XamDataTreeNode(e.NewValue));
        }

        private void SetActive(XamDataTreeNode node)
        {
            var old = activeNode;
            activeNode = node;
            if (old?.Data != node?.Data)
            {
                ActiveNodeChanged?.Invoke(this, new ActiveNodeChangedEventArgs(node));
            }
        }

        private DataTemplate BuildTemplate()
        {
            var layout = GlobalNodeLayouts.FirstOrDefault();
            if (layout == null) return null;
            var text = new FrameworkElementFactory(typeof(TextBlock));
            text.SetBinding(TextBlock.TextProperty, new Binding(layout.DisplayMemberPath ?? string.Empty));
            return new HierarchicalDataTemplate { ItemsSource = new Binding(layout.Key), VisualTree = text };
        }
    }

    public class XamDataTreeNode
    {
        public XamDataTreeNode(object data)
        {
            Data = data;
        }

        /// <summary>The data object the node shows.</summary>
        public object Data { get; }
    }

    public class NodeLayout
    {
        public string Key { get; set; }

        public string TargetTypeName { get; set; }

        public string DisplayMemberPath { get; set; }
    }

    public class ActiveNodeChangedEventArgs : EventArgs
    {
        public ActiveNodeChangedEventArgs(XamDataTreeNode active)
        {
            NewActiveTreeNode = active;
        }

        public XamDataTreeNode NewActiveTreeNode { get; }
    }
}
