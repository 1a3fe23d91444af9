/*
 * Defines a rack piece of equipment with a grid of cells, whose size, gap and cell counts are
 * stored in metres and read back in the user's current distance unit. When an MComponent3D is
 * attached, each geometry property reads it and writes through to it; otherwise the protected
 * fields under Data hold the values. The object is saved to and loaded from Component3D XML. Files
 * older than project version 7 first go through FromXmlStringV6, which reads the old position,
 * rotation and length and moves the stored point back by half the rack length along the rack's
 * rotated length axis.
 */
using FENRATRA;
using FENRATRA.Attributes;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Attributes;
using System;
using System.ComponentModel;
using System.ComponentModel;
using System.Xml.Linq;
using System.Linq;
using System;


namespace FENRATRA.Talnedor.Equipment
{
  /// <summary>
  /// Rack.
  /// </summary>
  [Sym3Equipment("Rack", "Rack", "Rack", "Icon_Equipment_Rack", typeof(EquipmentTypeRack))]
  [Sym3Toolbox]
  [SupportsUserProperties("Rack", "Rack")]
  [Sym3Templatable]
  public class Rack : EquipmentBase, IRack
  {
    #region constants
    /// <summary>
    /// The same text is passed to the equipment and user-property attributes on the class, and
    /// TYPE_NAME is the fallback for TypeName, SubTypeName and DisplayTypeName.
    /// </summary>
    public const string MODULE_NAME = "Rack";
    public const string TYPE_NAME = "Rack";
    public const string DISPLAY_NAME = "Rack";  // This is the name used on the UI
    #endregion

    #region World compatibility functions
    /// <summary>
    /// Reads position, angles (in degrees) and Length, then subtracts half the length along the
    /// rotated length axis. Roll is read but never changes which branch runs: only whether
    /// Direction and Tilt are zero matters. Example: Direction 90, Tilt 0, Length 10 gives
    /// halfLength 5, cos 0 and sin 1, so X barely moves and Y drops by 5.
    /// </summary>
    protected  void FromXmlStringV6(ref IToolXmlToObjectHelper helper)
    {
      if (helper.Exists("X")) { X = helper.GetDouble("X"); }
      if (helper.Exists("Y")) { Y = helper.GetDouble("Y"); }
      if (helper.Exists("Z")) { Z = helper.GetDouble("Z"); }

      if (helper.Exists("Direction")) { Direction = helper.GetDouble("Direction"); }
      if (helper.Exists("Tilt")) { Tilt = helper.GetDouble("Tilt"); }
      if (helper.Exists("Roll")) { Roll = helper.GetDouble("Roll"); }

      if (helper.Exists("Length")) { Length = helper.GetDouble("Length"); }

      // Uses the Length getter, so halfLength is in the current unit, not necessarily metres.
      double halfLength = Length / 2;
      double dirang = Direction * Math.PI / 180;
      double dircos = Math.Cos(dirang);
      double dirsin = Math.Sin(dirang);

      double tiltang = Tilt * Math.PI / 180;
      double tiltcos = Math.Cos(tiltang);
      double tiltsin = Math.Sin(tiltang);


      // Both Direction and Tilt are zero only in the final else, which just moves X back by half
      // the length.
      if ((Direction != 0 && Roll == 0 && Tilt == 0) || (Direction != 0 && Roll != 0 && Tilt == 0))
      {
        RotationFunction("Direction", halfLength, dircos, dirsin);
      }
      else if ((Direction == 0 && Roll == 0 && Tilt != 0) || (Direction == 0 && Roll != 0 && Tilt != 0))
      {
        RotationFunction("Tilt", halfLength, tiltcos, tiltsin);
      }
      else if ((Direction != 0 && Roll == 0 && Tilt != 0) || (Direction != 0 && Roll != 0 && Tilt != 0))
      {
        DirectionTilt(halfLength, tiltcos, tiltsin, dircos, dirsin);
      }
      else
      {
        X = X - halfLength;
      }
    }


    /// <summary>
    /// Working values written only by RotationFunction; they keep the offsets from its last call.
    /// </summary>
    private double opp, adj;
    /// <summary>
    /// Resolves the half-length hyp into a component along X (adj) and one along the rotated axis
    /// (opp). adj is subtracted from X on every call, opp from Y for "Direction" or from Z for
    /// "Tilt". Any other string moves only X. Example: Tilt 30 and hyp 5 give adj about 4.33 and
    /// opp 2.5.
    /// </summary>
    private void RotationFunction(string rotate, double hyp, double cos, double sin)
    {
      adj = cos * hyp;
      opp = sin * hyp;
      X = X - adj;
      if (rotate == "Direction")
      {
        Y = Y - opp;
      }
      else if (rotate == "Tilt")
      {
        Z = Z - opp;
      }
    }

