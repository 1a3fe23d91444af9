namespace FENRATRA.Talnedor.Equipment
{
  using System;
  using System.ComponentModel;
  using System.Xml.Linq;

  using FENRATRA;
  using FENRATRA.Attributes;
  using FENRATRA.Talnedor.Attributes;
  using FENRATRA.Talnedor.Interfaces;
  using FENRATRA.Talnedor.Properties;

  /// <summary>
  /// EStop
  /// </summary>
  [Sym3Equipment("EStop", MODULE_NAME, DISPLAY_NAME, "Icon_Equipment_EStop")]
  [Sym3Toolbox]
  [SupportsUserProperties(MODULE_NAME, DISPLAY_NAME + "s")]
  [Sym3Templatable]
  public class EStop : EquipmentBase, IEStop
  {
    #region Module Name

    /// <summary>
    /// The module name
    /// </summary>
    public const string MODULE_NAME = "EStop";

    #endregion

    #region Type Name

    /// <summary>
    /// The type (FENRATRA module.dll) name
    /// </summary>
    public const string TYPE_NAME = "EStop";

    #endregion

    #region Display Name

    /// <summary>
    /// The display name (Talnedor user interface) name
    /// </summary>
    public const string DISPLAY_NAME = "EStop";

    #endregion

    #region Constants

    /// <summary>
    /// Store the default scale value
    /// </summary>
    public const double DEFAULT_SCALE = 1.0;

    #endregion

    #region Fields

    /// <summary>
    /// Store the colour for the EStop base non-graphical stored
    /// </summary>
    protected IResourceColor m_baseColor;

    /// <summary>
    /// Store the colour for the EStop stem non-graphical stored
    /// </summary>
    protected IResourceColor m_stemColor;

    /// <summary>
    /// Store the colour for the EStop button non-graphical stored
    /// </summary>
    protected IResourceColor m_buttonColor;

    /// <summary>
    /// Store the visible setting for the EStop non-graphical stored
    /// </summary>
    protected bool m_baseVisible = true;

    /// <summary>
    /// Store the visible setting for the EStop non-graphical stored
    /// </summary>
    protected bool m_stemVisible = true;

    /// <summary>
    /// Store the visible setting for the EStop non-graphical stored
    /// </summary>
    protected bool m_buttonVisible = true;

    /// <summary>
    /// ScaleX of the equipment, always > 0, default 1.0
    /// </summary>
    private double m_scaleX = DEFAULT_SCALE;

    /// <summary>
    /// ScaleY of the equipment, always > 0, default 1.0
    /// </summary>
    private double m_scaleY = DEFAULT_SCALE;

    /// <summary>
    /// ScaleZ of the equipment, always > 0, default 1.0
    /// </summary>
    private double m_scaleZ = DEFAULT_SCALE;

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="EStop"/> class.
    /// </summary>
    /// <param name="project">The project.</param>
    public EStop(IBaseProject project) : base(project)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="EStop"/> class.
    /// For clone 3d component
    /// </summary>
    /// <param name="project">the projct</param>
    /// <param name="xml">the xml string for clone</param>
    public EStop(IBaseProject project, string xml) : base(project, xml)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="EStop"/> class.
    /// </summary>
    /// <param name="project">The project.</param>
    /// <param name="name">The name of the EStop.</param>
    /// <param name="identifier">Identifier to use.</param>
    public EStop(IBaseProject project, string name, long identifier) : base(project, name, identifier, 0)
    {
    }

    #endregion

    #region Properties

    /// <summary>
    /// The name of the component for enum purposes
    /// </summary>
    public override string ModuleName
    {
      get { return MODULE_NAME; }
    }

    /// <summary>
    /// Gets a string that represents the type name of the component.
    /// </summary>
    public override string TypeName
    {
      get
      {
        // Without a type equipment the fixed type name is used; a user-defined type reports its
        // own name, any other type reports its component type name.
        if (this.TypeEquipment == null)
        {
          return TYPE_NAME;
        }
        else if (this.TypeEquipment is ITypeMyEquipment)
        {
          return this.TypeEquipment.Name;
        }
        else
        {
          return this.TypeEquipment.ComponentTypeName;
        }
      }
    }

    /// <summary>
    /// Gets a string that represents the sub type name of the component.
    /// </summary>
    public override string SubTypeName
    {
      get { return TYPE_NAME; }
    }

    /// <summary>
    /// Gets a string that represents the display name of the component.
    /// </summary>
    public override string DisplayTypeName
    {
      get
      {
        if (this.TypeEquipment == null)
        {
          return TYPE_NAME;
        }
        else
        {
          return this.TypeEquipment.Name;
        }
      }
    }

    /// <summary>
    /// Gets the 16 x 16 icon for the EStop
    /// </summary>
    /// <value>The image.</value>
    public override object Image16
    {
      get { return Resources.Equipment_EStop_16; }
    }

    /// <summary>
    /// Gets the 32 x 32 icon for the EStop
    /// </summary>
    /// <value>The image.</value>
    public override object Image32
    {
      get { return Resources.Equipment_EStop_32; }
    }

    /// <summary>
    /// ScaleX
    /// </summary>
    [Browsable(true)]
    [Category("Geometry")]
    [DisplayName("Scale X")]
    [Unmanaged("scaleX")]
    [Sym3ExportImport]
    [Sym3Templatable(true)]
    public double ScaleX
    {
      set
      {
        // Zero or negative scale is rejected before anything changes, so the 3D component and the
        // stored field never hold a non-positive value.
        if (value <= 0)
        {
          ThrowExceptionForUI("Scale X must > 0");
        }

        if (this.MComponent3D != null)
        {
          // The 3D component is updated first when it exists; the getter reads from it in that
          // case, so the field is only a fallback for when no 3D component is attached.
          this.MComponent3D.SetPropertyDouble("scaleX", value);
        }

        // The field is written even when a 3D component exists, so the value survives if the
        // component is later dropped and ToXmlString falls back to the field.
        this.m_scaleX = value;

        this.NotifyPropertyChanged("ScaleX");
      }

      get
      {
        // With a 3D component attached, the displayed scale comes from the component rather than
        // the field, so the two can differ if the component changes the value itself.
        if (this.MComponent3D == null)
        {
          return this.m_scaleX;
        }
        else
        {
          return this.MComponent3D.GetPropertyDouble("scaleX");
        }
      }
    }

    /// <summary>
    /// ScaleY
    /// </summary>
    [Browsable(true)]
    [Category("Geometry")]
    [DisplayName("Scale Y")]
    [Unmanaged("scaleY")]
    [Sym3ExportImport]
    [Sym3Templatable(true)]
    public double ScaleY
    {
      set
      {
        // Same rule as Scale X: values of zero or below are refused.
        if (value <= 0)
        {
          ThrowExceptionForUI("Scale Y must > 0");
        }

        if (this.MComponent3D != null)
        {
          this.MComponent3D.SetPropertyDouble("scaleY", value);
        }

        this.m_scaleY = value;

        this.NotifyPropertyChanged("ScaleY");
      }

      get
      {
        if (this.MComponent3D == null)
        {
          return this.m_scaleY;
        }
        else
        {
          return this.MComponent3D.GetPropertyDouble("scaleY");
        }
      }
    }

    /// <summary>
    /// ScaleZ
    /// </summary>
    [Browsable(true)]
    [Category("Geometry")]
    [DisplayName("Scale Z")]
    [Unmanaged("scaleZ")]
    [Sym3ExportImport]
    [Sym3Templatable(true)]
    public double ScaleZ
    {
      set
      {
        // Same rule as Scale X: values of zero or below are refused.
        if (value <= 0)
        {
          ThrowExceptionForUI("Scale Z must > 0");
        }

        if (this.MComponent3D != null)
        {
          this.MComponent3D.SetPropertyDouble("scaleZ", value);
        }

        this.m_scaleZ = value;

        this.NotifyPropertyChanged("ScaleZ");
      }

      get
      {
        if (this.MComponent3D == null)
        {
          return this.m_scaleZ;
        }
        else
        {
          return this.MComponent3D.GetPropertyDouble("scaleZ");
        }
      }
    }

    /// <summary>
    /// overriden to be not browsable
    /// </summary>
    [Browsable(false)]
    public override string OperationMode
    {
      get
      {
        return base.OperationMode;
      }

      set
      {
        base.OperationMode = value;
      }
    }

    /// <summary>
    /// base colour for the eStop 
    /// </summary>
    [Browsable(true)]
    [Category("Visual")]
    [DisplayName("Base Color")]
    [Sym3Bindable]
    [Sym3Templatable(true)]
    [VisualItemState("visualPartBaseColourResourceId")]
    public IResourceColor BaseColor
    {
      set
      {
        // The field is set before SetColor, so the colour is remembered even when SetColor returns
        // false and no change is notified.
        this.m_baseColor = value;
        if (this.SetColor("visualPartBaseColourResourceId", value))
        {
          this.NotifyPropertyChanged("BaseColor");
        }
      }

      get
      {
        // Without a 3D component the stored field is the only source of the colour, and it may be
        // null.
        if (this.MComponent3D == null)
        {
          return this.m_baseColor;
        }

        return this.GetColor("visualPartBaseColourResourceId");
      }
    }

    /// <summary>
    /// whether the eStop base is visible.
    /// </summary>
    [Browsable(true)]
    [Category("Visual")]
    [DisplayName("Base Visible")]
    [Sym3ExportImport]
    [Sym3Bindable]
    [VisualItemState("visualPartBaseVisible")]
    [Sym3Templatable(true)]
    public bool BaseVisible
    {
      set
      {
        // The field always takes the value, so it can still be read back once the 3D component is
        // gone.
        this.m_baseVisible = value;

        if (this.MComponent3D != null)
        {
          this.MComponent3D.SetPropertyBoolean("visualPartBaseVisible", value);
        }

        this.NotifyPropertyChanged("BaseVisible");
      }

      get
      {
        if (this.MComponent3D == null)
        {
          return this.m_baseVisible;
        }
        else
        {
          return this.MComponent3D.GetPropertyBoolean("visualPartBaseVisible");
        }
      }
    }

    /// <summary>
    /// stem colour for the eStop 
    /// </summary>
    [Browsable(true)]
    [Category("Visual")]
    [DisplayName("Stem Color")]
    [Sym3Bindable]
    [Sym3Templatable(true)]
    [VisualItemState("visualPartStemColourResourceId")]
    public IResourceColor StemColor
    {
      set
      {
        this.m_stemColor = value;
        if (this.SetColor("visualPartStemColourResourceId", value))
        {
          this.NotifyPropertyChanged("StemColor");
        }
      }

      get
      {
        if (this.MComponent3D == null)
        {
          return this.m_stemColor;
        }

        return this.GetColor("visualPartStemColourResourceId");
      }
    }

    /// <summary>
    /// whether the eStop stem is visible.
    /// </summary>
    [Browsable(true)]
    [Category("Visual")]
    [DisplayName("Stem Visible")]
    [Sym3ExportImport]
    [Sym3Bindable]
    [VisualItemState("visualPartStemVisible")]
    [Sym3Templatable(true)]
    public bool StemVisible
    {
      set
      {
        this.m_stemVisible = value;

        if (this.MComponent3D != null)
        {
          this.MComponent3D.SetPropertyBoolean("visualPartStemVisible", value);
        }

        this.NotifyPropertyChanged("StemVisible");
      }

      get
      {
        if (this.MComponent3D == null)
        {
          return this.m_stemVisible;
        }
        else
        {
          return this.MComponent3D.GetPropertyBoolean("visualPartStemVisible");
        }
      }
    }

    /// <summary>
    /// button colour for the eStop 
    /// </summary>
    [Browsable(true)]
    [Category("Visual")]
    [DisplayName("Button Color")]
    [Sym3Bindable]
    [Sym3Templatable(true)]
    [VisualItemState("visualPartButtonColourResourceId")]
    public IResourceColor ButtonColor
    {
      set
      {
        this.m_buttonColor = value;
        if (this.SetColor("visualPartButtonColourResourceId", value))
        {
          this.NotifyPropertyChanged("ButtonColor");
        }
      }

      get
      {
        if (this.MComponent3D == null)
        {
          return this.m_buttonColor;
        }

        return this.GetColor("visualPartButtonColourResourceId");
      }
    }

    /// <summary>
    /// whether the eStop button is visible.
    /// </summary>
    [Browsable(true)]
    [Category("Visual")]
    [DisplayName("Button Visible")]
    [Sym3ExportImport]
    [Sym3Bindable]
    [VisualItemState("visualPartButtonVisible")]
    [Sym3Templatable(true)]
    public bool ButtonVisible
    {
      set
      {
        this.m_buttonVisible = value;

        if (this.MComponent3D != null)
        {
          this.MComponent3D.SetPropertyBoolean("visualPartButtonVisible", value);
        }

        this.NotifyPropertyChanged("ButtonVisible");
      }

      get
      {
        if (this.MComponent3D == null)
        {
          return this.m_buttonVisible;
        }
        else
        {
          return this.MComponent3D.GetPropertyBoolean("visualPartButtonVisible");
        }
      }
    }

    /// <summary>
    /// Gets or sets a the Color for the eStop.
    /// </summary>
    /// <value>The Color.</value>
    [Browsable(true)]
    [Category("Visual")]
    [DisplayName("Color")]
    [VisualItemState("visualPartColourResourceId")]
    public override IResourceColor Color
    {
      get
      {
        // Reference equality: a single colour is reported only when all three parts hold the same
        // colour object; any difference, or all null, gives that shared value or null.
        if (this.BaseColor == this.StemColor &&
          this.StemColor == this.ButtonColor)
        {
          return this.BaseColor;
        }

        return null;
      }

      set
      {
        // The three part colours are overwritten only when the whole-item colour is accepted; the
        // change is notified either way.
        if (this.SetColor("visualPartColourResourceId", value))
        {
          this.BaseColor = value;
          this.StemColor = value;
          this.ButtonColor = value;
        }

        this.NotifyPropertyChanged("Color");
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the EStop is Visible.
    /// </summary>
    /// <value><c>true</c> if Visible; otherwise, <c>false</c>.</value>
    [Browsable(true)]
    [Category("Visual")]
    [DisplayName("Visible")]
    [VisualItemState("visualPartVisible")]
    public override bool Visible
    {
      get
      {
        if (this.MComponent3D == null)
        {
          // Without a 3D component the item counts as visible only if base, stem and button are
          // all visible.
          return this.BaseVisible && this.StemVisible && this.ButtonVisible;
        }
        else
        {
          return this.MComponent3D.GetPropertyBoolean("visualPartVisible");
        }
      }

      set
      {
        // Without a 3D component the setter changes nothing but still notifies, so per-part
        // visibility must then be set through the part properties.
        if (this.MComponent3D != null)
        {
          this.BaseVisible = value;
          this.StemVisible = value;
          this.ButtonVisible = value;
          this.MComponent3D.SetPropertyBoolean("visualPartVisible", value);
        }

        this.NotifyPropertyChanged("Visible");
      }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Gets the XML String
    /// </summary>
    /// <returns>the XML string</returns>
    public override string ToXmlString()
    {
      // Name and type are escaped before going into attributes, so a quote or angle bracket in
      // either keeps the XML well formed.
      string toXml = string.Format("<Component3D type=\"{0}\" name=\"{1}\" version=\"{2}\">\n", System.Security.SecurityElement.Escape(this.TypeName), System.Security.SecurityElement.Escape(this.Name), this.Sym3Project.CurrentProjectVersion);

      ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper();

      helper.AddString(base.ToXmlString());

      // Null colours and visibility left at true are omitted; the reader leaves a missing element
      // at its current value, so defaults stay as they are.
      if (this.BaseColor != null)
      {
        helper.AddElement("BaseColor", this.BaseColor.Id);
      }

      if (this.BaseVisible != true)
      {
        helper.AddElement("BaseVisible", this.BaseVisible);
      }

      if (this.StemColor != null)
      {
        helper.AddElement("StemColor", this.StemColor.Id);
      }

      if (this.StemVisible != true)
      {
        helper.AddElement("StemVisible", this.StemVisible);
      }

      if (this.ButtonColor != null)
      {
        helper.AddElement("ButtonColor", this.ButtonColor.Id);
      }

      if (this.ButtonVisible != true)
      {
        helper.AddElement("ButtonVisible", this.ButtonVisible);
      }

      // Scales are written only without a 3D component, and only when they differ from 1; with a
      // component, the base serialisation is left to carry them.
      if (this.MComponent3D == null)
      {
        if (this.ScaleX != 1)
        {
          helper.AddElement("ScaleX", this.ScaleX);
        }

        if (this.ScaleY != 1)
        {
          helper.AddElement("ScaleY", this.ScaleY);
        }

        if (this.ScaleZ != 1)
        {
          helper.AddElement("ScaleZ", this.ScaleZ);
        }
      }

      toXml += helper.ToString() + "</Component3D>\n";

      return toXml;
    }

    /// <summary>
    /// Fills this component from the given XML string
    /// </summary>
    /// <param name="xmlText">The XML string.</param>
    public override void FromXmlString(string xmlText)
    {
      IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
      this.FromXmlString(helper);
    }

    /// <summary>
    /// Fills this component from the given XML string
    /// </summary>
    /// <param name="rootElement">The root element of the XML string.</param>
    public override void FromXmlString(XElement rootElement)
    {
      IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);
      this.FromXmlString(helper);
    }

    /// <summary>
    /// Initialise eStop from XML
    /// </summary>
    /// <param name="helper">ToolXmlToObjectHelper</param>
    public override void FromXmlString(IToolXmlToObjectHelper helper)
    {
      // Version 5.1.0.? colour and visibility mapping for upgrade between v5.0.0.? and v5.1.0.?
      if (helper.Exists("ButtonTopColor"))
      {
        Guid? idColor = helper.GetGuid("ButtonTopColor");
        // A colour id that is not found, or an empty id, leaves the button with no colour.
        this.ButtonColor = idColor != null ? this.Sym3Project.Colors.GetById(idColor.Value) as IResourceColor : null;
      }

      if (helper.Exists("ButtonTopVisible"))
      {
        this.ButtonVisible = helper.GetBoolean("ButtonTopVisible");
      }

      /////////////////////////// new version

      if (helper.Exists("BaseVisible"))
      {
        this.BaseVisible = helper.GetBoolean("BaseVisible");
      }

      if (helper.Exists("StemVisible"))
      {
        this.StemVisible = helper.GetBoolean("StemVisible");
      }

      if (helper.Exists("ButtonVisible"))
      {
        this.ButtonVisible = helper.GetBoolean("ButtonVisible");
      }

      if (helper.Exists("BaseColor"))
      {
        Guid? idColor = helper.GetGuid("BaseColor");
        this.BaseColor = idColor != null ? this.Sym3Project.Colors.GetById(idColor.Value) as IResourceColor : null;
      }

      if (helper.Exists("StemColor"))
      {
        Guid? idColor = helper.GetGuid("StemColor");
        this.StemColor = idColor != null ? this.Sym3Project.Colors.GetById(idColor.Value) as IResourceColor : null;
      }

      if (helper.Exists("ButtonColor"))
      {
        Guid? idColor = helper.GetGuid("ButtonColor");
        this.ButtonColor = idColor != null ? this.Sym3Project.Colors.GetById(idColor.Value) as IResourceColor : null;
      }

      // Call the base class to initialise
      base.FromXmlString(helper);

      // for 3D components
      if (this.MComponent3D == null)
      {
        this.CompareFromXmlString(helper);
      }
    }

    /// <summary>
    /// Compares this component against the given XML string
    /// </summary>
    /// <param name="xmlText">The XML string.</param>
    public override void CompareFromXmlString(string xmlText)
    {
      IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
      this.CompareFromXmlString(helper);
    }

    /// <summary>
    /// Compares this component against the given FENRATRA.IToolXmlToObjectHelper
    /// </summary>
    /// <param name="helper">The FENRATRA.ToolXmlToObjectHelper</param>
    public override void CompareFromXmlString(IToolXmlToObjectHelper helper)
    {
      if (helper.Exists("ScaleX"))
      {
        // A scale equal to the default or one that fails to parse leaves the current value
        // unchanged; any other value still goes through the setter, so zero or below is rejected.
        double scale = DEFAULT_SCALE;
        if (helper.GetDouble("ScaleX", ref scale) && scale != DEFAULT_SCALE)
        {
          this.ScaleX = scale;
        }
      }

      if (helper.Exists("ScaleY"))
      {
        double scale = DEFAULT_SCALE;
        if (helper.GetDouble("ScaleY", ref scale) && scale != DEFAULT_SCALE)
        {
          this.ScaleY = scale;
        }
      }

      if (helper.Exists("ScaleZ"))
      {
        double scale = DEFAULT_SCALE;
        if (helper.GetDouble("ScaleZ", ref scale) && scale != DEFAULT_SCALE)
        {
          this.ScaleZ = scale;
        }
      }

      base.CompareFromXmlString(helper);
    }

    #endregion
  }
}
