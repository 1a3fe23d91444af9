/*
 * Holds the visual styling shared by single-state controls (corner radius, background colours,
 * gradient and image, border, shadow, hatch and font) on top of ControlLogic. Colour and image
 * properties store only a nullable Guid and resolve the resource from Sym3Project's Colors or
 * Images collection on every read. Their setters raise NotifyPropertyChanged, call
 * UpdatePreviewWindow, and move a PropertyChanged subscription from the old resource to the new
 * one, so edits inside a resource surface as a change of this control's property. Clone copies
 * every style value through these setters. FromXmlString reads only the elements that are present
 * and writes fields and Id properties directly, while ToXmlString writes the base output followed
 * by every value.
 */
using System;
using System.Windows.Forms;
using FENRATRA.Attributes;
using System.ComponentModel;
using System.Xml.Linq;
using System.Drawing;


namespace FENRATRA.Talnedor.Controls
{
  /// <summary>
  /// Clone accepts any ISingleStateControlLogic as a source, so a control of another class that
  /// exposes this interface can donate its style.
  /// </summary>
  public class SingleStateControlLogic : ControlLogic, ISingleStateControlLogic
  {

    #region protected fields
    /// <summary>
    /// These initial values are the defaults for a new control, and they stay in place after
    /// FromXmlString whenever the matching element is absent.
    /// </summary>
    protected ControlBorderStyle m_borderStyle = ControlBorderStyle.None;
    /// <summary>
    /// Unsigned, so a negative width cannot be stored; a new control gets a 1-unit border width
    /// even though the border style starts at None.
    /// </summary>
    protected uint m_borderWidth = 1;
    protected ControlGradientStyle m_gradientMode = ControlGradientStyle.Undefined;
    protected ControlImageWrapMode m_backImageWrapMode = ControlImageWrapMode.Stretch;
    protected uint m_radius = 0;
    protected ControlHatchStyle m_hatchStyle = ControlHatchStyle.None;
    protected uint m_shadowDistance = 0;
    /// <summary>
    /// A control that never sets a font and loads XML without FontFamily keeps Arial at size 10,
    /// regular, centred.
    /// </summary>
    protected string m_FontFamily = "Arial";
    protected uint m_FontSize = 10;
    protected FontStyle m_FontStyle = FontStyle.Regular;
    protected HorizontalAlignment m_FontAlignment = HorizontalAlignment.Center;
    #endregion



    #region constructor / init
    /// <summary>
    /// No work of its own; all style state comes from the field initializers above.
    /// </summary>
    public SingleStateControlLogic( IBaseProject project, IWindow window ) : base( project, window )
    {
    }
    #endregion



    #region Clone / dispose methods
    protected override void Clone( IControlLogic sourceControl )
    {
      // The base part is copied first, so a source that is not single-state still donates its base
      // settings before the early return.
      base.Clone( sourceControl );
      ISingleStateControlLogic sourceSingleState = sourceControl as ISingleStateControlLogic;
      if( sourceSingleState == null )
      {
        return;
      }

      // Every assignment goes through a public setter, so each one raises a notification and
      // refreshes the preview. Colours and images are copied by resolving the source's resource
      // and storing its Id. If the source has BorderColorId set but its project cannot find that
      // colour, BorderColor reads null and this control's BorderColorId becomes null.
      Radius                       = sourceSingleState.Radius;
      BorderColor                  = sourceSingleState.BorderColor;
      BorderWidth                  = sourceSingleState.BorderWidth;
      BorderStyle                  = sourceSingleState.BorderStyle;
      ShadowColor                  = sourceSingleState.ShadowColor;
      ShadowDistance               = sourceSingleState.ShadowDistance;
      HatchColor                   = sourceSingleState.HatchColor;
      HatchStyle                   = sourceSingleState.HatchStyle;
      BackgroundColorStart         = sourceSingleState.BackgroundColorStart;
      BackgroundColorEnd           = sourceSingleState.BackgroundColorEnd;
      GradientMode                 = sourceSingleState.GradientMode;
      BackgroundImage              = sourceSingleState.BackgroundImage;
      BackgroundImageWrapMode      = sourceSingleState.BackgroundImageWrapMode;
      FontFamily                   = sourceSingleState.FontFamily;
      FontSize                     = sourceSingleState.FontSize;
      FontStyle                    = sourceSingleState.FontStyle;
      FontAlignment                = sourceSingleState.FontAlignment;
      FontColor                    = sourceSingleState.FontColor;
    }
    #endregion