    /// <summary>
    /// The X, Y and Z properties are used as working storage here, so the original position is
    /// captured first and added back at the end.
    /// </summary>
    private void DirectionTilt(double halfLength, double tiltcos, double tiltsin, double dircos, double dirsin)
    {
      //store original world values
      double origX = X, origY = Y, origZ = Z, x, y, z;

      //set XYZas if rotated by tilt first
      X = -halfLength;
      // Starting from a point half a length behind the origin, the two rotations below give X =
      // origX - h·cos(tilt)·cos(dir), Y = origY - h·cos(tilt)·sin(dir) and Z = origZ -
      // h·sin(tilt), with h the half-length. With tilt 0 this matches the Direction branch of
      // RotationFunction.
      Y = 0;
      Z = 0;
      //then rotate by tilt and set Z for the placement
      z = Z * tiltcos - X * tiltsin;
      // z comes out as halfLength·sin(tilt), which is subtracted from the original Z below.
      x = Z * tiltsin + X * tiltcos;
      X = x;
      Z = origZ - z;

      //then rotate by dircos and dirsin
      x = X * dircos - Y * dirsin;
      // Y was set to 0 above, so only the tilted X feeds this rotation.
      y = X * dirsin + Y * dircos;
      X = x + origX;
      Y = y + origY;
    }
    #endregion


    #region constructors
    /// <summary>
    /// All three constructors only forward to EquipmentBase; the field defaults under Data give the
    /// initial geometry.
    /// </summary>
    public Rack(IBaseProject project)
      : base(project)
    {
    }

    public Rack(IBaseProject project, string xml)
      : base(project, xml)
    {
    }

    public Rack(IBaseProject project, string name, long identifier)
      : base(project, name, identifier)
    {
    }

    #endregion

    #region Non - Templatable properties
    #region Type Information
    /// <summary>
    /// Module Name.  Return constant string.
    /// </summary>
    public override string ModuleName
    {
      get { return MODULE_NAME; }
    }

    /// <summary>
    /// Type Name.  The subType in the Component3D element of xml .A single type.  Used by the Allocation Algorithm. 
    /// </summary>
    public override string TypeName
    {
      // With no type equipment this is "Rack". Otherwise it is the type's Name when it implements
      // ITypeMyEquipment, or its ComponentTypeName when it does not.
      get { return this.TypeEquipment == null ? TYPE_NAME : (this.TypeEquipment is ITypeMyEquipment ? this.TypeEquipment.Name : this.TypeEquipment.ComponentTypeName); }
    }

    /// <summary>
    /// Subtype Name - Component3D element of the xml
    /// </summary>
    public override string SubTypeName
    {
      get { return TYPE_NAME; }
    }

    /// <summary>
    /// Display Type Name.  Return TypeName.  
    /// </summary>
    public override string DisplayTypeName
    {
      // Unlike TypeName, this always uses the type's Name when a type equipment is set.
      get { return this.TypeEquipment == null ? TYPE_NAME : this.TypeEquipment.Name; }
    }

    public override object Image16
    {
      get { return Talnedor.Properties.Resources.Equipment_Rack_16; }
    }

    public override object Image32
    {
      get { return Talnedor.Properties.Resources.Equipment_Rack_32; }
    }
    #endregion Type Information
    #endregion Non - Templatable properties

    #region Templatable properties

    #region Geometry properties

    /// <summary>
    /// Width in metres.  Panel width in metres.  
    /// </summary>
    [Browsable(true), Category("Geometry"), DisplayName("Width")]
    [Unmanaged("width")]
    [Sym3ExportImport]
    [Sym3Templatable(true)]
    public double Width
    {
      // The stored value is in metres. Example: a 3 m width reads back as 300 if the current unit
      // is centimetres.
      get { return this.MComponent3D == null ? Sym3DistanceUnit.ConvertToCurrentUnit(m_width) : Sym3DistanceUnit.ConvertToCurrentUnit(this.MComponent3D.GetPropertyDouble("width")); }
      set
      {
        // Zero or negative values go to ThrowExceptionForUI. Length and Height repeat this check.
        if (value <= 0.0)
          ThrowExceptionForUI("Width must > 0");
        // The field is updated even when a component exists, so it still holds the last value set.
        double newVal = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
        m_width = newVal;
        if (this.MComponent3D != null) this.MComponent3D.SetPropertyDouble("width", newVal);
        NotifyPropertyChanged("Width");
      }
    }

