/*
 * Wraps either an equipment item or an equipment type as a node of a tree, with a parent link, an
 * observable child list and an image. Nodes built from a type count as containers. Name and NameEx
 * read from whichever of the two is set, checking equipment first, and give null when neither is
 * set.
 */
using FENRATRA.Talnedor;
using System.Collections.ObjectModel;

namespace Addin.Extra.EquipmentExplorer
{
    public class TreeNode
    {
        /// <summary>
        /// Set only by the constructors and exposed read-only through Image16.
        /// </summary>
        private object _image;

        public TreeNode(IBaseEquipment equipment, TreeNode parentNode, object image)
        {
            this.ParentNode = parentNode;
            this.Equipment = equipment;
            this.Children = new ObservableCollection<TreeNode>();
            _image = image;
        }

        public TreeNode(ITypeEquipment type, TreeNode parentNode, object image)
        {
            this.ParentNode = parentNode;
            this.TypeEquipment = type;
            this.Children = new ObservableCollection<TreeNode>();
            _image = image;

        }

        public TreeNode ParentNode { get; set; }

        /// <summary>
        /// True only when a type is set, so a node made by the equipment constructor stays a leaf
        /// unless TypeEquipment is assigned later.
        /// </summary>
        public bool IsContainer
        {
            get
            {
                return this.TypeEquipment != null;
            }
        }

        public string Name
        {
            get
            {
                if (this.Equipment != null)
                    return this.Equipment.Name;
                else if (this.TypeEquipment != null)
                    return this.TypeEquipment.Name;
                return null;
            }
        }

        /// <summary>
        /// For equipment, the type name is added in parentheses: name "P1" with type name "Pump"
        /// gives "P1 (Pump)". A type node shows its name alone.
        /// </summary>
        public string NameEx
        {
            get
            {
                if (this.Equipment != null)
                    return string.Format("{0} ({1})", this.Equipment.Name, this.Equipment.TypeName);
                else if (this.TypeEquipment != null)
                    return this.TypeEquipment.Name;
                return null;
            }
        }

        public object Image16
        {
            get
            {
                return _image;
            }
        }

        public IBaseEquipment Equipment { get; set; }
        public ITypeEquipment TypeEquipment { get; set; }
        public ObservableCollection<TreeNode> Children { get; set; }

        /// <summary>
        /// Returns Name, so it gives null when neither equipment nor type is set.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }
    }

}