    #region Radius
    [Browsable( true )]
    [Category( "Visual" )]
    [DisplayName( "Corner Radius" )]
    [Sym3Templatable( true )]
    public uint Radius
    {
      get
      {
        return m_radius;
      }
      set
      {
        // The guard keeps a repeated assignment of the same radius from raising a notification or
        // redrawing the preview.
        if( value == m_radius )
        {
          return;
        }

        m_radius = value;

        // property changed
        NotifyPropertyChanged( "Radius" );


        // Runs after the notification, so listeners see the new value before the preview is
        // redrawn.
        UpdatePreviewWindow();

      }
    }
    #endregion



    #region Background Color Start
    [Browsable( true )]
    [Category( "Visual" )]
    [DisplayName( "Background Color Start" )]
    [Sym3Templatable( true )]
    [Sym3Bindable( true )]
    public IResourceColor BackgroundColorStart
    {
      get
      {
        // The resource is looked up on every read. Null comes back when there is no Id, no
        // project, or no colour collection, so callers must handle null.
        if( BackgroundColorStartId.HasValue == false )
        {
          return null;
        }

        if( Sym3Project == null )
        {
          return null;
        }

        if( Sym3Project.Colors == null )
        {
          return null;
        }


        // The as-cast also yields null when the Id belongs to an entry that is not an
        // IResourceColor.
        return Sym3Project.Colors.GetById( BackgroundColorStartId.Value ) as IResourceColor;
      }
      set
      {
        // The old resource must be detached before the Id changes, because afterwards this getter
        // resolves the new resource and the old one can no longer be reached.
        if( BackgroundColorStart != null )
        {
          BackgroundColorStart.PropertyChanged -= BackgroundColorStart_PropertyChanged;
        }

        // Assigning null clears the reference. There is no equality guard, so assigning the
        // current colour again still notifies and redraws.
        if( value == null )
        {
          BackgroundColorStartId = null;
        }
        else
        {
          BackgroundColorStartId = value.Id;
        }

        // property changed
        NotifyPropertyChanged( "BackgroundColorStart" );

        UpdatePreviewWindow();

        // Re-assigning the same colour detaches and then re-attaches one handler, so the number of
        // subscriptions on that resource stays the same.
        if( BackgroundColorStart != null )
        {
          BackgroundColorStart.PropertyChanged += BackgroundColorStart_PropertyChanged;
        }
      }
    }


    /// <summary>
    /// A null Id means no resource. These Ids are what XML and Clone persist. Setting an Id
    /// directly skips notification, preview refresh and resource subscription.
    /// </summary>
    public Guid? BackgroundImageId { get; set; }

    public Guid? BackgroundColorStartId { get; set; }

    public Guid? BackgroundColorEndId { get; set; }

    public Guid? BorderColorId { get; set; }
    #endregion



    #region Background Color End
    [Browsable( true )]
    [Category( "Visual" )]
    [DisplayName( "Background Color End" )]
    [Sym3Templatable( true )]
    [Sym3Bindable( true )]
    public IResourceColor BackgroundColorEnd
    {
      get
      {
        if( BackgroundColorEndId.HasValue == false )
        {
          return null;
        }

        if( Sym3Project == null )
        {
          return null;
        }

        if( Sym3Project.Colors == null )
        {
          return null;
        }

        return Sym3Project.Colors.GetById( BackgroundColorEndId.Value ) as IResourceColor;
      }
      set
      {
        // Same detach, change, notify, re-attach order as BackgroundColorStart, using its own
        // handler.
        if( BackgroundColorEnd != null )
        {
          BackgroundColorEnd.PropertyChanged -= BackgroundColorEnd_PropertyChanged;
        }

        if( value == null )
        {
          BackgroundColorEndId = null;
        }
        else
        {
          BackgroundColorEndId = value.Id;
        }

        // property changed
        NotifyPropertyChanged( "BackgroundColorEnd" );

        UpdatePreviewWindow();

        if( BackgroundColorEnd != null )
        {
          BackgroundColorEnd.PropertyChanged += BackgroundColorEnd_PropertyChanged;
        }
      }
    }
    #endregion