    /// <summary>
    /// Length in metres. Rack length in metres
    /// </summary>
    [Browsable(true), Category("Geometry"), DisplayName("Length")]
    [Unmanaged("length")]
    [Sym3ExportImport]
    [Sym3Templatable(true)]
    public double Length
    {
      get { return this.MComponent3D == null ? Sym3DistanceUnit.ConvertToCurrentUnit(m_length) : Sym3DistanceUnit.ConvertToCurrentUnit(this.MComponent3D.GetPropertyDouble("length")); }
      set
      {
        if (value <= 0.0)
          ThrowExceptionForUI("Length must > 0");
        double newVal = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
        m_length = newVal;
        if (this.MComponent3D != null) this.MComponent3D.SetPropertyDouble("length", newVal);
        NotifyPropertyChanged("Length");
      }
    }

    /// <summary>
    /// Height in metres. Rack height in metres
    /// </summary>
    [Browsable(true), Category("Geometry"), DisplayName("Height")]
    [Unmanaged("height")]
    [Sym3ExportImport]
    [Sym3Templatable(true)]
    public double Height
    {
      get { return this.MComponent3D == null ? Sym3DistanceUnit.ConvertToCurrentUnit(m_height) : Sym3DistanceUnit.ConvertToCurrentUnit(this.MComponent3D.GetPropertyDouble("height")); }
      set
      {
        if (value <= 0.0)
          ThrowExceptionForUI("Height must > 0");
        double newVal = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
        if (this.MComponent3D != null) this.MComponent3D.SetPropertyDouble("height", newVal);
        m_height = newVal;
        NotifyPropertyChanged("Height");
      }
    }


    /// <summary>
    /// Gap between each cell (wire displayed)
    /// </summary>
    [Browsable(true), Category("Geometry"), DisplayName("Cell Gap")]
    [Unmanaged("cellGap")]
    [Sym3ExportImport]
    [Sym3Templatable(true)]
    public double CellGap
    {
      get { return this.MComponent3D == null ? Sym3DistanceUnit.ConvertToCurrentUnit(m_cellGap) : Sym3DistanceUnit.ConvertToCurrentUnit(this.MComponent3D.GetPropertyDouble("cellGap")); }
      set
      {
        // Unlike Width, the positivity check here runs on the value after conversion to metres.
        double newVal = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
        if (newVal <= 0)
          ThrowExceptionForUI("Cell Gap must > 0");
        // The gap must fit NumCellH + 1 times inside Length. Example: Length 50 m with 25 cells
        // allows 26 gaps, so a 2 m gap (52 m) is rejected while the default 0.05 m (1.3 m) passes.
        double newlength = Sym3DistanceUnit.ConvertCurrentUnitToMetres(Length);


        //if cell gap is too large and shapes not visible
        if (newVal * (NumCellH + 1) >= newlength)
          ThrowExceptionForUI("Cell Gap too big for current Length");

        // Same test vertically, using NumCellV + 1 gaps against Height.
        double newH = Sym3DistanceUnit.ConvertCurrentUnitToMetres(Height);

        //if cell gap is too large and shapes not visible
        if (newVal * (NumCellV + 1) >= newH)
          ThrowExceptionForUI("Cell Gap too big for current Height");

        // Reached only after both size checks, so values already in the field passed them when
        // they were set.
        m_cellGap = newVal;
        if (this.MComponent3D != null) this.MComponent3D.SetPropertyDouble("cellGap", newVal);
        NotifyPropertyChanged("CellGap");
      }
    }

    /// <summary>
    /// Number of slots in a row
    /// </summary>
    [Browsable(true), Category("Geometry"), DisplayName("Number of Horizontal cells")]
    [Unmanaged("numCellH")]
    [Sym3ExportImport]
    [Sym3Templatable(true)]
    public int NumCellH
    {
      get
      {
        // Cell counts are plain integers with no unit conversion.
        if (this.MComponent3D == null)
          return m_numCellH;

        return this.MComponent3D.GetPropertyInteger("numCellH");
      }


      set
      {
        // Zero or negative counts go to ThrowExceptionForUI. Lowering the count does not re-check
        // CellGap.
        if (value <= 0)
          ThrowExceptionForUI("Number of horizontal cells must > 0");
        m_numCellH = value;
        if (this.MComponent3D != null) this.MComponent3D.SetPropertyInteger("numCellH", value);
        NotifyPropertyChanged("NumCellH");
      }
    }

