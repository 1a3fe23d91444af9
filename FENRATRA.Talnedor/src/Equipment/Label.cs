/*
 * Defines a text label equipment whose text, character height and style live on its 3D component
 * when one is attached, with fields as the fallback when none is. Text is stored in two forms: the
 * raw value, which may hold resource markup, goes to "textExtended", and the value resolved for
 * the project's current language goes to "billboardText". The reader picks between the two. A
 * project language-change handler re-resolves and rewrites the text, and it is detached again when
 * managed resources are released. XML writing and reading emit and restore color, visibility and
 * style. Text and character height go through XML here only when no component exists.
 */
using System;
using System.ComponentModel;
using System.Security;
using System.Xml.Linq;
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Attributes;

namespace FENRATRA.Talnedor.Equipment
{
    [Sym3Equipment("Label", "Label", "Label", "Icon_Equipment_Label"),
        Sym3Toolbox,
        SupportsUserProperties("Label", "Label"),
        Sym3Templatable]
    public class Label : EquipmentBase, ILabel
    {
        #region Member Variables

        public const string MODULE_NAME = "Label";
        public const string TYPE_NAME = "Label";
        public const string DISPLAY_NAME = "Label";
        private string _Text;

        private double m_characterHeight = 1.0;

        #endregion // Member Variables
     
        #region Constructors

        public Label(IBaseProject project)
            : base(project)
        {
            SubscribeLanguageChanged();
        }
        public Label(IBaseProject project, string xml)
            : base(project, xml)
        {
            SubscribeLanguageChanged();
        }
        public Label(IBaseProject project, string name, long identifier)
            : base(project, name, identifier, 0)
        {
            SubscribeLanguageChanged();
        }

        #endregion // Constructors

        #region Public

        public override string ModuleName => MODULE_NAME;

        public override string TypeName
        {
            get
            {
                // Without a type equipment the fixed "Label" is returned. A my-equipment type
                // reports its own Name, and any other type reports its ComponentTypeName.
                if (TypeEquipment == null) return TYPE_NAME;
                return TypeEquipment is ITypeMyEquipment ?
                    TypeEquipment.Name :
                    TypeEquipment.ComponentTypeName;
            }
        }

        public override string SubTypeName => TYPE_NAME;

        public override string DisplayTypeName
        {
            get
            {
                // Unlike TypeName, any attached type reports its Name here, whatever its kind.
                if (TypeEquipment == null) return TYPE_NAME;
                return TypeEquipment.Name;
            }
        }

        public override object Image16 => FENRATRA.Talnedor.Properties.Resources.Equipment_Label_16;

        public override object Image32 => FENRATRA.Talnedor.Properties.Resources.Equipment_Label_32;

        public override void EndSerialization()
        {
            base.EndSerialization();
        }

        #endregion // Public

        #region Properties

        /// <summary>
        /// The shortcut interface to MComponent3D.QueryProperty(...).String("billboardText")
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Text")]
        [Sym3ExportImport]
        [Unmanaged("billboardText")]
        [Sym3Bindable]
        [Sym3Templatable(true)]
        public string Text
        {
            get { return GetUnmanagedText(); }
            set
            {
                // Null and empty are both passed to ThrowExceptionForUI. The field keeps the raw
                // value, so it can be compared later against the resolved text in
                // GetUnmanagedText.
                if (String.IsNullOrEmpty(value)) ThrowExceptionForUI("Text can not be an empty string");
                _Text = value;
                SetUnmanagedText(_Text);
                NotifyPropertyChanged(nameof(Text));
            }
        }