    #region Background Image
    /// <summary>
    /// Gets or sets the background image 
    /// </summary>
    [Browsable( true )]
    [Category( "Visual" )]
    [DisplayName( "Background Image" )]
    [Sym3Bindable( true )]
    [Sym3Templatable( true )]
    public IResourceImage BackgroundImage
    {
      get
      {
        if( BackgroundImageId.HasValue == false )
        {
          return null;
        }

        if( Sym3Project == null )
        {
          return null;
        }

        if( Sym3Project.Images == null )
        {
          return null;
        }


        return Sym3Project.Images.GetById( BackgroundImageId.Value ) as IResourceImage;
      }
      set
      {
        // Same subscription pattern, but the image handler forwards every property change, with no
        // ActiveColor filter.
        if( BackgroundImage != null )
          BackgroundImage.PropertyChanged -= BackgroundImage_PropertyChanged;


        if( value == null )
        {
          BackgroundImageId = null;
        }
        else
        {
          BackgroundImageId = value.Id;
        }

        // property changed
        NotifyPropertyChanged( "BackgroundImage" );

        UpdatePreviewWindow();

        if( BackgroundImage != null )
          BackgroundImage.PropertyChanged += BackgroundImage_PropertyChanged;
      }
    }
    #endregion


    #region Background Image Wrap Mode
    [Browsable( true )]
    [Category( "Visual" )]
    [DisplayName( "Background Image Layout" )]
    [DefaultValue( ControlImageWrapMode.Stretch )]
    [Sym3Templatable( true )]
    public ControlImageWrapMode BackgroundImageWrapMode
    {
      get
      {
        return m_backImageWrapMode;
      }
      set
      {
        // A wrap mode equal to the current one is ignored, so it causes no notification or redraw.
        if( value == m_backImageWrapMode )
        {
          return;
        }

        m_backImageWrapMode = value;

        // property changed
        NotifyPropertyChanged( "BackgroundImageWrapMode" );

        UpdatePreviewWindow();

      }
    }
    #endregion Background Image Wrap Mode

    #region gradient mode
    [Browsable( true )]
    [Category( "Visual" )]
    [DisplayName( "Background Gradient Mode" )]
    [Sym3Templatable( true )]
    public ControlGradientStyle GradientMode
    {
      get
      {
        return m_gradientMode;
      }
      set
      {
        if( value == m_gradientMode )
        {
          return;
        }

        m_gradientMode = value;

        // property changed
        NotifyPropertyChanged( "GradientMode" );

        UpdatePreviewWindow();
      }
    }
    #endregion



    #region Border Properties
    /// <summary>
    /// Gets and sets the border color.
    /// </summary>
    [Browsable( true )]
    [Category( "Visual" )]
    [DisplayName( "Border Color" )]
    [Sym3Bindable( true )]
    [Sym3Templatable( true )]
    public IResourceColor BorderColor
    {
      get
      {
        if( BorderColorId.HasValue == false )
        {
          return null;
        }

        if( Sym3Project == null )
        {
          return null;
        }

        if( Sym3Project.Colors == null )
        {
          return null;
        }


        return Sym3Project.Colors.GetById( BorderColorId.Value ) as IResourceColor;
      }
      set
      {
        // Detaches from the colour that the current BorderColorId resolves to, before that Id is
        // replaced.
        if( BorderColor != null )
        {
          BorderColor.PropertyChanged -= BorderColor_PropertyChanged;
        }

        if( value == null )
        {
          BorderColorId = null;
        }
        else
        {
          BorderColorId = value.Id;
        }

        // property changed
        NotifyPropertyChanged( "BorderColor" );

        UpdatePreviewWindow();

        if( BorderColor != null )
        {
          BorderColor.PropertyChanged += BorderColor_PropertyChanged;
        }
      }
    }

