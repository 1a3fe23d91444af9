/*
 * Models a user-defined equipment type that can be nested under a parent type, forming a tree
 * whose full names are built as parent name, a dot, then short name. Renaming checks the project's
 * equipment-type collection and a lowercase name registry, updates that registry when UpdateName
 * is set, then re-applies each child's short name so the whole subtree follows the new prefix.
 * Saving writes the base XML, the type name, the description and each child's XML nested under a
 * Children element. Loading resolves each child by its Id through the project's equipment-type
 * manager. It either re-reads an existing child in place or creates a new one parented to this
 * type.
 */
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Properties;
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace FENRATRA.Talnedor.Equipment
{
    using FENRATRA.Talnedor.Properties; // before the namespace FENRATRA.Resources
    [Sym3EditableObject(EditableObjectStatus.EDITABLE)]
    public class MyEquipmentType : TypeBase, ITypeMyEquipment
    {
        /// <summary>
        /// Parent is set through its property, so the toolbox flag is set as well: it is true only
        /// when no parent is given.
        /// </summary>
        public MyEquipmentType(IBaseProject project, ITypeMyEquipment parent = null) : base(project)
        {
            Parent = parent;
            IsTemplatable = true;
        }

        /// <summary>
        /// Parent is assigned only after base(project, xml) has finished, so any code reached from
        /// that base constructor sees Parent as null.
        /// </summary>
        public MyEquipmentType(IBaseProject project, string xml, ITypeMyEquipment parent = null) : base(project, xml)
        {
            Parent = parent;
            IsTemplatable = true;
        }
        #region initialize
        /// <summary>
        /// Default macro and simulation-script texts are taken from resources before the base
        /// initialization runs.
        /// </summary>
        public override void Initialize()
        {
            InitMacros();
            InitSimulationScripts();
            base.Initialize();
        }
        #endregion
        #region name des types d'equipements
        private string _Description;
        protected string _ShortName;
        public override string TypeName
        {
            get => componentTypeName;
        }
        public string ShortName
        {
            get => _ShortName;
            set
            {
                // With parent "Pump" and value "Valve", the candidate full name is "Pump.Valve".
                string tempShortName = value;
                if (Parent != null)
                {
                    tempShortName = Parent.Name + "." + tempShortName;
                }
                // If the new combined type name doesn't exist yet
                if (Sym3Project.MyEquipmentTypes.Get(tempShortName) == null && !Sym3Project.MyEquipmentTypes.ExistedEquipmentTypes.Contains(tempShortName.ToLower()))
                {
                    // The rename is applied only when the full name is free both in the collection
                    // and, lowercased, in the registry. With UpdateName true, the old lowercased
                    // name leaves the registry and the new one joins it. With UpdateName false,
                    // the registry is left as it was.
                    if (UpdateName)
                    {
                        Sym3Project.MyEquipmentTypes.ExistedEquipmentTypes.Remove(Name.ToLower());
                    }
                    _ShortName = value;
                    Name = tempShortName;
                    if (UpdateName)
                    {
                        Sym3Project.MyEquipmentTypes.ExistedEquipmentTypes.Add(Name.ToLower());
                    }
                }
                // Every child re-runs its own setter so its full name is rebuilt from this type's
                // current Name, for example "Seal" becomes "Pump.Valve.Seal". Each child goes
                // through its own uniqueness check, and the loop casts every child to
                // MyEquipmentType. This runs even when this type's rename was not applied.
                foreach (MyEquipmentType equipment in Children)
                {
                    equipment.ShortName = equipment.ShortName;
                }
                // Both notifications are raised whether or not the name actually changed.
                NotifyPropertyChanged("ShortName");
                NotifyPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Controls only whether the ShortName setter edits the lowercase name registry.
        /// </summary>
        private bool _UpdateName = true;
        public bool UpdateName
        {
            get => _UpdateName;
            set
            {
                _UpdateName = value;
            }
        }
        public override string DisplayTypeName
        {
            get => componentDisplayName;
        }

        /// <summary>
        /// Returns the full dotted Name, whereas TypeName returns the stored type name field.
        /// </summary>
        public override string ComponentTypeName
        {
            get => Name;
        }
        

        public override int ImageOpenedIndex
        {
            get => 27;
        }
        
        public override int ImageClosedIndex
        {
            get => 27;
        }
        #endregion

        #region sauvegarde/chargement du type d'equipement
        /// <summary>
        /// Output is the base XML followed by TypeName and TypeDescription elements. The Children
        /// wrapper is written only when there is at least one child, and each child adds its own
        /// XML, so the whole subtree is nested recursively.
        /// </summary>
        public override string ToXmlString()
        {
            ToolXmlFormatterHelper myXmlFormatter = new ToolXmlFormatterHelper();
            myXmlFormatter.AddString(base.ToXmlString());

            myXmlFormatter.AddElement("TypeName", TypeName);
            myXmlFormatter.AddElement("TypeDescription", Description);
            if (Children.Count > 0)
            {
                myXmlFormatter.AddString("<Children>");
                foreach (ITypeMyEquipment child in Children)
                {
                    myXmlFormatter.AddString(child.ToXmlString());
                }
                myXmlFormatter.AddString("</Children>");
            }
            return myXmlFormatter.ToString();
        }

        public override void FromXmlString(string xmlText)
        {
            IToolXmlToObjectHelper reader = new ToolXmlToObjectHelper(xmlText);
            FromXmlString(reader);
        }

        public override void FromXmlString(XElement rootElement)
        {
            IToolXmlToObjectHelper reader = new ToolXmlToObjectHelper(rootElement);
            FromXmlString(reader);
        }
        /// <summary>
        /// Base fields are read first. Each optional element overwrites its field only when
        /// present, so a missing element keeps the current value.
        /// </summary>
        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            base.FromXmlString(helper);
            if (helper.Exists("TypeName"))
            {
                componentTypeName = helper.GetString("TypeName");
            }
            if (helper.Exists("TypeDescription"))
            {
                Description = helper.GetString("TypeDescription");
            }
            if (helper.Exists("HasMacroOnCreate"))
            {
                _HasMacroOnCreate = helper.GetBoolean("HasMacroOnCreate");
            }
            if (helper.Exists("HasSimulationScript"))
            {
                _HasSimulationScript = helper.GetBoolean("HasSimulationScript");
            }
            // Existing children are cleared before rebuilding, so the XML fully replaces the child
            // list.
            if (Children != null)
            {
                Children.Clear();
            }
            // Each child element needs an Id element holding a Guid, or Guid.Parse throws. When
            // Manager is null, no child is added back, so the list stays empty after the clear
            // above. A child already known to the manager is re-read in place; otherwise the
            // manager builds a new one from the element with this type as parent.
            XElement childrenNode = helper.GetXElement("Children");
            if (childrenNode != null)
            {
                foreach (XElement childElement in childrenNode.Elements().Select((XElement c) => c))
                {
                    Guid ChildId = Guid.Parse(childElement.Element("Id").Value);
                    ITypeMyEquipment child = null;
                    if (Manager != null)
                    {
                        child = Manager.GetById(ChildId) as ITypeMyEquipment;
                        if (child != null)
                        {
                            child.FromXmlString(childElement);
                        }
                        else
                        {
                            child = ((MyEquipmentManager)Manager).NewFromXml(childElement, this) as ITypeMyEquipment;
                        }

                        AddChild(child);
                    }
                }
            }
            // Cas de sp_Equip_07_Duplication_Custom_Type qui met un shortname trop grand
            // On recupere le type a partir de l'objet PARENT S'IL EXISTE, ET AJOUT DU POINT
            // ET ON REMOVE CA AU NOM COMPLET
            string parentName = "";
            if (Parent != null)
            {
                parentName = Parent.Name + ".";
            }
            // With Name "Pump.Valve" and parent "Pump", parentName is "Pump." (length 5), so the
            // short name becomes "Valve". The field is written directly, so no registry update or
            // notification happens here.
            _ShortName = Name.Substring(parentName.Length, Name.Length - parentName.Length);
        }

        /// <summary>
        /// Walks up until reaching a type with no parent. For C under B under A, it returns A. For
        /// a top-level type it returns null, not the type itself.
        /// </summary>
        public ITypeMyEquipment TopParent
        {
            get
            {
                ITypeMyEquipment res = Parent;
                while (res != null && res.Parent != null)
                {
                    res = res.Parent;
                }
                return res;
            }
        }

        public override object Image16
        {
            get
            {
                // Falls back to the built-in custom-equipment bitmap until a custom 16-pixel icon
                // has been loaded; Image32 does the same for the 32-pixel icon.
                if (CustomIcon16 == null)
                {
                    return Resources.Equipment_Custom_16;
                }
                return CustomIcon16;
            }
        }

        public override object Image32
        {
            get
            {
                if (CustomIcon32 == null)
                {
                    return Resources.Equipment_Custom_32;
                }
                return CustomIcon32;
            }
        }
        public override void EndSerialization()
        {
            base.EndSerialization();
        }
        #endregion
        #region element customs equipement
        public string MyEquipmentTypeName
        {
            get
            {
                return componentTypeName;
            }
            // The same value is stored as both type name and display name, so TypeName and
            // DisplayTypeName change together and all three properties are notified.
            set
            {
                componentTypeName = value;
                componentDisplayName = value;
                NotifyPropertyChanged("TypeName");
                NotifyPropertyChanged("DisplayTypeName");
                NotifyPropertyChanged("MyEquipmentTypeName");
            }
        }

        public string Description
        {
            get => _Description;
            set { _Description = value; NotifyPropertyChanged("Description"); }
        }

        public Icon ComponentIcon
        {
            get
            {
                return Resources.Icon_Equipment_CustomComponent;
            }

        }
        public bool IsUserType => true;


        private ITypeMyEquipment _Parent;
        public ITypeMyEquipment Parent
        {
            get => _Parent;
            // Only this type's Parent reference and toolbox flag change here; neither the old nor
            // the new parent's Children list is touched, which AddChild handles from the parent
            // side.
            set
            {
                _Parent = value;
                if (_Parent == null)
                {
                    isToolboxAvailable = true;
                }
                else
                {
                    isToolboxAvailable = false;
                }
                NotifyPropertyChanged("Parent");
            }
        }

        public bool IsChild
        {
            get
            {
                if (Parent == null) return false;
                return true;
            }
        }

        public bool IsMaster
        {
            get => !IsChild;
        }


        /// <summary>
        /// Exposed as a non-generic IList. AddChild is the path that also skips duplicates and sets
        /// the child's Parent.
        /// </summary>
        private ObservableCollection<ITypeMyEquipment> _Children = new ObservableCollection<ITypeMyEquipment>();
        public IList Children
        {
            get => _Children;
        }
        /// <summary>
        /// A null child is ignored. A child whose Name equals an existing child's Name (ordinal,
        /// case-sensitive comparison) is also ignored, so the first one added wins.
        /// </summary>
        public void AddChild(ITypeMyEquipment child)
        {
            if (child == null) return;
            foreach (ITypeMyEquipment equipment in Children)
            {
                if (equipment != null && equipment.Name == child.Name)
                {
                    return;
                }
            }
            // The child is added before its Parent is set to this type.
            Children.Add(child);
            ((ITypeMyEquipment)child).Parent = this;
        }
        /// <summary>
        /// The removed child keeps its Parent reference and its dotted name.
        /// </summary>
        public void RemoveChild(ITypeMyEquipment childToRemove)
        {
            Children.Remove(childToRemove);
        }
        private Image m_PreviewImage;
        [Browsable(false)]
        public Image PreviewImage
        {
            get => m_PreviewImage;
        }

        /// <summary>
        /// If the bitmap cannot be created, the exception is swallowed, the previous image stays
        /// and no notification is raised.
        /// </summary>
        public void SetPreviewImageFromFile(string file)
        {
            try
            {
                m_PreviewImage = new Bitmap(file);
                NotifyPropertyChanged("PreviewImage");
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region macro
        private string _MacroOnCreate;
        private bool _HasMacroOnCreate = false;

        private void InitMacros()
        {
            _MacroOnCreate = Resources.LibraryType_CommonMacro_Default;
        }

        public string MacroOnCreate
        {
            get => _MacroOnCreate;
            set
            {
                _MacroOnCreate = value;
                NotifyPropertyChanged("MacroOnCreate");
            }
        }

        public bool HasMacroOnCreate
        {
            get => _HasMacroOnCreate;
            set
            {
                _HasMacroOnCreate = value;
                NotifyPropertyChanged("HasMacroOnCreate");
            }
        }

        /// <summary>
        /// Wraps the stored macro body in an OnCreate(this) function. A body of "x = 1;" gives
        /// three lines: the header, "x = 1;" and the closing brace, each followed by a line break.
        /// </summary>
        public string GetFullMacro(Sym3SuiteProduct sym3Product)
        {
            StringBuilder builder = new StringBuilder();
            // On defini le cadre de fonction autour du macro(OBLIGATOIRE //
            builder.AppendLine("function OnCreate(this) {");
            builder.AppendLine(MacroOnCreate);
            builder.AppendLine("}");
            return builder.ToString();
        }
        #endregion

        #region SimulationScripts
        private string _SimulationScript;
        private bool _HasSimulationScript = false;

        private void InitSimulationScripts()
        {
            _SimulationScript = Resources.LibraryType_CommonSimulationScript_Default;
        }

        public string SimulationScript
        {
            get => _SimulationScript;
            set
            {
                _SimulationScript = value;
                NotifyPropertyChanged("SimulationScript");
            }
        }

        public bool HasSimulationScript
        {
            get => _HasSimulationScript;
            set
            {
                _HasSimulationScript = value;
                NotifyPropertyChanged("HasSimulationScript");
            }
        }

        #endregion
        #region icones custom
        private Image m_CustomIcon16;
        [Browsable(false)]
        public Image CustomIcon16
        {
            get => m_CustomIcon16;
        }

        private Image m_CustomIcon32;
        [Browsable(false)]
        public Image CustomIcon32
        {
            get => m_CustomIcon32;
        }

        /// <summary>
        /// Image16 is derived from this icon, so both properties are notified. A failing load
        /// leaves the old icon in place silently, and the 32-pixel setter behaves the same way.
        /// </summary>
        public void SetCustomIcon16FromFile(string file)
        {
            try
            {
                m_CustomIcon16 = new Bitmap(file);
                NotifyPropertyChanged("CustomIcon16");
                NotifyPropertyChanged("Image16");
            }
            catch (Exception)
            {
            }
        }

        public void SetCustomIcon32FromFile(string file)
        {
            try
            {
                m_CustomIcon32 = new Bitmap(file);
                NotifyPropertyChanged("CustomIcon32");
                NotifyPropertyChanged("Image32");
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Misc
        /// <summary>
        /// Replaces the Id with a freshly generated one and notifies the change. FromXmlString
        /// matches child elements to existing types by Id.
        /// </summary>
        public void UpdateID()
        {
            Id = GenerateNewId();
            NotifyPropertyChanged("Id");
        }
        #endregion
        #region element d'equieppement saolon importé
        /// <summary>
        /// Null when the type has no project. Otherwise it is the project's equipment-type manager,
        /// which FromXmlString uses both to look up children and to create missing ones.
        /// </summary>
        private IMyEquipmentTypeManager Manager
        {
            get
            {
                if (BaseProject == null)
                {
                    return null;
                }
                return ((ISym3Project)BaseProject).MyEquipmentTypes;
            }
        }
        public string _MyEquipmentTypeName = "";
        #endregion
    }
}
