namespace FENRATRA.Talnedor
{
  using System.Collections.Generic;

  using FENRATRA.Talnedor.Converters;
  using FENRATRA.Attributes;

  /// <summary>
  /// Manages layer objects.
  /// </summary>
  [Sym3Explorable(true)]
  public class LayerManager : Sym3BaseManagerCollection, ILayerManager
  {
    #region Constructors

    /// <summary>
    /// Creates an instance.
    /// </summary>
    /// <param name="project">Owner project.</param>
    public LayerManager(IBaseProject project) : base(project)
    {
    }

    #endregion Constructors

    #region Protected Overrides

    /// <summary>
    /// Initialize the converters.
    /// </summary>
    protected override void InitConverters()
    {
      // Versions 0 and 1 both use the version-0 converter, so files saved as version 1 are read
      // with the same layout as version 0.
      this.Converters.Add(0, new ConverterLayersV0());
      this.Converters.Add(1, new ConverterLayersV0());
    }
    /// <summary>
    /// Returns the path to the default/main file the managed object is stored in.
    /// </summary>
    public override string CompoundFilePath
    {
      get
      {
        return "Layers.xml";
      }
    }
    /// <summary>
    /// Returns the name of the main node inside the compound file.
    /// </summary>
    public override string CompoundFileMainNode
    {
      get
      {
        return "Layers";
      }
    }
    /// <summary>
    /// Returns the base name of the object managed by the manager.
    /// </summary>
    public override string ObjectBaseName
    {
      get
      {
        return "Layer";
      }
    }

    /// <summary>
    /// Gets the name of the manager.
    /// </summary>
    public override string DisplayName { get { return "Layers"; } }

    /// <summary>
    /// Creates a new object.
    /// </summary>
    /// <returns>The object.</returns>
    protected override IBaseObject NewObject()
    {
      // A negative id means every id from 0 to MAX_LAYERS is taken; the caller then gets null
      // instead of a layer.
      int newId = GenerateLayerId();
      // Check if we reached the max number of layers.
      if (newId < 0)
      {
        return null;
      }

      return new Layer(baseProject) { Identifier = (uint)newId };
    }

    /// <summary>
    /// Creates a new object initialized from the corresponding Xml.
    /// </summary>
    /// <returns>The object.</returns>
    protected override IBaseObject NewObjectFromXml(string xml)
    {
      int newId = GenerateLayerId();
      // Check if we reached the max number of layers.
      if (newId < 0)
      {
        return null;
      }

      // The id is assigned after construction, so any identifier read from the xml is replaced by
      // a fresh one.
      return new Layer(baseProject, xml) { Identifier = (uint)newId };
    }

    #endregion Protected Overrides

    protected override int LoadLastVersion(ref ICompoundFile compoundFile, ObjectReadCallback callBack, ref List<string> errorList)
    {
      // The Background layer is ensured after the base load, so projects saved without it still
      // get one, and the returned count includes it.
      int result = base.LoadLastVersion(ref compoundFile, callBack, ref errorList);

      // Backwards compatiblity: Add Background layer if not present
      if (this.Get("Background") == null)
      {
        this.New("Background");
        result++;
      }

      return result;
    }

    protected override IBaseObject Duplicate(string xml)
    {
      // We need another way to copy so that we gen a new identifier to the duplicate
      var layerCopy = base.Duplicate(xml) as Layer;
      // Only reassigns when another layer already holds the copied identifier; a cast failure here
      // leaves layerCopy null and throws.
      if (IsLayerIdentifierSet(layerCopy.Identifier, layerCopy))
      {
        layerCopy.Identifier = (uint)GenerateLayerId();
      }

      return layerCopy;
    }

    #region Public Methods

    /// <summary>
    /// Set to int.MaxValue, so the loop condition Id &lt;= MAX_LAYERS is always true for an int;
    /// the loop ends only by returning a free id.
    /// </summary>
    public static int MAX_LAYERS = 2147483647;

    /// <summary>
    /// Generate a Internal Layer Identifier.        
    /// </summary>
    public int GenerateLayerId()
    {
      // Returns the lowest unused identifier. For example, with layers holding 0, 1 and 3 it
      // returns 2. Each candidate rescans all layers, so the cost grows with the square of the
      // layer count.
      int Id = 0;
      while (Id <= MAX_LAYERS)
      {
        bool isAlreadyPresent = false;

        foreach (Layer part in m_objects)
        {
          if (part.Identifier == Id)
          {
            isAlreadyPresent = true;
            break;
          }
        }

        if (isAlreadyPresent)
        {
          ++Id;
        }
        else
        {
          return Id;
        }
      }

      return -1;
    }

    /// <summary>
    /// Returns a Layer by its LayerId.
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public ILayer GetByInternalId(int id)
    {
      // Matches on LayerId, not on Identifier; null entries are skipped.
      foreach (ILayer layer in m_objects)
      {
        if (layer != null && layer.LayerId == id)
          return layer;
      }

      return null;
    }

    /// <summary>Removes every layer; a removing handler may cancel it.</summary>
    public void RemoveAll()
    {
      RemoveMultiple(new List<IBaseObject>(m_objects));
    }
    #endregion Public Methods

    /// <summary>
    /// Determines if a layer id is already used by a layer in the project, excluding a particular layer.
    /// </summary>
    /// <param name="value">The value to test.</param>
    /// <param name="excluding">The excluded layer.</param>
    /// <returns>True if it is set.</returns>
    public bool IsLayerIdentifierSet(uint value, Layer excluding)
    {
      // Passing the layer being edited as excluding lets it keep its own identifier without
      // counting as a clash.
      foreach (Layer layer in this.Objects)
      {
        if (layer == excluding)
        {
          continue;
        }
        if (layer.Identifier == value)
        {
          return true;
        }
      }
      return false;
    }
  }
}
