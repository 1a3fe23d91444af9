/*
 * A template names one target type, either a control type or an equipment type, and holds setters,
 * which pair a property name with a value. Every setter enters the list through AddSetter, which
 * hooks setter_PropertyChanged, so a change to any listed setter raises TemplateChanged with the
 * template, the setter and the property name. ToXmlString writes the object kind, the target type
 * name and the setters. FromXmlString resolves the target type by name through the project's
 * Types, then rebuilds the setters, then reads the base fields; files of version 5 take a path
 * that first maps older control names.
 */
using FENRATRA.Attributes;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;

namespace FENRATRA.Talnedor
{
    using FENRATRA.Talnedor.Properties; // before the namespace FENRATRA.Resources
    public class Template : Sym3BaseObject, ITemplate
    {
        #region Members
        /// <summary>
        /// Properties of the template.
        /// </summary>
        protected ISym3PropertyContainer m_properties;
        /// <summary>
        /// Target type reference; used to create objects.
        /// shoud be a class flagged with attribute Sym3Control
        /// </summary>
        protected System.Type targetType;
        /// <summary>
        /// Target Control Type reference; 
        /// Only defined / Use if Control Template
        /// </summary>
        protected ITypeControl controlType;
        /// <summary>
        /// Target Equipment Type reference
        /// Only defined/use if EQUIPMENT Template
        /// </summary>
        protected ITypeBase equipmentType;
        /// <summary>
        /// Setters of the template.
        /// </summary>
        private ObservableCollection<ITemplateSetter> _Setters = new ObservableCollection<ITemplateSetter>();

        #endregion
        #region Constructor
        /// <summary>
        /// Leaves both targets unset; only FromXmlString can give this template its target
        /// afterwards.
        /// </summary>
        public Template(IBaseProject project) : base(project)
        {
        }
        /// <summary>
        /// Each typed constructor sets exactly one of controlType and equipmentType; the other
        /// stays null.
        /// </summary>
        public Template(ITypeControl controlType, IBaseProject project) : base(project)
        {
            this.controlType = controlType;
        }
        public Template(ITypeEquipment equipmentType, IBaseProject project) : base(project)
        {
            this.equipmentType = equipmentType;
        }
        #endregion

        #region Object Override
        /// <summary>
        /// ToXmlString also uses this value as the name of the root element it writes.
        /// </summary>
        public override string TypeName => "Template";
        public override object Clone()
        {
            return null;
        }
        #endregion

        #region Storable Section
        #region Object Over-overide
        public override int ImageOpenedIndex
        {
            get { return 42; }
        }
        public override int ImageClosedIndex
        {
            get { return 42; }
        }
        public override object Image16
        {
            get { return FENRATRA.Talnedor.Properties.Resources.Template16; }
        }
        public override object Image32
        {
            get { return FENRATRA.Talnedor.Properties.Resources.Template32; }
        }
        #endregion
        #region End Serialization
        public override void EndSerialization()
        {
            base.EndSerialization();
            // Every setter in the list is created as a TemplateSetter by NewSetter,
            // NewSetterFromXml or UpdateSetter, so this cast holds for each entry.
            foreach (var setter in _Setters)
            {
                ((TemplateSetter)setter).EndSerialization();
            }
        }
        #endregion
        #endregion

        #region Properties
        #region Protected Properties
        /// <summary>
        /// Gets the equipment type reference.
        /// </summary>
        public ITypeBase EquipmentType => equipmentType;
        #endregion

        #region public Properties
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Name")]
        public override string Name
        {
            get { return base.Name; }
            set { base.Name = value; }
        }
        [Category("General")]
        [DisplayName("Target Type")]
        public string TargetTypeName
        {
            get
            {
                // The control type is checked first, so if both targets were set the control's
                // ComponentTypeName would win.
                if (controlType != null)
                    return controlType.ComponentTypeName;
                // With no target at all the name is null, which ToXmlString then writes as
                // TargetTypeName.
                if (equipmentType != null)
                    return equipmentType.ComponentTypeName;
                return null;
            }
        }
        [Category("General")]
        [DisplayName("Target Display Type")]
        public string TargetDisplayTypeName
        {
            get
            {
                // Controls give ComponentDisplayName, while equipment gives DisplayTypeName
                // instead.
                if (controlType != null)
                    return controlType.ComponentDisplayName;
                if (equipmentType != null)
                    return equipmentType.DisplayTypeName;
                return null;
            }
        }
        public Type TargetType
        {
            get
            {
                if (controlType != null)
                    return controlType.ComponentClassType;

                if (equipmentType != null)
                {
                    // A user-defined equipment type gets its class from
                    // Equipment.UserEquipmentFactory; a standard equipment type carries its own
                    // ComponentClassType.
                    if (equipmentType is ITypeMyEquipment)
                        return Equipment.UserEquipmentFactory.GetType(equipmentType as ITypeMyEquipmentFromShape);

                    if (equipmentType is ITypeEquipment)
                        return ((ITypeEquipment)equipmentType).ComponentClassType;
                }
                // Null here means no target is set, or the equipment type matches neither
                // interface.
                return null;
            }
        }
        #endregion
        #endregion