        /// <summary>
        /// The shortcut interface to MComponent3D.QueryProperty(...).Float("charHeight")
        /// </summary>
        [ Browsable(true), Category("Visual"), DisplayName("Character Height"),
          Unmanaged("charHeight"), Sym3ExportImport, Sym3Templatable(true), Sym3Overridable(true), DefaultValue(1.0)]
        public double CharacterHeight
        {
            get
            {
                // The component value is read whenever a component exists, so m_characterHeight
                // only matters without one. It starts at 1.0.
                if (MComponent3D != null)
                    return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("charHeight"));
                return Sym3DistanceUnit.ConvertToCurrentUnit(m_characterHeight);
            }
            set
            {
                if (value <= 0) ThrowExceptionForUI("Character Height must > 0");
                // The value is kept in metres in both the component and the field, while the
                // getter converts back to the current unit.
                double valueInMetres = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);                
                if (MComponent3D != null)
                    MComponent3D.SetPropertyDouble("charHeight", valueInMetres);
                m_characterHeight = valueInMetres;
                NotifyPropertyChanged("CharacterHeight");
            }
        }

        [Browsable(false)]
        public override string OperationMode { get => base.OperationMode; set => base.OperationMode = value; }

        [Browsable(false)]
        public override bool DisplayBackFace { get => base.DisplayBackFace; set => base.DisplayBackFace = value; }

        [Browsable(true), Category("Visual"), DisplayName("Color"), Sym3Bindable, Sym3Templatable(true),
          VisualItemState("visualPartColourResourceId")]
        public override IResourceColor Color { get => base.Color; set => base.Color = value; }

        [Browsable(true), Category("Visual"), DisplayName("Visible"), Sym3ExportImport, Sym3Bindable,
          VisualItemState("visualPartVisible"), Sym3Templatable(true)]
        public override bool Visible { get => base.Visible; set => base.Visible = value; }

        /// <summary>
        /// The way the label is displayed
        /// </summary>
        [Browsable(true), Category("Visual"), DisplayName("Style"), Sym3ExportImport, Sym3Bindable,
         VisualItemState("labelStyle"), Sym3Templatable(true)]
        public LabelStyle Style {
            get
            {
                // Without a component, the getter reports None and the setter only raises the
                // change notification, so a style set then is not kept.
                if(MComponent3D == null) return LabelStyle.None;
                return (LabelStyle)MComponent3D.GetPropertyInteger("labelStyle");
            }                
            set
            {
                if (MComponent3D != null)
                    MComponent3D.SetPropertyInteger("labelStyle", (int)value);
                NotifyPropertyChanged(nameof(Style));
            }
        }

        #endregion Properties

        #region XML

        public override string ToXmlString()
        {
            string xmlString = $"<Component3D type=\"{TypeName}\" name=\"{SecurityElement.Escape(Name)}\" version=\"{Sym3Project.CurrentProjectVersion}\">\n";
            
            ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper();
            helper.AddString(base.ToXmlString());
            
            // Only non-default values are written: Visible appears only when false, Style only
            // when not None, and Color only when one is assigned.
            if (Color != null) helper.AddElement("Color", Color.Id);
            if (!Visible) helper.AddElement("Visible", Visible);
            if (Style != LabelStyle.None) helper.AddElement("Style", (int)Style);

            // Text and character height are written here only without a component. CharacterHeight
            // converts m_characterHeight to the current unit, and the conversion below turns it
            // back to metres, so the element carries the stored metre value.
            if (MComponent3D == null)
            {
                helper.AddElement("TextExtended", _Text);
                helper.AddElement("CharacterHeight", Sym3DistanceUnit.ConvertCurrentUnitToMetres(CharacterHeight));
            }
            
            xmlString += helper.ToString();
            xmlString += "</Component3D>\n";

            return xmlString;
        }

        public override void FromXmlString(string xmlText)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            FromXmlString(helper);
        }

        public override void FromXmlString(XElement rootElement)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);
            FromXmlString(helper);
        }

        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            // These go through the property setters, so they reach the component when one exists.
            if (helper.Exists("Visible")) Visible = helper.GetBoolean("Visible");
            if (helper.Exists("Color"))
            {
                Guid? colorId = helper.GetGuid("Color");
                Color = colorId.HasValue ? Sym3Project.Colors.GetById(colorId.Value) as IResourceColor : null;
            }
            if (helper.Exists("Style"))
            {
                int style = helper.GetInteger("Style");
                Style = (LabelStyle)style;
            }
            
            // "TextExtended" wins over "BillboardText" when both are present. Only the field is
            // set, so the component's text properties are not written here.
            if (helper.Exists("TextExtended")) _Text = helper.GetString("TextExtended");
            else if (helper.Exists("BillboardText")) _Text = helper.GetString("BillboardText");
            
            base.FromXmlString(helper);
            // Without a component, this reads CharacterHeight from the same XML.
            if (MComponent3D == null) CompareFromXmlString(helper);
        }

        /// <summary>
        /// Used by Overridable equipment
        /// </summary>
        /// <param name="xmlText"></param>
        public override void CompareFromXmlString(string xmlText)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            CompareFromXmlString(helper);
        }
        
        public override void CompareFromXmlString(IToolXmlToObjectHelper helper)
        {
            // The XML holds metres. It is converted to the current unit here, and the setter
            // converts it back, so a stored 0.5 ends up as 0.5 metres in m_characterHeight.
            if (helper.Exists("CharacterHeight")) CharacterHeight = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("CharacterHeight"));
            base.CompareFromXmlString(helper);
        }

        #endregion // XML

        #region Overidden methods

        protected override void UpdatePropertyBinding(string propertyName, int index, object value, Quality quality)
        {
            // A Text binding is handled here only when a component exists. Bad quality shows the
            // project's BadQualityText. Good quality with a null value leaves the text as it is.
            // Either way the base handler is skipped for this property.
            if (MComponent3D != null && propertyName == "Text")
            {
                if (quality != Quality.Good)
                    Text = Sym3Project.Settings.BadQualityText;
                else if (value != null)
                    Text = value.ToString();

                return;
            }

            base.UpdatePropertyBinding(propertyName, index, value, quality);
        }
        /// <summary>
        /// This is called from every constructor. It does nothing if the project is null at that
        /// point.
        /// </summary>
        protected void SubscribeLanguageChanged()
        {
            if (Sym3Project == null) return;
            Sym3Project.PropertyChanged += Sym3Project_PropertyChanged;
        }
        protected override void ReleaseManagedResources()
        {
            base.ReleaseManagedResources();
            // Detaching here pairs with SubscribeLanguageChanged, so the project stops calling
            // back into a released label.
            if (Sym3Project != null)
                Sym3Project.PropertyChanged -= Sym3Project_PropertyChanged;
        }
        #endregion // Overidden methods

        #region Private methods
        void Sym3Project_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentLanguage")
            {
                // A live value for "billboardText", if there is one, is re-resolved for the new
                // language. Otherwise the current Text is, which GetUnmanagedText has already
                // decoded and which SetUnmanagedText escapes again.
                GetLiveValue("billboardText", out object value, out Quality quality, false);
                SetUnmanagedText(value == null ? Text : value.ToString());
            }
        }

        private void SetUnmanagedText(string value)
        {
            // Resource markup in the value is resolved for the current language, so the displayed
            // "billboardText" differs from the raw "textExtended" whenever the value holds markup.
            var resolvedText = Sym3Project.ResolveResourceText(Sym3Project.CurrentLanguage, value);
            if (MComponent3D != null)
            {
                // Both writes happen with the component in synchronous mode. The caller's previous
                // mode is put back afterwards.
                var synchronousMode = MComponent3D.SynchronousMode;
                MComponent3D.SynchronousMode = true;

                MComponent3D.SetPropertyString("billboardText", SecurityElement.Escape(resolvedText));
                MComponent3D.SetPropertyString("textExtended", SecurityElement.Escape(value));

                MComponent3D.SynchronousMode = synchronousMode;
            }
        }
        private string GetUnmanagedText()
        {
            // Without a component, the field is the only copy of the text.
            if (MComponent3D == null) return _Text;

            var resultString = MComponent3D.GetPropertyString("textExtended");
            var resolvedText = Sym3Project.ResolveResourceText(Sym3Project.CurrentLanguage, resultString);
            // "billboardText" is read instead when no raw text was set in this instance, when the
            // resolved text equals _Text, or when the resolved "textExtended" is the literal
            // "TextExtended". Otherwise the raw "textExtended" value is returned.
            if (_Text == null || _Text.Equals(resolvedText) || resolvedText.Equals("TextExtended"))
            {
                resultString = MComponent3D.GetPropertyString("billboardText");
            }

            // Values are escaped with SecurityElement.Escape on the way in, so they are
            // HTML-decoded here; a text such as "a < b" is stored as "a &lt; b" and read back as
            // "a < b".
            return System.Net.WebUtility.HtmlDecode(resultString);
        }

        protected override void SubscribeBoundProperty(object caller, IBoundProperty property)
        {
            // Only one-way bindings are subscribed here. Others are ignored.
            if (property.BindingType != BindingType.OneWay) return;
            // Text variables in the binding expression are resolved against this caller before
            // subscribing. The resolved expression is kept in the subscription tag along with the
            // binding.
            var expr = TextVariables.Resolve(Sym3Project, null, property.Expression, property.TargetObject, caller, null);

            Sym3Project.LiveValueService.Subscribe(this, property.Name, expr, -1);
            subscriptions.Add(property.Name, new BoundPropertyTag(property, expr));
        }

        #endregion //Private methods
    }
}
