/*
 * Keeps a menu resource as a list of menu items plus a default-action flag, and turns both into
 * XML and back. Items built here get this menu as their parent and the project cast to
 * ISym3Project. All items live in one ObservableCollection that MenuItems exposes. ToXmlString
 * writes the base object's XML, then the flag, then an Items element. FromXmlString reads those
 * parts back in the same order and feeds every Items child through NewItemFromXml.
 */
#region Directives

using FENRATRA.Attributes;
using FENRATRA.Talnedor.Properties;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Xml.Linq;

#endregion // Using Directives

namespace FENRATRA.Talnedor.ResourceManager
{
    [Sym3Explorable(true)]
    public class ResourceMenu : Sym3BaseObject, IResourceMenu
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="project"></param>
        public ResourceMenu(IBaseProject project)
            : base(project)
        { }

        /// <summary>
        /// Constructor from XML input
        /// </summary>
        /// <param name="project">parent object</param>
        /// <param name="xml">xml data to load</param>
        public ResourceMenu(IBaseProject project, string xml)
            : base(project, xml)
        { }

        /// <summary>
        /// Initializer
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
        }

        #endregion // Constructor Block

        #region Type, image and search properties Block

        /// <summary>
        /// Return Object Type
        /// </summary>
        public override string TypeName => "ResourceMenu";


        /// <summary>
        /// Type serializable name
        /// </summary>
        public override string DisplayTypeName => "Menu";

        public override object Clone()
        {
            return null;
        }

        #endregion // Type, image and search properties Block

        #region Icon Block

        public override int ImageOpenedIndex => 41;

        public override int ImageClosedIndex => 41;

        public override object Image16 => Properties.Resources.Talnedor_Menu_16 as object;

        public override object Image32 => Properties.Resources.Talnedor_Menu_32 as object;

        #endregion // Icon Block

        #region ResourceMenu properties Block

        /// <summary>
        /// Reading returns the live collection itself. Assigning does not swap the instance:
        /// UpdateMenuItems refills m_items with copies, so anyone holding the old reference keeps
        /// seeing the current items.
        /// </summary>
        [Browsable(true)]
        public ObservableCollection<IResourceMenuItem> MenuItems
        {
            get => m_items;
            set => UpdateMenuItems(value);
        }

        /// <summary>
        /// Each NewItem overload builds the item with this menu as parent and appends it at the end
        /// of m_items, so creation order is menu order.
        /// </summary>
        public IResourceMenuItem NewItem()
        {
            IResourceMenuItem menuItem = new ResourceMenuItem(this, baseProject as ISym3Project);
            m_items.Add(menuItem);

            return menuItem;
        }

        public IResourceMenuItem NewItemFromXml(string xml)
        {
            IResourceMenuItem menuItem = new ResourceMenuItem(this, baseProject as ISym3Project, xml);
            m_items.Add(menuItem);

            return menuItem;
        }

        /// <summary>
        /// Takes an already parsed element; FromXmlString uses this overload for every child of
        /// Items.
        /// </summary>
        public IResourceMenuItem NewItemFromXml(XElement root)
        {
            IResourceMenuItem menuItem = new ResourceMenuItem(this, baseProject as ISym3Project, root);
            m_items.Add(menuItem);

            return menuItem;
        }

        /// <summary>
        /// A null item is ignored. An item not in the list leaves the list unchanged.
        /// </summary>
        public void RemoveItem(IResourceMenuItem item)
        {
            if (item == null) { return; }

            m_items.Remove(item);
        }

        /// <summary>
        /// Returns the first item, in list order, whose Text equals displayText exactly, or null
        /// when none does. With duplicate texts, later matches are never reached.
        /// </summary>
        public IResourceMenuItem GetItem(string displayText)
        {
            foreach (var menuItem in MenuItems)
            {
                if (menuItem.Text == displayText)
                {
                    return menuItem;
                }
            }

            return null;
        }

        /// <summary>
        /// Checks only the item at the given position, which must be inside MenuItems or the
        /// indexer throws. For example, with items "Open" and "Save", GetItem("Save", 1) returns
        /// the second item and GetItem("Save", 0) returns null.
        /// </summary>
        public IResourceMenuItem GetItem(string displayText, int index)
        {
            if (MenuItems[index].Text == displayText)
            {
                return MenuItems[index];
            }

            return null;
        }

        public bool IsDefaultAction
        {
            get => _isDefault;
            // The value is stored only while the menu has at least one item. With an empty menu,
            // setting true leaves the flag false, but the change notification is still raised.
            set
            {
                if (_isDefault == value) { return; }

                if (MenuItems.Count > 0)
                {
                    _isDefault = value;
                }
                NotifyPropertyChanged("IsDefaultAction");
            }
        }

        #endregion // ResourceMenu properties Block

        #region Methods Block

        /// <summary>
        /// A null collection leaves the current items untouched. Otherwise each source item is
        /// copied by XML round trip into a new ResourceMenuItem owned by this menu, so the new
        /// items share no instance with the source. The loop casts every element to
        /// ResourceMenuItem.
        /// </summary>
        private void UpdateMenuItems(ObservableCollection<IResourceMenuItem> menuItems)
        {
            if (menuItems == null) { return; }
            m_items.Clear();

            foreach (ResourceMenuItem menuItem in menuItems)
            {
                ResourceMenuItem newMenuObject = new ResourceMenuItem(this, baseProject as ISym3Project);
                newMenuObject.FromXmlString(menuItem.ToXmlString());
                m_items.Add(newMenuObject);
            }
        }

        /// <summary>
        /// Returns the first of baseName1, baseName2 and so on that is not in ht. For example,
        /// "Item" with Item1 and Item2 taken gives Item3.
        /// </summary>
        private string GenerateItemName(string baseName, StringCollection ht)
        {
            var index = 1;

            var objName = baseName + "1";

            while (ht.Contains(objName))
            {
                index++;
                objName = string.Format("{0}{1}", baseName, index);
            }

            return objName;
        }

        #endregion // Methods Block

        #region Serialization Block

        /// <summary>
        /// The flag element is written only when it is true, and Items only when the list is not
        /// empty. On load, a missing element therefore leaves the flag false and adds no items.
        /// </summary>
        public override string ToXmlString()
        {
            var strXML = new ToolXmlFormatterHelper(TypeName);

            // se c'è del testo dalla base lo aggiungo.
            strXML.AddString(base.ToXmlString());

            if (IsDefaultAction)
            {
                strXML.AddElement("IsDefaultAction", IsDefaultAction);
            }
            if (m_items.Count > 0)
            {
                strXML.AddString("<Items>");
                foreach (var item in m_items)
                {
                    strXML.AddString(item.ToXmlString());
                }
                strXML.AddString("</Items>");
            }

            return strXML.ToString();
        }

        public override void FromXmlString(string xmlText)
        {
            var helper = new ToolXmlToObjectHelper(xmlText);
            FromXmlString(helper);
        }

        public override void FromXmlString(XElement rootElement)
        {
            var helper = new ToolXmlToObjectHelper(rootElement);
            FromXmlString(helper);
        }

        /// <summary>
        /// Items read here are appended to whatever m_items already holds; the list is not cleared
        /// first.
        /// </summary>
        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            base.FromXmlString(helper);

            if (helper.Exists("IsDefaultAction"))
            {
                _isDefault = helper.GetBoolean("IsDefaultAction");
            }

            var items = helper.GetXElement("Items");
            if(items != null)
            {
                // Every child element of Items is taken as one menu item, whatever its name.
                foreach (var itm in items.Elements().Select(el => el))
                    NewItemFromXml(itm);
            }

        }

        #endregion // Serialization Block

        #region Vars

        bool _isDefault;
        /// <summary>
        /// Created once with the object and never replaced; the MenuItems setter only clears and
        /// refills it.
        /// </summary>
        private ObservableCollection<IResourceMenuItem> m_items = new ObservableCollection<IResourceMenuItem>();

        #endregion // Vars
    }
}
