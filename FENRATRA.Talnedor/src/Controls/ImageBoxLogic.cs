using System;
using System.ComponentModel;
using System.Xml.Linq;
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Attributes;
using FENRATRA.Talnedor.Properties;


namespace FENRATRA.Talnedor.Controls
{
    using FENRATRA.Talnedor.Properties; // before the namespace FENRATRA.Resources
  /// <summary>
  /// Picture element that shows one image from the project's image library. Only the image's id is
  /// stored, and the image is looked up from the library on every read.
  /// </summary>
  [Sym3Control( TYPE_NAME, DISPLAY_NAME, "ImageComponentImageBox16", "ImageComponentImageBox32" )]
  [Sym3Templatable]
  [Sym3Toolbox]
  public class ImageBoxLogic : ControlLogic, IControlImageBox
  {
    #region static fields/properties
    /// <summary>
    /// Unique identifier for this type of control.
    /// </summary>
    public const string TYPE_NAME = "ControlImageBox";

    public const string DISPLAY_NAME = "Image Box";
    #endregion


    #region constructor / init
    public ImageBoxLogic( IBaseProject project, IWindow window ) : base( project, window )
    {
      // New image boxes start at 16 by 16, replacing whatever size the base constructor set.
      m_width = 16;
      m_height = 16;
    }
    #endregion
  #region abstract properties

    /// <summary>
    /// Returns the name of the ToolBase in string format.  
    /// </summary>
    public override string TypeName
    {
      get
      {
        return TYPE_NAME;
      }
    }

    /// <summary>
    /// Friendly display name
    /// </summary>
    public override string DisplayTypeName
    {
      get
      {
        return DISPLAY_NAME;
      }
    }

    /// <summary>Gets the embedded 32bit image.</summary>
    /// <value>The embedded 32bit image.</value>
    public override object Image32
    {
      get
      {
        return Resources.ImageComponentImageBox32;
      }
    }

    /// <summary>Gets the embedded 16bit image.</summary>
    /// <value>The embedded 16bit image.</value>
    public override object Image16
    {
      get
      {
        return Resources.ImageComponentImageBox32;
      }
    }
    #endregion


    #region Clone / dispose methods
    protected override void Clone( IControlLogic sourceComponent )
    {
      // Shared settings are copied first, so a source that is not an image box still passes on its
      // base settings before the early return below.
      base.Clone( sourceComponent );

      // if we have a null pointer for our source component, bail because we have nothing left to do
      IControlImageBox sourceImageBox = sourceComponent as IControlImageBox;
      if( sourceImageBox == null )
      {
        return;
      }

      // Image
      if( sourceImageBox.ResourceImage != null )
      {
        // Only the id is copied, so both elements point at the same library image. A source with
        // no image leaves this element's current id unchanged.
        ResourceImageId = sourceImageBox.ResourceImage.Id;
      }
    }
    #endregion



    #region Resource Image

    /// <summary>
    /// Gets or sets the displayed image 
    /// </summary>
    [Browsable( true )]
    [Category( "Visual" )]
    [DisplayName( "Image" )]
    [Sym3Templatable( true )]
    public IResourceImage ResourceImage
    {
      get
      {
        // Yields null when no id is set or the project has no image library. It also yields null
        // when the lookup result is not an IResourceImage.
        if( ResourceImageId.HasValue == false )
        {
          return null;
        }

        if( Sym3Project.Images == null )
        {
          return null;
        }

        return Sym3Project.Images.GetById( ResourceImageId.Value ) as IResourceImage;
      }
      set
      {
        if( value == null )
        {
          ResourceImageId = null;
        }
        else
        {
          ResourceImageId = value.Id;
        }

        // property changed
        NotifyPropertyChanged( "ResourceImage" );

        // connect property changed
        if( ResourceImage != null )
        {
          // Resolved again through the getter, so the handler attaches to the library's instance
          // for the new id. Edits to that image then raise ResourceImage on this element.
          ResourceImage.PropertyChanged += ( s, e ) =>
          {
            NotifyPropertyChanged( "ResourceImage" );
          };
        }
      }
    }


    /// <summary>
    /// Persisted form of the image selection. It is hidden from the property grid, which shows
    /// ResourceImage instead.
    /// </summary>
    [Browsable( false )]
    [DisplayName( "Resource Image" )]
    [Sym3ExportImport]
    public Guid? ResourceImageId { get; set; }
    #endregion



    #region Xml Functions
    public override void FromXmlString( string xmlText )
    {
      IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper( xmlText );
      FromXmlString( helper );
    }

    public override void FromXmlString( XElement rootElement )
    {
      IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper( rootElement );
      FromXmlString( helper );
    }

    public override void FromXmlString( IToolXmlToObjectHelper helper )
    {
      // This type's own setting is read before the base class loads its settings.
      ResourceImageId = helper.GetGuid( "ResourceImageId" );

      base.FromXmlString( helper );
    }


    /// <summary>
    /// Converts the ToolBase to a Xml string
    /// </summary>
    /// <returns>XmlString</returns>
    public override string ToXmlString()
    {
      ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper( TypeName );

      helper.AddString( base.ToXmlString() );


      helper.AddElement( "ResourceImageId", ResourceImageId );


      return helper.ToString();
    }
    #endregion
  }
}
