/*
 * Defines divert-rule equipment with no visual. It holds a counting setting (every X products,
 * with an apply type and an apply-last mode), an optional maximum discharge rate and a list of
 * DivertRuleCondition entries. Each setting lives in a private field and, when an MComponent3D is
 * attached, also in a named property on that component. Getters read the component when it is
 * present and the field otherwise. Saving to XML writes these settings directly only when no
 * component is attached, and loading reads them back through CompareFromXmlString only in that
 * same case.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using FENRATRA.Talnedor.Attributes;

namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// Represents an Divert Rule.
    /// </summary>
    /// 
    [Sym3Equipment(MODULE_NAME, TYPE_NAME, DISPLAY_NAME, "Icon_Equipment_DivertRule")]
    [Sym3ToolboxAttribute]
    [Sym3Product(Sym3SuiteProduct.Soter)]
    [SupportsUserProperties(DISPLAY_NAME, TYPE_NAME)]
    public class DivertRule : EquipmentBase, IDivertRule
    {
        /// <summary>
        /// These constants feed both the class attributes above and the name properties below, so
        /// changing one changes both what is registered and what the properties return.
        /// </summary>
        private const string MODULE_NAME = "SimpleDivertRule";
        private const string TYPE_NAME = "DivertRule";
        private const string DISPLAY_NAME = "Divert Rule";

        /// <summary>
        /// These fields are the fallback storage for each setting. They are read only while
        /// MComponent3D is null, but every setter writes them regardless.
        /// </summary>
        private EveryXApplyMode m_EveryXApplyMode;
        private EveryXType m_EveryXType;
        /// <summary>
        /// Without a component, the Conditions getter hands out this same list instance, and
        /// CompareFromXmlString appends loaded conditions to it.
        /// </summary>
        private List<IDivertRuleCondition> m_DivertRuleConditions = new List<IDivertRuleCondition>();
        /// <summary>
        /// Starts at 2, which is the smallest value the EveryX setter accepts.
        /// </summary>
        private int m_EveryX = 2;
        private bool m_ApplyMaxDischarge;
        /// <summary>
        /// Rate reported while no component is attached and nothing has been set.
        /// </summary>
        private Double m_MaxDischargeRate = 10;

        #region Constructors

        public DivertRule(IBaseProject project)
            : base(project)
        {
        }

        public DivertRule(IBaseProject project, string xml)
            : base(project, xml)
        {
        }

        public DivertRule(IBaseProject project, string name, long identifier)
            : base(project, name, identifier)
        {
        }
        #endregion

        #region Universal Properties

        #region Identifying Properties

        [Browsable(false)]
        public override string ModuleName
        {
            get { return MODULE_NAME; }
        }

        /// <summary>
        /// There are three cases. With no type equipment it returns the fixed TYPE_NAME. An
        /// ITypeMyEquipment type gives that type's own Name. Any other type gives its
        /// ComponentTypeName.
        /// </summary>
        public override string TypeName
        {
            get
            {
                if (this.TypeEquipment == null)
                {
                    return TYPE_NAME;
                }

                if (this.TypeEquipment is ITypeMyEquipment)
                {
                    return this.TypeEquipment.Name;
                }
                else
                {
                    return this.TypeEquipment.ComponentTypeName;
                }
            }
        }

        public override string SubTypeName
        {
            get { return TYPE_NAME; }
        }

        /// <summary>
        /// Falls back to DISPLAY_NAME only when no type equipment is set; otherwise it shows the
        /// type's Name.
        /// </summary>
        public override string DisplayTypeName
        {
            get
            {
                if (this.TypeEquipment == null)
                {
                    return DISPLAY_NAME;
                }
                else
                {
                    return this.TypeEquipment.Name;
                }
            }
        }
        #endregion

        #region Visual

        #region Images

        [Browsable(false)]
        public override Object Image16
        {
            get
            {
                return FENRATRA.Talnedor.Properties.Resources.Equipment_DivertRule_16;
            }
        }

        [Browsable(false)]
        public override Object Image32
        {
            get
            {
                return FENRATRA.Talnedor.Properties.Resources.Equipment_DivertRule_32;
            }
        }

        #endregion
        #region Universal

        /// <summary>
        /// Reports no visual for this equipment. The placement and orientation overrides that
        /// follow only hide themselves from the property grid and pass every get and set straight
        /// to the base.
        /// </summary>
        [Browsable(false)]
        public override bool HasVisual
        {
            get { return false; }
        }

        //Hide a ton of visual properties we dont actually support
        [Browsable(false)]
        public override bool Selectable
        {
            get
            {
                return base.Selectable;
            }
            set
            {
                base.Selectable = value;
            }
        }

        [Browsable(false)]
        public override bool DisplayBackFace
        {
            get
            {
                return base.DisplayBackFace;
            }
            set
            {
                base.DisplayBackFace = value;
            }
        }

        [Browsable(false)]
        public override double X
        {
            get
            {
                return base.X;
            }
            set
            {
                base.X = value;
            }
        }

        [Browsable(false)]
        public override double Y
        {
            get
            {
                return base.Y;
            }
            set
            {
                base.Y = value;
            }
        }

        [Browsable(false)]
        public override double Z
        {
            get
            {
                return base.Z;
            }
            set
            {
                base.Z = value;
            }
        }

        [Browsable(false)]
        public override double Direction
        {
            get
            {
                return base.Direction;
            }
            set
            {
                base.Direction = value;
            }
        }

        [Browsable(false)]
        public override double Tilt
        {
            get
            {
                return base.Tilt;
            }
            set
            {
                base.Tilt = value;
            }
        }

        [Browsable(false)]
        public override double Roll
        {
            get
            {
                return base.Roll;
            }
            set
            {
                base.Roll = value;
            }
        }

        [Browsable(false)]
        public override double XOffset
        {
            get
            {
                return base.XOffset;
            }
            set
            {
                base.XOffset = value;
            }
        }

        [Browsable(false)]
        public override double YOffset
        {
            get
            {
                return base.YOffset;
            }
            set
            {
                base.YOffset = value;
            }
        }

        [Browsable(false)]
        public override double ZOffset
        {
            get
            {
                return base.ZOffset;
            }
            set
            {
                base.ZOffset = value;
            }
        }

        [Browsable(false)]
        public override double DirectionOffset
        {
            get
            {
                return base.DirectionOffset;
            }
            set
            {
                base.DirectionOffset = value;
            }
        }

        [Browsable(false)]
        public override double TiltOffset
        {
            get
            {
                return base.TiltOffset;
            }
            set
            {
                base.TiltOffset = value;
            }
        }

        [Browsable(false)]
        public override double RollOffset
        {
            get
            {
                return base.RollOffset;
            }
            set
            {
                base.RollOffset = value;
            }
        }

        [Browsable(false)]
        public override String OperationMode
        {
            get { return base.OperationMode; }
            set { base.OperationMode = value; }
        }

        #endregion
        #endregion
        #endregion
        #region Divert Rule specific properties

        #region EveryX Type
        /// <summary>
        /// The casts tie the enum's numeric values to the int stored under "everyXType", so
        /// renumbering EveryXType changes how existing component values and saved XML are read.
        /// </summary>
        [Browsable(true), Category("General"), DisplayName("Apply To Type"), Unmanaged("everyXType")]
        public EveryXType EveryXType
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_EveryXType;
                }
                else
                {
                    return (EveryXType)MComponent3D.GetPropertyInteger("everyXType");
                }
            }
            set
            {
                

                // The field is written even when a component exists, so it keeps the last value
                // set here while the getter reads the component instead.
                this.m_EveryXType = value;
                if (this.MComponent3D != null)
                {
                    this.MComponent3D.SetPropertyInteger("everyXType", ((int)value));
                }
                NotifyPropertyChanged("EveryXType");
            }
        }
        #endregion

        #region EveryX
        [Browsable(true), Category("General"), DisplayName("Every X Product"), Unmanaged("everyX")]
        public int EveryX
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_EveryX;
                }
                else
                {
                    return MComponent3D.GetPropertyInteger("everyX");
                }
            }
            set
            {
                // Values below 2 go to ThrowExceptionForUI. The same check runs when
                // CompareFromXmlString loads a stored EveryX, so stored data meets the same rule
                // as input.
                if (value < 2)
                {
                    ThrowExceptionForUI("Every X Product must >= 2");
                }

                this.m_EveryX = value;
                if (this.MComponent3D != null)
                {
                    this.MComponent3D.SetPropertyInteger("everyX", value);
                }
                NotifyPropertyChanged("EveryX");
            }
        }
        #endregion

        #region EveryX Apply Mode
        /// <summary>
        /// Stored on the component as the enum's int value under "everyXApplyMode"; ToXmlString
        /// writes the same int.
        /// </summary>
        [Browsable(true), Category("General"), DisplayName("Apply Last"), Unmanaged("everyXApplyMode")]
        public EveryXApplyMode EveryXApplyMode
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_EveryXApplyMode;
                }
                else
                {
                    return (EveryXApplyMode)MComponent3D.GetPropertyInteger("everyXApplyMode");
                }
            }
            set
            {


                this.m_EveryXApplyMode = value;
                if (this.MComponent3D != null)
                {
                    this.MComponent3D.SetPropertyInteger("everyXApplyMode", ((int)value));
                }
                NotifyPropertyChanged("EveryXApplyMode");
            }
        }

        #endregion

        #region Max Discharge Apply
        /// <summary>
        /// Held as a boolean on the component. In XML it is written as 1 or 0 and read back as true
        /// only for exactly 1.
        /// </summary>
        [Browsable(true), Category("General"), DisplayName("Apply Max Discharge"), Unmanaged("applyMaxDischarge")]
        public bool ApplyMaxDischarge
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_ApplyMaxDischarge;
                }
                else
                {
                    return MComponent3D.GetPropertyBoolean("applyMaxDischarge");
                }
            }
            set
            {
                this.m_ApplyMaxDischarge = value;
                if (this.MComponent3D != null)
                {
                    this.MComponent3D.SetPropertyBoolean("applyMaxDischarge", value);
                }
                NotifyPropertyChanged("ApplyMaxDischarge");
            }
        }
        #endregion

        #region Max Discharge Value
        /// <summary>
        /// The setter accepts any double with no range check.
        /// </summary>
        [Browsable(true), Category("General"), DisplayName("Max Discharge Rate"), Unmanaged("maxDischargeRate")]
        public Double MaxDischargeRate
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_MaxDischargeRate;
                }
                else
                {
                    return MComponent3D.GetPropertyDouble("maxDischargeRate");
                }
            }
            set
            {
                this.m_MaxDischargeRate = value;
                if (this.MComponent3D != null)
                {
                    this.MComponent3D.SetPropertyDouble("maxDischargeRate", value);
                }
                NotifyPropertyChanged("MaxDischargeRate");
            }
        }
        #endregion

        #region Divert Rule Conditions


        /// <summary>
        /// The getter has two paths. Without a component it returns the field list itself, so edits
        /// to the returned list change the rule directly. With a component it builds a new list on
        /// every call, parsing each "conditionList" string with
        /// DivertRuleCondition.FromXmlString(string). In that case, edits reach the component only
        /// after the list is assigned back through the setter.
        /// </summary>
        [Browsable(true), Category("General"), DisplayName("Conditions"), Unmanaged("conditionList")]
        public List<IDivertRuleCondition> Conditions
        {
            get
            {
                List<IDivertRuleCondition> l = new List<IDivertRuleCondition>();
                if (MComponent3D == null)
                {
                    return m_DivertRuleConditions;
                }
                else
                {
                    List<string> coll = MComponent3D.GetPropertyCollection("conditionList", false);
                    foreach (string s in coll)
                    {
                        IDivertRuleCondition du = new DivertRuleCondition();
                        du.FromXmlString(s);
                        l.Add(du);
                    }
                }
                return l;
            }
            set
            {
                // The list is always kept in the field. Only when a component is attached is it
                // also written to "conditionList" and the change notice raised.
                m_DivertRuleConditions = value;
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyCollection("conditionList", value.Cast<object>(), false);
                    NotifyPropertyChanged("Conditions");
                }
            }
        }
        /// <summary>
        /// Reads the current list, appends a new condition whose values are all 0, and assigns the
        /// list back so the component path stores it too. With a component, later reads of
        /// Conditions yield fresh parsed copies rather than the instance returned here.
        /// </summary>
        public IDivertRuleCondition NewCondition()
        {
            IDivertRuleCondition du = new DivertRuleCondition();
            List<IDivertRuleCondition> l = Conditions;
            l.Add(du);
            Conditions = l;
            return du;
        }

        /// <summary>
        /// Copies the source through the lowercase XML form: its ToXmlString output is fed to
        /// FromXmlString(string), which wraps it in an Item element. A null source returns null and
        /// adds nothing.
        /// </summary>
        public IDivertRuleCondition CloneCondition(IDivertRuleCondition source)
        {
            if (source == null)
            {
                return null;
            }
            IDivertRuleCondition du = new DivertRuleCondition();
            du.FromXmlString(source.ToXmlString());
            List<IDivertRuleCondition> l = Conditions;
            l.Add(du);
            Conditions = l;
            return du;
        }

        #endregion

        #endregion

        #region IStorable
        #region Store

        public override String ToXmlString()
        {
            int version = 0;
            // The version stays 0 when no Sym3Project is set.
            if (Sym3Project != null)
            {
                version = Sym3Project.CurrentProjectVersion;
            }

            // The name is escaped with SecurityElement.Escape, so a name such as A&B is written as
            // A&amp;B and the element stays well formed.
            String xml = string.Format("<Component3D type=\"{0}\" name=\"{1}\" version=\"{2}\">\n", TypeName, System.Security.SecurityElement.Escape(Name),
                version);
            xml += base.ToXmlString();

            //If we are not using COM we need this junk, otherwise COM handles it
            if (MComponent3D == null)
            {
                // Each condition is written in the capitalized file form inside its own Item
                // element, which is the shape CompareFromXmlString expects when it walks the
                // Conditions children.
                if (m_DivertRuleConditions != null)
                {
                    xml += "<Conditions>\n";
                    foreach (IDivertRuleCondition du in m_DivertRuleConditions)
                    {
                        xml = xml + "<Item>" + du.ToFileXmlString() + "</Item>\n";
                    }
                    xml += "</Conditions>\n";
                }
                ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper();
                // These getters return the backing fields here, because this branch runs only
                // while MComponent3D is null.
                helper.AddElement("EveryX", EveryX);
                helper.AddElement("EveryXApplyMode", (int)EveryXApplyMode);
                helper.AddElement("EveryXType", (int)EveryXType);
                helper.AddElement("ApplyMaxDischarge", ApplyMaxDischarge ? 1 : 0);
                helper.AddElement("MaxDischargeRate", MaxDischargeRate);
                xml += helper;
            }
            xml += "</Component3D>\n";

            return xml;
        }
        #endregion
        #region From XmlString

        public override void FromXmlString(String xmlText)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            this.FromXmlString(helper);
        }
        public override void FromXmlString(XElement rootElement)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);
            this.FromXmlString(helper);
        }

        /// <summary>
        /// Base data loads first. The divert-rule settings are read only when no component is
        /// attached, which matches the case in which ToXmlString writes them.
        /// </summary>
        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            base.FromXmlString(helper);

            //Only call easy params and the compare one since COM handles everything else.
            if (MComponent3D == null)
            {
                CompareFromXmlString(helper);
            }
        }

        #endregion Methods

        #region Compare

        public override void CompareFromXmlString(string xmlText)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            CompareFromXmlString(helper);
        }

        /// <summary>
        /// Each setting is set only when its element exists, so missing elements keep their current
        /// values. Loaded conditions are added to the existing list rather than replacing it.
        /// Because the property setters run, each set value raises a change notice. The base part
        /// is read last.
        /// </summary>
        public override void CompareFromXmlString(IToolXmlToObjectHelper helper)
        {

            XElement root = helper.GetXElement("Conditions");
            if (root != null)
            {
                // Each child element, an Item when written by ToXmlString, is parsed as one
                // condition.
                foreach (XElement element in root.Elements().Select(c => c))
                {
                    DivertRuleConditionFromXML(element);
                }
            }

            if (helper.Exists("EveryX"))
            {
                this.EveryX = helper.GetInteger("EveryX");
            }
            if (helper.Exists("EveryXApplyMode"))
            {
                this.EveryXApplyMode = (EveryXApplyMode)helper.GetInteger("EveryXApplyMode");
            }
            if (helper.Exists("EveryXType"))
            {
                this.EveryXType = (EveryXType)helper.GetInteger("EveryXType");
            }
            if (helper.Exists("ApplyMaxDischarge"))
            {
                // Only the value 1 means true; 0, 2 or any other integer gives false.
                this.ApplyMaxDischarge = helper.GetInteger("ApplyMaxDischarge") == 1 ? true : false;
            }
            if (helper.Exists("MaxDischargeRate"))
            {
                this.MaxDischargeRate = helper.GetDouble("MaxDischargeRate");
            }

            base.CompareFromXmlString(helper);
        }

        /// <summary>
        /// Loads a DivertRule Condition to the object from a corresponding XML string
        /// </summary>
        /// <param name="root">The root <see cref="XElement"/> to populate the DivertRule Conditions object from.</param>
        public void DivertRuleConditionFromXML(XElement root)
        {
            // Reads the capitalized form written by ToFileXmlString and appends straight to the
            // field list. This bypasses the Conditions setter, so nothing reaches the component
            // and no notification is raised.
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(root);

            IDivertRuleCondition x = new DivertRuleCondition();
            x.FromFileXmlString(helper);
            this.m_DivertRuleConditions.Add(x);

        }
        #endregion
        #endregion
    }
}