    [Browsable( true )]
    [Category( "Visual" )]
    [DisplayName( "Border Style" )]
    [Sym3Templatable( true )]
    public ControlBorderStyle BorderStyle
    {
      get
      {
        return m_borderStyle;
      }
      set
      {
        if( value == m_borderStyle )
        {
          return;
        }

        m_borderStyle = value;

        // property changed
        NotifyPropertyChanged( "BorderStyle" );

        UpdatePreviewWindow();

      }
    }

    [Browsable( true )]
    [Category( "Visual" )]
    [DisplayName( "Border Width" )]
    [Sym3Templatable( true )]
    public uint BorderWidth
    {
      get
      {
        return m_borderWidth;
      }
      set
      {
        // The border width is unsigned and is stored without a range check; 0 is accepted as a
        // valid width.
        if( value == m_borderWidth )
        {
          return;
        }

        m_borderWidth = value;

        // property changed
        NotifyPropertyChanged( "BorderWidth" );

        UpdatePreviewWindow();

      }
    }
    #endregion



    #region Shadow Properties
    /// <summary>
    /// Gets and sets the shadow color.
    /// </summary>
    [Browsable( true )]
    [Category( "Visual" )]
    [DisplayName( "Shadow Color" )]
    [Sym3Bindable( true )]
    [Sym3Templatable( true )]
    public IResourceColor ShadowColor
    {
      get
      {
        if( ShadowColorId.HasValue == false )
        {
          return null;
        }

        if( Sym3Project == null )
        {
          return null;
        }

        if( Sym3Project.Colors == null )
        {
          return null;
        }


        return Sym3Project.Colors.GetById( ShadowColorId.Value ) as IResourceColor;
      }
      set
      {
        // Shadow colour follows the same resolve-by-Id and resubscribe sequence as the other
        // colour properties.
        if( ShadowColor != null )
        {
          ShadowColor.PropertyChanged -= ShadowColor_PropertyChanged;
        }


        if( value == null )
        {
          ShadowColorId = null;
        }
        else
        {
          ShadowColorId = value.Id;
        }

        // property changed
        NotifyPropertyChanged( "ShadowColor" );

        UpdatePreviewWindow();

        if( ShadowColor != null )
        {
          ShadowColor.PropertyChanged += ShadowColor_PropertyChanged;
        }
      }
    }


    [Browsable( true )]
    [Category( "Visual" )]
    [DisplayName( "Shadow Distance" )]
    [Sym3Templatable( true )]
    public uint ShadowDistance
    {
      get
      {
        return m_shadowDistance;
      }
      set
      {
        if( value == m_shadowDistance )
        {
          return;
        }

        m_shadowDistance = value;

        // property changed
        NotifyPropertyChanged( "ShadowDistance" );

        UpdatePreviewWindow();

      }
    }
    #endregion


    #region Disabled Properties
    /// <summary>
    /// Gets and sets the Hatch color.
    /// </summary>
    [Browsable( true )]
    [Category( "Visual" )]
    [DisplayName( "Hatch Color" )]
    public IResourceColor HatchColor
    {
      get
      {
        if( HatchColorId.HasValue == false )
        {
          return null;
        }

        if( Sym3Project == null )
        {
          return null;
        }

        if( Sym3Project.Colors == null )
        {
          return null;
        }


        return Sym3Project.Colors.GetById( HatchColorId.Value ) as IResourceColor;
      }
      set
      {
        // Hatch colour uses the same sequence. Unlike most neighbouring properties, HatchColor and
        // HatchStyle carry no Sym3Templatable attribute.
        if( HatchColor != null )
        {
          HatchColor.PropertyChanged -= HatchColor_PropertyChanged;
        }


        if( value == null )
        {
          HatchColorId = null;
        }
        else
        {
          HatchColorId = value.Id;
        }

        // property changed
        NotifyPropertyChanged( "HatchColor" );

        UpdatePreviewWindow();

        if( HatchColor != null )
        {
          HatchColor.PropertyChanged += HatchColor_PropertyChanged;
        }
      }
    }

    [Browsable( true )]
    [Category( "Visual" )]
    [DisplayName( "Hatch Style" )]
    public ControlHatchStyle HatchStyle
    {
      get
      {
        return m_hatchStyle;
      }
      set
      {
        if( value == m_hatchStyle )
        {
          return;
        }

        m_hatchStyle = value;

        // property changed
        NotifyPropertyChanged( "HatchStyle" );

        UpdatePreviewWindow();

      }
    }
    #endregion