    /// <summary>
    /// Number of Vertical slots in a column
    /// </summary>
    [Browsable(true), Category("Geometry"), DisplayName("Number of Vertical Cells")]
    [Unmanaged("numCellV")]
    [Sym3ExportImport]
    [Sym3Templatable(true)]
    public int NumCellV
    {
      get
      {
        if (this.MComponent3D == null)
          return m_numCellV;

        return this.MComponent3D.GetPropertyInteger("numCellV");
      }


      set
      {
        if (value <= 0)
          ThrowExceptionForUI("Number of vertical cells must > 0");
        m_numCellV = value;
        if (this.MComponent3D != null) this.MComponent3D.SetPropertyInteger("numCellV", value);
        NotifyPropertyChanged("NumCellV");
      }
    }

    /// <summary>
    /// Number of Cells
    /// </summary>
    [Browsable(true), Category("Geometry"), DisplayName("Number of Products")]
    [Unmanaged("productCount")]
    [Sym3AlwaysRevert]
    [Sym3WatchableAttribute()]
    public int ProductCount
    {
      get
      {
        // Read-only. It is 0 when no component is attached, since nothing holds a count then.
        return this.MComponent3D == null ? 0 : this.MComponent3D.GetPropertyInteger("productCount");
      }
    }
    #endregion Geometry properties

    [Browsable(true), Category("Geometry"), DisplayName("Display Parameters")]
    [Unmanaged("displayParameters")]
    [Sym3ExportImport]
    [Sym3Templatable(true)]
    public string DisplayParameters
    {
      // No validation is done; any string, including null, is stored and passed on.
      get { return this.MComponent3D == null ? this.m_displayParameters : this.MComponent3D.GetPropertyString("displayParameters"); }
      set
      {
        m_displayParameters = value;
        if (this.MComponent3D != null) this.MComponent3D.SetPropertyString("displayParameters", value);
        NotifyPropertyChanged("DisplayParameters");
      }
    }

    /// <summary>
    /// Hidden from the property grid while still behaving exactly as the base property.
    /// </summary>
    [Browsable(false)]
    public override string OperationMode
    {
      get { return base.OperationMode; }
      set { base.OperationMode = value; }
    }

    /// <summary>
    /// The Color of the Equipment object, get from the underlying MComponent3D.  If no MComponent3D, the value is the data member m_Color
    /// </summary>
    [Browsable(true), Category("Visual"), DisplayName("Color")]
    [Sym3Bindable]
    [VisualItemState("visualPartColourResourceId")]
    [Sym3Templatable(true)]
    public override IResourceColor Color
    {
      // Overridden only to attach the visual, binding and template attributes; the stored value
      // lives in the base class.
      get { return base.Color; }
      set { base.Color = value; }
    }

    [Browsable(true), Category("Visual"), DisplayName("Visible")]
    [Sym3ExportImport]
    [Sym3Bindable]
    [VisualItemState("visualPartVisible")]
    [Sym3Templatable(true)]
    public override bool Visible
    {
      // Also a pass-through to the base, overridden for its attributes.
      get { return base.Visible; }
      set { base.Visible = value; }
    }
    #endregion Templatable properties

    #region Functions

    #region Object Construct Functions

