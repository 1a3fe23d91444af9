/*
 * Holds the editable state of a text display control that names a source object and a property by
 * string, and is right-aligned by default. Both string setters return early when the value is
 * equal and otherwise raise PropertyChanged; neither setter updates the preview window. Clone and
 * the XML methods let the base class handle its own state first, then deal with the two strings.
 * Loading assigns the fields directly, so it raises no notifications.
 */
namespace FENRATRA.Talnedor.Controls
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Xml.Linq;
    using FENRATRA.Attributes;
    using FENRATRA.Talnedor;
    using FENRATRA.Talnedor.Attributes;
    using FENRATRA.Talnedor.Properties;

    [Sym3ControlAttribute("ControlPropertyDisplay", "Property Display", nameof(Resources.ImageComponentTextDisplay16), nameof(Resources.ImageComponentTextDisplay32))]
    [Sym3Templatable]
    [Sym3Toolbox]
    public class PropertyDisplayLogic : TextDisplayBase, IControlPropertyDisplay
    {
        #region Private Fields

        /// <summary>
        /// Property starts as an empty string, while _SourceObject starts as null.
        /// </summary>
        private string _Property = "";

        #endregion Private Fields

        #region Public Constructors

        public PropertyDisplayLogic(IBaseProject project, IWindow window) : base(project, window)
        {
            // Replaces the base default alignment by writing the base field directly, so no
            // notification is raised during construction.
            this.m_FontAlignment = HorizontalAlignment.Right;
        }

        #endregion Public Constructors

        #region Public Properties
        public const string TYPE_NAME = "ControlPropertyDisplay";
        public const string DISPLAY_NAME = "Property Display";

        public override string TypeName
        {
            get
            {
                return TYPE_NAME;
            }
        }

        public override string DisplayTypeName
        {
            get
            {
                return DISPLAY_NAME;
            }
        }

        public override object Image32 => Resources.ImageComponentTextDisplay32;

        public override object Image16 => Resources.ImageComponentTextDisplay16;

        protected override void Clone(IControlLogic sourceComponent)
        {
            base.Clone(sourceComponent);
            // A source of another control type contributes only the state copied by base.Clone.
            if (!(sourceComponent is IControlPropertyDisplay logic))
                return;

            SourceObject = logic.SourceObject;
            Property = logic.Property;
        }

        private string _SourceObject;

        [Browsable(true)]
        [DisplayName("Source Object")]
        public string SourceObject
        {
            get { return this._SourceObject; }
            set
            {
                // String == compares contents, so assigning an equal string raises no
                // PropertyChanged.
                if (value == this._SourceObject)
                    return;

                this._SourceObject = value;
                NotifyPropertyChanged(nameof(SourceObject));
            }
        }

        [Browsable(true)]
        [DisplayName("Property")]
        public string Property
        {
            get { return this._Property; }
            set
            {
                if (value == this._Property)
                    return;

                this._Property = value;
                NotifyPropertyChanged(nameof(Property));
            }
        }

        #endregion Public Properties

        #region Public Methods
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
            // Fields are assigned directly, bypassing the equality checks and notifications in the
            // setters. An absent element leaves the current value unchanged.
            if (helper.Exists(nameof(SourceObject)))
                this._SourceObject = helper.GetString(nameof(SourceObject));
            if (helper.Exists(nameof(Property)))
                this._Property = helper.GetString(nameof(Property));

            base.FromXmlString(helper);
        }

        public override string ToXmlString()
        {
            // The base XML is written first, inside an element named by TypeName.
            var formatter = new ToolXmlFormatterHelper(TypeName);

            formatter.AddString(base.ToXmlString());

            // The element names come from nameof, the same names FromXmlString looks up. They are
            // written with AddElementAsData rather than AddElement.
            formatter.AddElementAsData(nameof(SourceObject), SourceObject);
            formatter.AddElementAsData(nameof(Property), Property);

            return formatter.ToString();
        }
        #endregion Public Methods
    }
}