    #region text

    [Browsable( true )]
    [Category( "Visual" )]
    [DisplayName( "Font Family" )]
    [Sym3Templatable( true )]
    public string FontFamily
    {
      get
      {
        return m_FontFamily;
      }
      set
      {
        // A string == compares by value, so assigning an equal family name held in a different
        // string instance is still ignored.
        if( value == m_FontFamily )
        {
          return;
        }

        m_FontFamily = value;

        // property changed
        NotifyPropertyChanged( "FontFamily" );

        UpdatePreviewWindow();

      }
    }

    [Browsable( true )]
    [Category( "Visual" )]
    [DisplayName( "Font Size" )]
    [Sym3Templatable( true )]
    public uint FontSize
    {
      get
      {
        return m_FontSize;
      }
      set
      {
        if( value == m_FontSize )
        {
          return;
        }

        m_FontSize = value;

        // property changed
        NotifyPropertyChanged( "FontSize" );

        UpdatePreviewWindow();

      }
    }


    [Browsable( true )]
    [Category( "Visual" )]
    [DisplayName( "Font Style" )]
    [Sym3Templatable( true )]
    public FontStyle FontStyle
    {
      get
      {
        return m_FontStyle;
      }
      set
      {
        if( value == m_FontStyle )
        {
          return;
        }

        m_FontStyle = value;

        // property changed
        NotifyPropertyChanged( "FontStyle" );

        UpdatePreviewWindow();

      }
    }


    [Browsable( true )]
    [Category( "Visual" )]
    [DisplayName( "Font Alignment" )]
    [Sym3Templatable( true )]
    public HorizontalAlignment FontAlignment
    {
      get
      {
        return m_FontAlignment;
      }
      set
      {
        if( value == m_FontAlignment )
        {
          return;
        }

        m_FontAlignment = value;

        // property changed
        NotifyPropertyChanged( "FontAlignment" );

        UpdatePreviewWindow();

      }
    }


    /// <summary>
    /// Gets and sets the font color.
    /// </summary>
    [Browsable( true )]
    [Category( "Visual" )]
    [DisplayName( "Font Color" )]
    [Sym3Bindable( true )]
    [Sym3Templatable( true )]
    public virtual IResourceColor FontColor
    {
      get
      {
        if( FontColorId.HasValue == false )
        {
          return null;
        }

        if( Sym3Project == null )
        {
          return null;
        }

        if( Sym3Project.Colors == null )
        {
          return null;
        }


        return Sym3Project.Colors.GetById( FontColorId.Value ) as IResourceColor;
      }
      set
      {
        // FontColor is virtual, so these reads of FontColor dispatch to a derived override when
        // one exists, both in this setter and in Clone.
        if( FontColor != null )
        {
          FontColor.PropertyChanged -= FontColor_PropertyChanged;
        }


        if( value == null )
        {
          FontColorId = null;
        }
        else
        {
          FontColorId = value.Id;
        }

        // property changed
        NotifyPropertyChanged( "FontColor" );

        UpdatePreviewWindow();

        if( FontColor != null )
        {
          FontColor.PropertyChanged += FontColor_PropertyChanged;
        }
      }
    }

    /// <summary>
    /// The same Id-backed storage as the background and border Ids; each is persisted by
    /// ToXmlString and restored by FromXmlString.
    /// </summary>
    public Guid? ShadowColorId { get; set; }

    public Guid? HatchColorId { get; set; }

    public Guid? FontColorId { get; set; }
    #endregion text




    #region Xml Functions
    public override void FromXmlString( string xmlText )
    {
      // Both wrappers build a helper and make a virtual call to the helper overload, so parsing
      // logic lives in one place.
      IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper( xmlText );
      FromXmlString( helper );
    }

    public override void FromXmlString( XElement rootElement )
    {
      IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper( rootElement );
      FromXmlString( helper );
    }

