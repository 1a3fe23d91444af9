/*
 * Builds and maintains a tree of TreeNode objects that mirrors the project's equipment list.
 * Equipment with no Parent goes under a top-level folder node for its type in Folders, and
 * equipment with a Parent goes under its parent's node. Reset must run first: it creates Folders,
 * fills it from the project's equipment and subscribes to that collection. After that, added or
 * removed items are mirrored, and a change to an item's Parent moves its node. Failures in these
 * steps are caught and reported through InErrorState rather than thrown to the caller.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Collections;
using System.ComponentModel;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Properties;
using System.Collections.Generic;
using System;

namespace Addin.Extra.EquipmentExplorer
{
    public class HierarchicalEquipment : INotifyPropertyChanged, IDisposable
    {

        #region Fields

        /// <summary>
        /// Backing field for InErrorState; it becomes true when an add, move or remove fails.
        /// </summary>
        private bool _InErrorState;

        #endregion Fields



        #region Properties

        /// <summary>
        /// Set to true for the span of each single-item tree edit and back to false afterwards.
        /// </summary>
        public bool Locked
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the project.
        /// </summary>
        /// <value>
        /// The project.
        /// </value>
        public ISym3Project Sym3Project
        {
            get;
            set;
        }

        #endregion Properties



        #region Constructors

        /// <summary>
        /// Stores the project only; Folders stays null and nothing is subscribed until Reset is
        /// called.
        /// </summary>
        public HierarchicalEquipment(ISym3Project project)
        {
            this.Sym3Project = project;
        }

        #endregion Constructors



        #region Methods

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing,
        /// or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Detaches the collection handler attached in Reset.
            this.Sym3Project.Equipment.Objects.CollectionChanged -= new NotifyCollectionChangedEventHandler(this.Equipment_CollectionChanged);
        }

        #endregion Methods



        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the given name when at least one handler is attached.
        /// </summary>
        protected void NPC(string name)
        {

            if (this.PropertyChanged != null)
            {

                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion Events



        #region Data

        /// <summary>
        /// Gets or sets the folder.
        /// </summary>
        /// <value>
        /// The folder.
        /// </value>
        public ObservableCollection<TreeNode> Folders
        {
            // Holds the top-level folder nodes, one per equipment type seen so far; every Reset
            // replaces it with a new collection.
            get;
            set;
        }

        #endregion Data



        #region Error state 

        public bool InErrorState
        {
            get
            {
                return this._InErrorState;
            }
            set
            {
                // Notifies on every assignment, even when the value does not change.
                this._InErrorState = value;

                this.NPC("InErrorState");
            }
        }

        #endregion Error state 



        #region Methods

        /// <summary>
        /// Resets this instance.
        /// </summary>
        public void Reset()
        {
            this.InErrorState = false;

            // The fresh collection drops all previous nodes, so the tree is rebuilt from scratch.
            this.Folders = new ObservableCollection<TreeNode>();

            // Removing the handler before adding it again at the end keeps repeated Reset calls
            // from stacking subscriptions; removing a handler that is not attached does nothing.
            this.Sym3Project.Equipment.Objects.CollectionChanged -= new NotifyCollectionChangedEventHandler(this.Equipment_CollectionChanged);

            try
            {

                // A failure part way through leaves the tree partly built and sets InErrorState;
                // the subscription below is still made.
                this.AddEquipment((IList)this.Sym3Project.Equipment.Objects);
            }
            catch (Exception)
            {
                this.InErrorState = true;
            }

            this.Sym3Project.Equipment.Objects.CollectionChanged += new NotifyCollectionChangedEventHandler(this.Equipment_CollectionChanged);
        }


        /// <summary>
        /// Adds the equipment.
        /// </summary>
        /// <param name="list">The list.</param>
        private void AddEquipment(IList list)
        {

            // Items whose parent node is not yet in the tree are set aside and retried after this
            // pass.
            List<IBaseEquipment> wait = new List<IBaseEquipment>();

            foreach (IBaseEquipment bs in list)
            {

                if (!this.AddEquipment(bs))
                {
                    wait.Add(bs);
                }
            }

            // Retries only while a pass made progress. Example: for [C, P] where C's Parent is P,
            // C fails and P is added, leaving wait as [C]; since 1 < 2, the retry adds C. If no
            // item in a pass succeeds, the remaining items stay out of the tree.
            if (wait.Count > 0 && wait.Count < list.Count)
            {

                this.AddEquipment(wait);
            }
        }

        /// <summary>
        /// Adds the equipment.
        /// </summary>
        /// <param name="equipment">The equipment.</param>
        private bool AddEquipment(IBaseEquipment equipment)
        {
            this.Locked = true;

            TreeNode folderNode;

            // Top-level equipment goes into its type's folder, created on demand; child equipment
            // goes under its parent's node, which is null if the parent has not been added yet.
            if (equipment.Parent == null)
            {
                folderNode = this.GetOrCreateFolderNode(equipment.TypeName);
            }
            else
            {
                folderNode = this.GetEquipmentNode(null, equipment.Parent);
            }

            // Returning false here is the only case that makes the list overload retry the item.
            if (folderNode == null)
            {
                this.Locked = false;
                return false;
            }

            if (folderNode != null)
            {

                ITypeBase typeBase = this.Sym3Project.Types.GetEquipmentTypeByTypeName(equipment.TypeName);

                // If the project has no type for this TypeName, no node is added, but the method
                // still returns true and attaches the handler.
                if (typeBase != null)
                {

                    folderNode.Children.Add(new TreeNode(equipment, folderNode, typeBase.Image16));
                }
            }

            // Removing before adding leaves exactly one subscription, even if the same item is
            // added more than once.
            equipment.PropertyChanged -= new PropertyChangedEventHandler(this.equipment_PropertyChanged);
            equipment.PropertyChanged += new PropertyChangedEventHandler(this.equipment_PropertyChanged);

            this.Locked = false;

            return true;
        }

        /// <summary>
        /// Moves the equipment.
        /// </summary>
        /// <param name="equipment">The equipment.</param>
        private void MoveEquipment(IBaseEquipment equipment)
        {
            if (equipment == null)
            {
                return;
            }

            // The node is moved whole, so its children move with it.
            TreeNode node = this.GetEquipmentNode(null, equipment);

            // Both lookups throw rather than return; equipment_PropertyChanged catches the
            // exception and sets InErrorState.
            if (node == null)
            {
                throw new Exception("can't find equipment node");
            }
            TreeNode folderNode = null;

            if (equipment.Parent == null)
            {

                folderNode = this.GetOrCreateFolderNode(equipment.TypeName);
            }
            else
            {
                folderNode = this.GetEquipmentNode(null, equipment.Parent);
            }

            if (folderNode == null)
            {
                throw new Exception("can't find new node");
            }

            this.Locked = true;


            node.ParentNode.Children.Remove(node);

            folderNode.Children.Add(node);

            // If node.ParentNode is a container with no children left, it is removed from Folders.
            if (node.ParentNode.IsContainer && node.ParentNode.Children.Count == 0)
            {
                this.Folders.Remove(node.ParentNode);
            }

            this.Locked = false;
        }

        /// <summary>
        /// Removes the equipment.
        /// </summary>
        /// <param name="list">The list.</param>
        private void RemoveEquipment(IList list)
        {
            this.Locked = true;

            // Items with no node in the tree are skipped, but their handler is still detached.
            foreach (IBaseEquipment eq in list)
            {

                eq.PropertyChanged -= new PropertyChangedEventHandler(this.equipment_PropertyChanged);

                TreeNode node = this.GetEquipmentNode(null, eq);

                if (node != null)
                {

                    if (node.ParentNode != null)
                    {

                        // Removing the node drops its whole subtree from the tree.
                        node.ParentNode.Children.Remove(node);
                    }
                    else
                    {
                        this.Locked = false;

                        // Locked is cleared before throwing. Equipment_CollectionChanged catches
                        // the exception and sets InErrorState, and the rest of the list is not
                        // processed.
                        throw new Exception("this node has no parent node");
                    }


                    // A container node left empty by this removal is dropped from Folders.
                    if (node.ParentNode.IsContainer &&
                            node.ParentNode.Children.Count == 0)
                    {
                        this.Folders.Remove(node.ParentNode);
                    }
                }
            }

            this.Locked = false;
        }

        /// <summary>
        /// Gets the or create folder node.
        /// </summary>
        /// <param name="typeName">Name of the type.</param>
        /// <returns></returns>
        private TreeNode GetOrCreateFolderNode(string typeName)
        {

            // Folders are matched by comparing their TypeEquipment with this value; the cast
            // yields null when the type found is not an ITypeEquipment.
            ITypeEquipment typeEquipment = this.Sym3Project.Types.GetEquipmentTypeByTypeName(typeName) as ITypeEquipment;

            foreach (TreeNode node in this.Folders)
            {

                if (node.TypeEquipment == typeEquipment)
                {

                    return node;
                }
            }

            // A folder node has no parent node and uses the generic folder icon.
            TreeNode folderNode = new TreeNode(typeEquipment, null, Resources.Folder16);

            this.Folders.Add(folderNode);

            return folderNode;
        }

        /// <summary>
        /// Gets the equipment.
        /// </summary>
        /// <param name="equipment">The equipment.</param>
        /// <returns></returns>
        private TreeNode GetEquipmentNode(TreeNode parentNode, IBaseEquipment equipment)
        {
            // A null equipment, such as the Parent of top-level equipment, returns null at once.
            if (equipment == null)
            {
                return null;
            }

            // Depth-first search that starts at Folders when parentNode is null. It checks each
            // child, then recurses into that child before moving on; the first match wins, and
            // null means not found.
            ObservableCollection<TreeNode> list = this.Folders;

            if (parentNode != null)
            {
                list = parentNode.Children;
            }

            foreach (TreeNode child in list)
            {
                if (child.Equipment == equipment)
                {
                    return child;
                }

                TreeNode childNode = this.GetEquipmentNode(child, equipment);

                if (childNode != null)
                {
                    return childNode;
                }
            }

            return null;
        }


        private void Equipment_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            try
            {

                // Only Add and Remove update the tree; Replace, Move and Reset leave it unchanged,
                // so a cleared collection keeps its nodes until this class's Reset runs.
                switch (e.Action)
                {

                    case NotifyCollectionChangedAction.Add:
                        this.AddEquipment(e.NewItems);
                        break;

                    case NotifyCollectionChangedAction.Remove:
                        this.RemoveEquipment(e.OldItems);
                        break;

                    case NotifyCollectionChangedAction.Replace:
                        break;

                    case NotifyCollectionChangedAction.Move:
                        break;

                    case NotifyCollectionChangedAction.Reset:
                        break;
                }
            }
            catch (Exception)
            {
                // Errors are recorded here rather than propagating back to the code that changed
                // the collection.
                this.InErrorState = true;
            }
        }


        private void equipment_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

            // Only a change of Parent moves the node; other property changes are ignored.
            if (e.PropertyName == "Parent")
            {
                try
                {
                    this.MoveEquipment(sender as IBaseEquipment);
                }
                catch (Exception)
                {
                    this.InErrorState = true;
                }
            }
        }

        #endregion Methods
    }
}
