/*
 * Stores a panel control and the child controls it holds as XML, and rebuilds both from XML.
 * FromXmlString(string) checks the project file version. Files at version 1 or lower take a legacy
 * path that maps old text displays to Clock, User or Label controls. Newer files go through the
 * helper overload, which restores the inherited values and then creates one child per element
 * under Controls. ToXmlString writes the same layout back, and the two undo overrides remove or
 * re-create child controls.
 */
namespace FENRATRA.Talnedor.Controls
{
    using FENRATRA.Attributes;
    using FENRATRA.Talnedor.Attributes;
    using System.Linq;
    using System.Xml.Linq;

    [Sym3Control(PanelLogic.TYPE_NAME, PanelLogic.DISPLAY_NAME, nameof(Properties.Resources.ImageComponentPanel16), nameof(Properties.Resources.ImageComponentPanel32))]
    [Sym3Templatable]
    [Sym3Toolbox]
    public class PanelLogic : SingleStateControlLogic, Talnedor.IControlPanel
    {
        #region Fields
        public const string TYPE_NAME = "ControlPanel";
        public const string DISPLAY_NAME = "Panel";
        #endregion

        #region Legacy

        // Zu wenig Hintergrund-Farben im Panel:
        // Es sollte die vorhandende BackgroundColorId umbenannt werden und eine neue hinzugefügt werden
        private void FromXmlStringV0(ref string xmlText)
        {
            // The helper is built from the text before the base class parses it, so the Controls
            // element is looked up in the same input the inherited values came from.
            var helper = new FENRATRA.ToolXmlToObjectHelper(xmlText); // access XML-String

            // Rest holen
            base.FromXmlString(xmlText);

            // weitere Elemente aus der Datei holen
            var elements = helper.GetXElement("Controls");
            if (elements == null)
                return;

            var l = elements.Elements().Select(e => e);
            foreach (var xml in l)
            {
                // Old text displays are re-typed by searching their whole XML, ignoring case, for
                // placeholders. The checks run in order, so an element holding both %time% and
                // %user% becomes a Clock, not a User.
                if (xml.Name.ToString() == "Component2DTextDisplay")
                {
                    var text = xml.ToString();
                    if (text.ToLower().Contains("%time%"))
                        NewControlFromXml("Clock", xml);
                    else if (text.ToLower().Contains("%date%"))
                        NewControlFromXml("Clock", xml);
                    else if (text.ToLower().Contains("%user%"))
                        NewControlFromXml("User", xml);
                    else
                    {
                        // Only a present but empty Text.Tag turns the element into a Label. If the
                        // tag is missing or has text, the element keeps its own name as its type.
                        XElement msg = xml.Element("Text.Tag");
                        if (msg != null && string.IsNullOrEmpty(msg.Value))
                            NewControlFromXml("Label", xml);
                        else
                            NewControlFromXml(xml.Name.ToString(), xml);
                    }
                }
                else
                    NewControlFromXml(xml.Name.ToString(), xml);
            }

            //Replace alte BackgroundColorId:
            xmlText = xmlText.Replace("BackgroundColorId", "BackgroundColorStartId");
        }
        #endregion

        #region Property
        public override string TypeName { get { return TYPE_NAME; } }
        public override string DisplayTypeName { get { return DISPLAY_NAME; } }
        public override object Image32 { get { return Properties.Resources.ImageComponentPanel32; } }
        public override object Image16 { get { return Properties.Resources.ImageComponentPanel16; } }

        /// <summary>
        /// Overridden only to attach this attribute; the getter and setter forward to the base
        /// property unchanged.
        /// </summary>
        [Sym3Bindable(false)]
        public override Talnedor.IResourceColor FontColor
        {
            get { return base.FontColor; }
            set { base.FontColor = value; }
        }
        #endregion

        /// <summary>Löscht das letzte Control in der Liste.</summary>
        public override void DeleteUndoableChildObject(FENRATRA.IUndoableChildObject undoableChildObject) // UndoableContainerRemove Undo
        {
            // The argument is ignored and the last control in m_controls is removed; if the list
            // is empty, nothing happens.
            if (m_controls.Count > 0)
            {
                int index = m_controls.Count - 1;
                RemoveControl(this[index]);
            }
        }

        /// <summary>Fügt das übergebene als neues Control hinzu.</summary>
        public override void RecreateUndoableChildObject(FENRATRA.IUndoableChildObject undoableChildObject) // UndoableContainerRemove Undo
        {
            // The child's type comes from ChildName and its state from the stored Xml.
            NewControlFromXml(undoableChildObject.ChildName, undoableChildObject.Xml);
        }

        #region ctor
        public PanelLogic(FENRATRA.IBaseProject project, Talnedor.IWindow window)
            : base(project, window)
        { }
        #endregion

        #region FromXml/ToXml helper methods

        /// <summary>
        /// restores this logic component with the specified xml string.
        /// </summary>
        /// <param name="xmlText">Xml-string to restore from.</param>
        public override void FromXmlString(string xmlText)
        {
            // Version 0 or 1 selects the legacy reader, which also handles the inherited values,
            // so returning here skips the helper path.
            if (baseProject.ProjectFileVersion <= 1) // V0 = alt!
            {
                FromXmlStringV0(ref xmlText);
                return;
            }

            var helper = new FENRATRA.ToolXmlToObjectHelper(xmlText); // access XML-String
            FromXmlString(helper);

        }

        /// <summary>restores this logic component with the specified xml element.</summary>
        /// <param name="rootElement">Xml-element used to restore.</param>
        public override void FromXmlString(XElement rootElement)
        {
            var helper = new FENRATRA.ToolXmlToObjectHelper(rootElement); // access XML-String
            FromXmlString(helper);
        }

        public override void FromXmlString(FENRATRA.IToolXmlToObjectHelper helper)
        {
            // restore local values
            base.FromXmlString(helper);

            // restore structure
            var elements = helper.GetXElement("Controls");    // locate <Controls> -element
            if (elements == null)
                return;

            // The Select is an identity projection. Each direct child element describes one
            // control, and its element name is used as the control type.
            var l = elements.Elements().Select(e => e);
            foreach (var xml in l)
            {
                NewControlFromXml(xml.Name.ToString(), xml); // Element name is Type name!
            }
        }

        public override string ToXmlString()
        {
            var helper = new FENRATRA.ToolXmlFormatterHelper(TypeName);   // create structure
            helper.AddString(base.ToXmlString());               // add local data

            // add structure
            if (m_controls.Count > 0)
            {
                helper.AddString("<Controls>");
                foreach (var c in m_controls)
                    helper.AddString(c.ToXmlString());
                helper.AddString("</Controls>");
            }

            return helper.ToString();                           // return constructed element;
        }
        #endregion
    }
}