    /// <summary>
    /// Each element is read only if present, so older or partial XML leaves the current values in
    /// place instead of clearing them.
    /// </summary>
    public override void FromXmlString( IToolXmlToObjectHelper helper )
    {
      // Backwards compatibility with older format where there is only a single background color
      if( helper.Exists( "BackgroundColorId" ) )
      {
        // The legacy single colour fills both ends. This branch runs before the newer elements are
        // read, so they win. With BackgroundColorId=G1 and BackgroundColorEndId=G2, the start ends
        // as G1 and the end as G2.
        BackgroundColorStartId = helper.GetGuid( "BackgroundColorId" );
        BackgroundColorEndId = BackgroundColorStartId;
      }


      // Corner Radius
      if( helper.Exists( "Radius" ) )
      {
        // Writes the field, not the property, so loading raises no notifications and no preview
        // updates. Colour subscriptions are attached only by the setters, not here.
        m_radius = helper.GetUInteger( "Radius" );
      }

      // BackgroundColorStart
      if( helper.Exists( "BackgroundColorStartId" ) )
      {
        BackgroundColorStartId = helper.GetGuid( "BackgroundColorStartId" );
      }

      // BackgroundColorEnd
      if( helper.Exists( "BackgroundColorEndId" ) )
      {
        BackgroundColorEndId = helper.GetGuid( "BackgroundColorEndId" );
      }

      // BackgroundImage
      if( helper.Exists( "BackgroundImageId" ) )
      {
        BackgroundImageId = helper.GetGuid( "BackgroundImageId" );
      }

      // GradientMode
      if( helper.Exists( "GradientMode" ) )
      {
        // An integer cast to an enum is not range-checked, so a stored number outside the defined
        // members is kept as it is.
        m_gradientMode = (ControlGradientStyle)helper.GetInteger( "GradientMode" );
      }

      // BackgroundImageWrapMode
      if( helper.Exists( "BackgroundImageLayout" ) )
      {
        // The element name is BackgroundImageLayout, not the property name; ToXmlString uses the
        // same name, which keeps the round trip consistent.
        m_backImageWrapMode = (ControlImageWrapMode)helper.GetInteger( "BackgroundImageLayout" );
      }

      // BorderColor
      if( helper.Exists( "BorderColorId" ) )
      {
        BorderColorId = helper.GetGuid( "BorderColorId" );
      }

      // BorderWidth
      if( helper.Exists( "BorderWidth" ) )
      {
        m_borderWidth = helper.GetUInteger( "BorderWidth" );
      }

      // BorderStyle
      if( helper.Exists( "BorderStyle" ) )
      {
        m_borderStyle = (ControlBorderStyle)helper.GetInteger( "BorderStyle" );
      }

      // ShadowColor
      if( helper.Exists( "ShadowColorId" ) )
      {
        ShadowColorId = helper.GetGuid( "ShadowColorId" );
      }

      // ShadowDistance
      if( helper.Exists( "ShadowDistance" ) )
      {
        m_shadowDistance = helper.GetUInteger( "ShadowDistance" );
      }

      // HatchColor
      if( helper.Exists( "HatchColorId" ) )
      {
        HatchColorId = helper.GetGuid( "HatchColorId" );
      }

      // HatchStyle
      if( helper.Exists( "HatchStyle" ) )
      {
        m_hatchStyle = (ControlHatchStyle)helper.GetInteger( "HatchStyle" );
      }

      // FontFamily
      if( helper.Exists( "FontFamily" ) )
      {
        // The family name is taken as stored; an empty or unknown name is not checked here.
        m_FontFamily = helper.GetString( "FontFamily" );
      }

      // FontSize
      if( helper.Exists( "FontSize" ) )
      {
        m_FontSize = helper.GetUInteger( "FontSize" );
      }

      // FontStyle
      if( helper.Exists( "FontStyle" ) )
      {
        m_FontStyle = (FontStyle)helper.GetInteger( "FontStyle" );
      }

      // FontAlignment
      if( helper.Exists( "FontAlignment" ) )
      {
        m_FontAlignment = (HorizontalAlignment)helper.GetInteger( "FontAlignment" );
      }

      // FontColor
      if( helper.Exists( "FontColorId" ) )
      {
        FontColorId = helper.GetGuid( "FontColorId" );
      }
      // The base reads its elements after this class has read its own, so the order of restoration
      // is subclass first, then base.
      base.FromXmlString( helper );
    }