    /// <summary>
    /// Writes the base XML first, then this class's elements, all wrapped in one Component3D
    /// element.
    /// </summary>
    public override string ToXmlString()
    {
#pragma warning disable 612, 618
      // The name is XML-escaped because it is placed inside an attribute value.
      string s = string.Format(@"<Component3D type=""{0}"" name=""{1}"" version=""{2}"">" + "\n",
        TypeName, System.Security.SecurityElement.Escape(this.Name), Sym3Project.CurrentProjectVersion);

      ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper();
      helper.AddString(base.ToXmlString());
      // Color is stored by its Id and left out when null.
      if (this.Color != null)
        helper.AddElement("Color", this.Color.Id);
      // Visible is written only when false, so a missing element leaves the default on load.
      if (!this.Visible)
        helper.AddElement("Visible", this.Visible);

      // Only save these if they are not bindable, or if MComponent3d == null
      if (MComponent3D == null)
      {
        // The getters return current-unit values, so each one is converted back to metres for the
        // file.
        helper.AddElement("Width", Sym3DistanceUnit.ConvertCurrentUnitToMetres(this.Width));
        helper.AddElement("Length", Sym3DistanceUnit.ConvertCurrentUnitToMetres(this.Length));
        helper.AddElement("Height", Sym3DistanceUnit.ConvertCurrentUnitToMetres(this.Height));
        helper.AddElement("CellGap", Sym3DistanceUnit.ConvertCurrentUnitToMetres(this.CellGap));
        helper.AddElement("NumCellH", this.NumCellH);
        helper.AddElement("NumCellV", this.NumCellV);
        helper.AddElement("DisplayParameters", DisplayParameters);
      }
      // The element is closed here with a trailing newline.
      return s + helper.ToString() + @"</Component3D>" + "\n";
#pragma warning restore 612, 618
    }

    public override void FromXmlString(string xmlText)
    {
#pragma warning disable 612, 618
      // Both overloads only wrap the input in a helper and share the helper overload.
      IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
      FromXmlString(helper);
#pragma warning restore 612, 618
    }

    public override void FromXmlString(XElement rootElement)
    {
      IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);
      FromXmlString(helper);
    }

    /// <summary>
    /// Order matters: the old-format position fix runs first, then Visible and Color, then the
    /// base, and geometry only when no component is attached.
    /// </summary>
    public override void FromXmlString(IToolXmlToObjectHelper helper)
    {
      if (Sym3Project.ProjectFileVersion < 7)
      {
        FromXmlStringV6(ref helper);
      }

      // Elements missing from the XML leave the current values as they are.
      if (helper.Exists("Visible"))
        this.Visible = helper.GetBoolean("Visible");

      if (helper.Exists("Color"))
      {
        Guid? colorId = helper.GetGuid("Color");
        // A missing GUID, or one that does not resolve to an IResourceColor, sets Color to null.
        this.Color = colorId.HasValue ? Sym3Project.Colors.GetById(colorId.Value) as IResourceColor : null;
      }

      // Note that these are also called with base.FromXmlString.  However, we want to do some processing in this method
      // so we duplicate some code here
       base.FromXmlString(helper);

      // When a component exists, geometry comes from it rather than from these elements.
      if (this.MComponent3D == null)
        this.CompareFromXmlString(helper);
    }

    public override void CompareFromXmlString(string xmlText)
    {
      IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
      CompareFromXmlString(helper);
    }

    public override void CompareFromXmlString(IToolXmlToObjectHelper helper)
    {
      // Width, Length, Height and the cell counts are set before CellGap because the CellGap
      // setter checks against the current Length, Height and cell counts. Values in the file are in
      // metres and are converted to the current unit because the setters expect that unit.
      if (helper.Exists("Width"))
        this.Width = Sym3DistanceUnit.ConvertToCurrentUnit( helper.GetDouble("Width"));

      if (helper.Exists("Length"))
        this.Length = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Length"));

      if (helper.Exists("Height"))
        this.Height = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Height"));

      // Counts are read as integers without unit conversion.
      if (helper.Exists("NumCellH"))
        this.NumCellH = helper.GetInteger("NumCellH");

      if (helper.Exists("NumCellV"))
        this.NumCellV = helper.GetInteger("NumCellV");

      // Loaded after the sizes and counts it is checked against.
      if (helper.Exists("CellGap"))
        this.CellGap = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("CellGap"));

      // Loaded as stored, with no conversion.
      if (helper.Exists("DisplayParameters"))
        this.DisplayParameters = helper.GetString("DisplayParameters");
      // The base class reads its own elements after the rack geometry.
      base.CompareFromXmlString(helper);
    }
 
    #endregion Object Construct Functions

    #endregion Methods

    #region Data
    /// <summary>
    /// Defaults are in metres: a 50 by 50 rack, 3 wide, with 25 by 25 cells and a 0.05 gap, which
    /// passes the CellGap fit checks (1.3 &lt; 50).
    /// </summary>
    protected double m_height = 50.0;
    protected double m_width = 3.0;
    protected double m_length = 50.0;
    protected double m_cellGap = 0.05;
    protected int m_numCellH = 25;
    protected int m_numCellV = 25;
    protected string m_displayParameters = "";
    #endregion Data
  }
}