        #region Setter Section
        /// <summary>
        /// Occurs when the template has changed.
        /// </summary>
        public event TemplateChangedEventHandler TemplateChanged;
        public ObservableCollection<ITemplateSetter> Setters
        {
            // Returns the live collection; items added to it directly skip AddSetter, so their
            // changes do not raise TemplateChanged.
            get { return _Setters; }
            // Assignment does not keep the given collection; it copies its entries through
            // UpdateSetter.
            set { UpdateSetter(value); }
        }
        public ITemplateSetter NewSetter(string propertyName, object value)
        {
            ITemplateSetter setter = GetSetter(propertyName);
            // An existing setter for the same name is returned unchanged: NewSetter("Color", red)
            // then NewSetter("Color", blue) yields the first setter, still holding red.
            if (setter != null)
                return setter;

            setter = new TemplateSetter(this, propertyName, value);
            AddSetter(setter);
            return setter;
        }
        /// <summary>
        /// Unlike NewSetter, there is no name check, so a duplicate PropertyName in the XML gives
        /// two setters; the lookup in GetSetter then returns the first.
        /// </summary>
        public ITemplateSetter NewSetterFromXml(string xml)
        {
            ITemplateSetter setter = new TemplateSetter(this, xml);
            AddSetter(setter);
            return setter;
        }
        public ITemplateSetter NewSetterFromXml(XElement root)
        {
            ITemplateSetter setter = new TemplateSetter(this, root);
            AddSetter(setter);
            return setter;
        }
        public ITemplateSetter GetSetter(string propertyName)
        {
            foreach (var setter in _Setters)
            {
                // Uses ordinal, case-sensitive string equality and returns the first match.
                if (setter.PropertyName == propertyName)
                    return setter;
            }
            return null;
        }
        public void RemoveSetter(ITemplateSetter setter)
        {
            // The handler is unhooked before removal so the removed setter can no longer raise
            // TemplateChanged on this template.
            if (setter == null) return;
            ((INotifyPropertyChanged)setter).PropertyChanged -= setter_PropertyChanged;
            _Setters.Remove(setter);
        }
        #endregion
        #region Serialization

        public override string ToXmlString()
        {
            ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper(TypeName);
            helper.AddString(base.ToXmlString());

            if (controlType != null)
                helper.AddElement("ObjectType", "Control");
            if (equipmentType != null)
                helper.AddElement("ObjectType", "Equipment");

            helper.AddElement("TargetTypeName", TargetTypeName);

            // The Setters wrapper is written only when there is at least one setter; FromXmlString
            // accepts its absence.
            if (_Setters.Count > 0)
            {
                helper.AddString("<Setters>");
                {
                    foreach (var setter in _Setters)
                    {
                        helper.AddString(setter.ToXmlString());
                    }
                }
                helper.AddString("</Setters>");
            }

            return helper.ToString();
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

        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            // Files of project version 5 go entirely through FromXmlStringV5 and skip the rest of
            // this method.
            if (baseProject.ProjectFileVersion == 5)
            {
                FromXmlStringV5(helper); return;
            }

            string strObjectType = helper.GetString("ObjectType");
            string strTargetTypeName = helper.GetString("TargetTypeName");

            // Any other ObjectType value, or none, leaves both targets as they were; a name not
            // found in Types sets the target to null.
            if (strObjectType == "Control")
            {
                this.controlType = Sym3Project.Types.GetControlTypeByTypeName(strTargetTypeName) as ITypeControl;
            }
            else if (strObjectType == "Equipment")
            {
                this.equipmentType = Sym3Project.Types.GetEquipmentTypeByTypeName(strTargetTypeName);
            }

            XElement xmlSetterElement = helper.GetXElement("Setters");
            if (xmlSetterElement != null)
            {
                // Setters are appended to the existing list without clearing it first, so they are
                // read after the target has been resolved.
                foreach (var setterElement in xmlSetterElement.Elements().Select(c => c))
                {
                    NewSetterFromXml(setterElement);
                }
            }

            // Base fields such as Name are read last, after the target and setters.
            base.FromXmlString(helper);
        }
        #endregion

