using FENRATRA.Talnedor.Properties;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using FENRATRA.Talnedor.Attributes;
using FENRATRA.Attributes;
using FENRATRA.Talnedor;
using System.ComponentModel;
using System.Security.Principal;

namespace FENRATRA.Talnedor.Controls
{
    using FENRATRA.Talnedor.Properties; // before the namespace FENRATRA.Resources
    /// <summary>
    /// This is an wrap panel panel control for the Talnedor system
    /// </summary>
    [Sym3ControlAttribute(TYPE_NAME, DISPLAY_NAME, nameof(Resources.ImageComponentWrapPanel16), nameof(Resources.ImageComponentWrapPanel32))]
    [Sym3TemplatableAttribute(false)]
    [Sym3ToolboxAttribute]
    public class WrapPanelLogic : ControlLogic, IControlWrapPanel
    {
        public const string TYPE_NAME = "ControlWrapPanel";
        public const string DISPLAY_NAME = "Wrap Panel";
        private FlowDirection m_FlowDirection;

        /// <summary>
        /// The backing type name of this control
        /// </summary>
        public override string TypeName
        {
            get
            {
                return TYPE_NAME;
            }
        }

        /// <summary>
        /// The displayable name of this control
        /// </summary>
        public override string DisplayTypeName
        {
            get
            {
                return DISPLAY_NAME;
            }
        }

        /// <summary>
        /// 32x32 image representing this component
        /// </summary>
        public override object Image32
        {
            get { return Resources.ImageComponentWrapPanel32; }
        }

        /// <summary>
        /// 16x16 image representing this component
        /// </summary>
        public override object Image16
        {
            get { return Resources.ImageComponentWrapPanel16; }
        }

        protected override void Clone(IControlLogic sourceComponent)
        {
            base.Clone(sourceComponent);

            // A source that is not a wrap panel contributes only the base properties.
            var sourceIWrapPanel = sourceComponent as IControlWrapPanel;
            if (sourceIWrapPanel == null)
            {
                return;
            }

            // Goes through the setter, so the copy also notifies and refreshes the preview.
            this.FlowDirection = sourceIWrapPanel.FlowDirection;  

        }

        public override void DeleteUndoableChildObject(IUndoableChildObject undoableChildObject)
        {
            // The argument is not consulted: the last control in m_controls is removed, and
            // nothing happens when there are none.
            if (m_controls.Count > 0)
            {
                // Index of the last control; with 3 controls this is 2.
                var numControls = m_controls.Count - 1;
                RemoveControl(this[numControls]);
            }
        }

        public override void RecreateUndoableChildObject(IUndoableChildObject undoableChildObject)
        {
            // Rebuilds the child from its stored type name and XML.
            NewControlFromXml(undoableChildObject.ChildName, undoableChildObject.Xml);
        }

        /// <summary>
        /// Default ctor
        /// </summary>
        /// <param name="window"></param>
        public WrapPanelLogic(FENRATRA.IBaseProject project, IWindow window) : base(project, window)
        {

        }

        /// <summary>
        /// The direction in which the child controls flow
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Visual")]
        [System.ComponentModel.DisplayName("Text")]
        public FlowDirection FlowDirection
        {
            get
            {
                return m_FlowDirection;
            }
            set
            {
                // There is no equality check, so every assignment notifies and redraws the
                // preview, even with an unchanged value.
                m_FlowDirection = value;
                NotifyPropertyChanged(nameof(FlowDirection));
                UpdatePreviewWindow();
            }
        }

        /// <summary>
        /// Initializes this instance from its xml serializable format
        /// </summary>
        /// <param name="xmlText">The input information</param>
        public override void FromXmlString(string xmlText)
        {
            var helper = new FENRATRA.ToolXmlToObjectHelper(xmlText);
            FromXmlString(helper);
        }

        /// <summary>
        /// Initializes this instance from its xml serializable format
        /// </summary>
        /// <param name="xmlText">The input information</param>
        public override void FromXmlString(XElement rootElement)
        {
            var helper = new FENRATRA.ToolXmlToObjectHelper(rootElement);
            FromXmlString(helper);
        }

        /// <summary>
        /// Initializes this instance from its xml serializable format
        /// </summary>
        /// <param name="xmlText">The input information</param>
        public override void FromXmlString(FENRATRA.IToolXmlToObjectHelper helper)
        {
            base.FromXmlString(helper);
            if (helper.Exists(nameof(FlowDirection)))
            {
                // Stored as an integer and cast back without a range check. Setting the field
                // directly raises no notification and no preview update during loading.
                m_FlowDirection = (FlowDirection)helper.GetInteger(nameof(FlowDirection));
            }
            // "Components" is tried first and "Controls", the name ToXmlString writes, is the
            // fallback.
            var rootControlsElement = helper.GetXElement("Components"); // old attribute support for older etl files
            if (rootControlsElement == null)
            {
                rootControlsElement = helper.GetXElement("Controls");
            }
          
            if (rootControlsElement != null)
            {
                // Each child element's name is used as the control type name. Controls already
                // held are not cleared first.
                foreach (var controlElement in rootControlsElement.Elements().Select(element => element))
                {
                    NewControlFromXml(controlElement.Name.ToString(), controlElement);
                }
            }
        }

        /// <summary>
        /// Serializes this object into its xml serializable format
        /// </summary>
        /// <returns></returns>
        public override string ToXmlString()
        {
            var helper = new ToolXmlFormatterHelper(TypeName);
            helper.AddString(base.ToXmlString());
            // The enum is written as an int to match GetInteger in FromXmlString.
            helper.AddElement(nameof(FlowDirection), (int)FlowDirection);
            // With no children the Controls element is omitted, and loading then finds neither
            // element and adds nothing.
            if (m_controls.Count > 0)
            {
                helper.AddString("<Controls>");
                foreach (var component in m_controls)
                {
                    helper.AddString(component.ToXmlString());
                }
                helper.AddString("</Controls>");
            }
            return helper.ToString();
        }

        /// <summary>
        /// Re orders the underlying control collection based upon the ControlCollection in the control UI Panel 
        /// </summary>
        /// <param name="controlCollection"></param>
        public void ReOrder(Control.ControlCollection controlCollection)
        {
            int i = 0;
            foreach (IControlUI control in controlCollection)
            {
                // Overwrites by position. The UI collection must hold exactly as many items as
                // m_controls, and every item must be an IControlUI, or the foreach cast throws.
                m_controls[i++] = control.ComponentLogic;
            }
        }
    }
}
