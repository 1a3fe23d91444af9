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
  /// Grid
  /// </summary>
  [Sym3Equipment("Grid", MODULE_NAME, DISPLAY_NAME, "Icon_Equipment_Grid")]
  [Sym3Toolbox]
  [SupportsUserProperties(MODULE_NAME, DISPLAY_NAME + "s")]
  public class Grid : EquipmentBase, IGrid
  {
    #region Module Name

    /// <summary>
    /// The module name
    /// </summary>
    public const string MODULE_NAME = "Grid";

    #endregion

    #region Type Name

    /// <summary>
    /// The type (FENRATRA module.dll) name
    /// </summary>
    public const string TYPE_NAME = "Grid";

    #endregion

    #region Display Name

    /// <summary>
    /// The display name (Talnedor user interface) name
    /// </summary>
    public const string DISPLAY_NAME = "Grid";

    #endregion

    #region Fields

    /// <summary>
    /// The length of the Grid.
    /// </summary>
    protected double m_length = 100;

    /// <summary>
    /// The width of the Grid.
    /// </summary>
    protected double m_width = 100;

    /// <summary>
    /// The unit size of the unit grid lines.
    /// </summary>
    protected double m_unitSize = 10;

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="Grid"/> class.
    /// </summary>
    /// <param name="project">The project.</param>
    public Grid(IBaseProject project) : base(project)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Grid"/> class.
    /// For clone 3d component
    /// </summary>
    /// <param name="project">the projct</param>
    /// <param name="xml">the xml string for clone</param>
    public Grid(IBaseProject project, string xml) : base(project, xml)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Grid"/> class.
    /// </summary>
    /// <param name="project">The project.</param>
    /// <param name="name">The name of the Grid.</param>
    /// <param name="identifier">Identifier to use.</param>
    public Grid(IBaseProject project, string name, long identifier) : base(project, name, identifier, 0)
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
    /// Gets the 16 x 16 icon for the Grid
    /// </summary>
    /// <value>The image.</value>
    public override object Image16
    {
      get { return Resources.Equipment_Grid_16; }
    }

    /// <summary>
    /// Gets the 32 x 32 icon for the Grid
    /// </summary>
    /// <value>The image.</value>
    public override object Image32
    {
      get { return Resources.Equipment_Grid_32; }
    }

    /// <summary>
    /// Gets or sets the unit size of the Grid.
    /// Not a bindable property
    /// </summary>
    /// <value>The unit size.</value>
    [Browsable(true)]
    [Category("Geometry")]
    [DisplayName("UnitSize")]
    [Unmanaged("unit")]
    [Sym3ExportImport]
    public double UnitSize
    {
      get
      {
        if (this.MComponent3D == null)
        {
          // Sizes are stored in metres and converted to the user's current unit on every read; for
          // example 10 m reads as 1000 when the unit is centimetres.
          return Sym3DistanceUnit.ConvertToCurrentUnit(this.m_unitSize);
        }

        return Sym3DistanceUnit.ConvertToCurrentUnit(this.MComponent3D.GetPropertyDouble("unit"));
      }

      set
      {
        // The check is on the value in the user's unit, before it is turned into metres.
        if (value <= 0)
        {
          ThrowExceptionForUI("Unit Size must > 0");
        }

        // convert to meters
        double newValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

        if (this.MComponent3D != null)
        {
          this.MComponent3D.SetPropertyDouble("unit", newValue);
        }

        // The field always holds metres, whatever unit the user entered.
        this.m_unitSize = newValue;

        this.NotifyPropertyChanged("UnitSize");
      }
    }

    /// <summary>
    /// Gets or sets the width of the Grid.
    /// Not a bindable property
    /// </summary>
    /// <value>The width.</value>
    [Browsable(true)]
    [Category("Geometry")]
    [DisplayName("Width")]
    [Unmanaged("width")]
    [Sym3ExportImport]
    public double Width
    {
      get
      {
        if (this.MComponent3D == null)
        {
          return Sym3DistanceUnit.ConvertToCurrentUnit(this.m_width);
        }

        return Sym3DistanceUnit.ConvertToCurrentUnit(this.MComponent3D.GetPropertyDouble("width"));
      }

      set
      {
        if (value <= 0)
        {
          ThrowExceptionForUI("Width must > 0");
        }

        // The upper limit of 10000 is checked in the user's current unit, not in metres, so the
        // largest width in metres depends on that unit.
        if (value > 10000)
        {
          ThrowExceptionForUI("Width must <= 10000");
        }

        // convert to meters
        double newValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

        if (this.MComponent3D != null)
        {
          this.MComponent3D.SetPropertyDouble("width", newValue);
        }

        this.m_width = newValue;

        this.NotifyPropertyChanged("Width");
      }
    }

    /// <summary>
    /// Gets or sets the length of the Grid.
    /// Not a bindable property
    /// </summary>
    /// <value>The length.</value>
    [Browsable(true)]
    [Category("Geometry")]
    [DisplayName("Length")]
    [Unmanaged("length")]
    [Sym3ExportImport]
    public double Length
    {
      get
      {
        if (this.MComponent3D == null)
        {
          return Sym3DistanceUnit.ConvertToCurrentUnit(this.m_length);
        }

        return Sym3DistanceUnit.ConvertToCurrentUnit(this.MComponent3D.GetPropertyDouble("length"));
      }

      set
      {
        if (value <= 0)
        {
          ThrowExceptionForUI("Length must > 0");
        }

        // As with Width, the 10000 limit applies to the entered value in the current unit.
        if (value > 10000)
        {
          ThrowExceptionForUI("Length must <= 10000");
        }

        // convert to meters
        double newValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

        if (this.MComponent3D != null)
        {
          this.MComponent3D.SetPropertyDouble("length", newValue);
        }

        this.m_length = newValue;

        this.NotifyPropertyChanged("Length");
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
    /// Gets or sets whether the back face is displayed.
    /// </summary>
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

    /// <summary>
    /// Gets or sets a the Color for the Grid.
    /// </summary>
    /// <value>The Color.</value>
    [Browsable(true)]
    [Category("Visual")]
    [DisplayName("Color")]
    [Sym3Bindable]
    [VisualItemState("visualPartColourResourceId")]
    public override IResourceColor Color
    {
      get { return base.Color; }
      set { base.Color = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the Grid is Visible.
    /// </summary>
    /// <value><c>true</c> if Visible; otherwise, <c>false</c>.</value>
    [Browsable(true)]
    [Category("Visual")]
    [DisplayName("Visible")]
    [Sym3ExportImport]
    [Sym3Bindable]
    [VisualItemState("visualPartVisible")]
    public override bool Visible
    {
      get { return base.Visible; }
      set { base.Visible = value; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Gets the XML String
    /// </summary>
    /// <returns>the XML string</returns>
    public override string ToXmlString()
    {
      string toXml = string.Format("<Component3D type=\"{0}\" name=\"{1}\" version=\"{2}\">\n", this.TypeName, System.Security.SecurityElement.Escape(this.Name), this.Sym3Project.CurrentProjectVersion);

      ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper();

      helper.AddString(base.ToXmlString());

      // Color and Visible are taken from the base class and written only when not null or not
      // true.
      if (this.Color != null)
      {
        helper.AddElement("Color", this.Color.Id);
      }

      if (this.Visible != true)
      {
        helper.AddElement("Visible", this.Visible);
      }

      // Width, Length and UnitSize are written only without a 3D component and always in metres:
      // each getter's unit conversion is undone before writing, so saved files do not depend on
      // the user's unit.
      if (this.MComponent3D == null)
      {
        helper.AddElement("Width", Sym3DistanceUnit.ConvertCurrentUnitToMetres(this.Width));
        helper.AddElement("Length", Sym3DistanceUnit.ConvertCurrentUnitToMetres(this.Length));
        helper.AddElement("UnitSize", Sym3DistanceUnit.ConvertCurrentUnitToMetres(this.UnitSize));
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
    /// Initialise grid from XML
    /// </summary>
    /// <param name="helper">ToolXmlToObjectHelper</param>
    public override void FromXmlString(IToolXmlToObjectHelper helper)
    {
      // Visible and Color are applied before the base class loads, so the base class can override
      // them.
      if (helper.Exists("Visible"))
      {
        this.Visible = helper.GetBoolean("Visible");
      }

      if (helper.Exists("Color"))
      {
        Guid? idColor = helper.GetGuid("Color");
        this.Color = idColor != null ? this.Sym3Project.Colors.GetById(idColor.Value) as IResourceColor : null;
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
      if (helper.Exists("Width"))
      {
        // The stored metres are turned into the current unit because the setter expects user units
        // and converts back; the range checks therefore see the converted value.
        this.Width = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Width"));
      }

      if (helper.Exists("Length"))
      {
        this.Length = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Length"));
      }

      if (helper.Exists("UnitSize"))
      {
        this.UnitSize = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("UnitSize"));
      }

      base.CompareFromXmlString(helper);
    }
    #endregion
  }
}