        #region Private functions
        private void UpdateSetter(ObservableCollection<ITemplateSetter> setterToFill)
        {
            // A null assignment is ignored and the current setters stay.
            if (setterToFill == null) return;
            // Assigning the list replaces all setters with fresh copies of the given ones; the
            // copies are hooked to setter_PropertyChanged, so later changes to them raise
            // TemplateChanged.
            foreach (var oldSetter in _Setters)
                ((INotifyPropertyChanged)oldSetter).PropertyChanged -= setter_PropertyChanged;
            // Old setters are unhooked before clearing, so they no longer raise TemplateChanged.
            _Setters.Clear();

            foreach (TemplateSetter setter in setterToFill)
            {
                // The copy belongs to this template.
                ITemplateSetter newSetter = new TemplateSetter(this, setter.PropertyName, setter.Value);
                AddSetter(newSetter);
            }
        }
        private void AddSetter(ITemplateSetter setter)
        {
            if (setter == null) return;
            // Adding and hooking happen together here, which keeps every listed setter wired to
            // setter_PropertyChanged.
            _Setters.Add(setter);
            ((INotifyPropertyChanged)setter).PropertyChanged += setter_PropertyChanged;
        }
        #endregion

        #region Notification

        void setter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // With no subscribers nothing happens; otherwise the sender is passed on as the
            // setter, with the changed property name.
            if (TemplateChanged != null)
                TemplateChanged(this, sender as ITemplateSetter, e.PropertyName);
        }
        #endregion

        #region [ V5 compatibility ] -------------------------------------------------------

        private void FromXmlStringV5(IToolXmlToObjectHelper helper)
        {
            string strObjectType    = helper.GetString("ObjectType");
            string strTargetTypeName = helper.GetString("TargetTypeName");

            // Older files stored control names without the Control prefix and sometimes with a
            // space: "Text Display" and "TextDisplay" both become "ControlTextDisplay".
            if( strObjectType == "Control" )
            {
                // A name not listed in the switch is looked up unchanged.
                var convertedName = strTargetTypeName;
                switch( strTargetTypeName )
                {
                    case "Button":
                        convertedName = "ControlButton";
                        break;
                    case "TextDisplay":
                    case "Text Display":
                        convertedName = "ControlTextDisplay";
                        break;
                    case "NumericDisplay":
                    case "Numeric Display":
                        convertedName = "ControlNumericDisplay";
                        break;
                    case "Panel":
                        convertedName = "ControlPanel";
                        break;
                    case "AlarmDisplay":
                    case "Alarm Display":
                        convertedName = "ControlAlarmDisplay";
                        break;
                    case "EventDisplay":
                    case "Event Display":
                        convertedName = "ControlEventDisplay";
                        break;
                    case "ImageBox":
                    case "Image Box":
                        convertedName = "ControlImageBox";
                        break;
                    case "3DView":
                    case "3D View":
                        convertedName = "ControlView3D";
                        break;
                    case "WebBrowser":
                    case "Web Browser":
                        convertedName = "ControlWebBrowser";
                        break;
                    case "WrapPanel":
                    case "Wrap Panel":
                        convertedName = "ControlWrapPanel";
                        break;
                }
                this.controlType = Sym3Project.Types.GetControlTypeByTypeName( convertedName ) as ITypeControl;
            }
            else
                if( strObjectType == "Equipment" )
            {
                // Equipment type names are not converted for version 5.
                this.equipmentType = Sym3Project.Types.GetEquipmentTypeByTypeName(strTargetTypeName);
            }

            XElement xmlSetterElement = helper.GetXElement("Setters");
            if( xmlSetterElement != null )
            {
                foreach( var setterElement in xmlSetterElement.Elements().Select( c => c ) )
                {
                    NewSetterFromXml( setterElement );
                }
            }

            base.FromXmlString( helper );
        }
        #endregion
    }

}