    /// <summary>
    /// Converts the ToolBase to a Xml string
    /// </summary>
    /// <returns>XmlString</returns>
    public override string ToXmlString()
    {
      // Constructed without a type name, unlike the form that takes TypeName.
      ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper();

      // The base output is placed first, and this class's elements follow it.
      helper.AddString( base.ToXmlString() );
      helper.AddElement( "Radius", Radius );
      helper.AddElement( "BackgroundColorStartId", BackgroundColorStartId );
      helper.AddElement( "BackgroundColorEndId", BackgroundColorEndId );
      helper.AddElement( "BackgroundImageId", BackgroundImageId );
      // Enums are written as integers so that FromXmlString can read them back with GetInteger and
      // a cast.
      helper.AddElement( "GradientMode", (int)GradientMode );
      helper.AddElement( "BackgroundImageLayout", (int)BackgroundImageWrapMode );

      helper.AddElement( "BorderColorId", BorderColorId );
      helper.AddElement( "BorderWidth", BorderWidth );
      helper.AddElement( "BorderStyle", (int)BorderStyle );

      helper.AddElement( "ShadowColorId", ShadowColorId );
      helper.AddElement( "ShadowDistance", ShadowDistance );

      helper.AddElement( "HatchColorId", HatchColorId );
      helper.AddElement( "HatchStyle", (int)HatchStyle );

      helper.AddElement( "FontFamily", FontFamily );
      helper.AddElement( "FontSize", FontSize );
      helper.AddElement( "FontStyle", (int)FontStyle );
      helper.AddElement( "FontAlignment", (int)FontAlignment );
      helper.AddElement( "FontColorId", FontColorId );
      return helper.ToString();
    }
    #endregion

    /// <SUMMARY>handles the background color having its property changed</SUMMARY>
    private void BackgroundColorStart_PropertyChanged( object sender, PropertyChangedEventArgs e )
    {
      // Changes to ActiveColor are not forwarded; any other property change on the colour resource
      // is reported as a change of BackgroundColorStart.
      if( e.PropertyName == "ActiveColor" )
      {
        return;
      }

      NotifyPropertyChanged( "BackgroundColorStart" );
    }

    /// <SUMMARY>handles the background color having its property changed</SUMMARY>
    private void BackgroundColorEnd_PropertyChanged( object sender, PropertyChangedEventArgs e )
    {
      if( e.PropertyName == "ActiveColor" )
      {
        return;
      }

      NotifyPropertyChanged( "BackgroundColorEnd" );
    }

    /// <SUMMARY>handles the border color having its property changed</SUMMARY>
    private void BorderColor_PropertyChanged( object sender, PropertyChangedEventArgs e )
    {
      if( e.PropertyName == "ActiveColor" )
      {
        return;
      }

      NotifyPropertyChanged( "BorderColor" );
    }

    /// <SUMMARY>handles the shadow color having its property changed</SUMMARY>
    private void ShadowColor_PropertyChanged( object sender, PropertyChangedEventArgs e )
    {
      if( e.PropertyName == "ActiveColor" )
      {
        return;
      }

      NotifyPropertyChanged( "ShadowColor" );
    }

    /// <SUMMARY>handles the hatch color having its property changed</SUMMARY>
    private void HatchColor_PropertyChanged( object sender, PropertyChangedEventArgs e )
    {
      if( e.PropertyName == "ActiveColor" )
      {
        return;
      }

      NotifyPropertyChanged( "HatchColor" );
    }

    private void FontColor_PropertyChanged( object sender, PropertyChangedEventArgs e )
    {
      if( e.PropertyName == "ActiveColor" )
      {
        return;
      }

      NotifyPropertyChanged( "FontColor" );
    }

    /// <SUMMARY>handles the background image having its property changed</SUMMARY>
    private void BackgroundImage_PropertyChanged( object sender, PropertyChangedEventArgs e )
    {
      // Unlike the colour handlers, there is no property-name filter, so every change on the image
      // resource is forwarded.
      NotifyPropertyChanged( "BackgroundImage" );
    }
  }
}
