namespace FENRATRA.Talnedor
{
  using System;

  using FENRATRA.Attributes;

  /// <summary>
  /// A dummy to make the FormManager happy.
  /// </summary>
  [Sym3Explorable(false)]
  public class LanguageManager : BaseManagerCollection, ILanguageManager
  {
    /// <summary>
    /// Languages are persisted in "Languages.xml" under the "Languages" node, and every new object
    /// is a plain Language.
    /// </summary>
    public LanguageManager(IBaseProject project) : base(project)
    {
    }

    /// <summary>
    /// Returns the path to the compound file that will serialize/deserialize the managed object.
    /// </summary>
    public override string CompoundFilePath
    {
      get
      {
        // This file name and the main node name together locate the data in the project file;
        // renaming either stops existing projects from loading their languages.
        return "Languages.xml";
      }
    }
    /// <summary>
    /// Returns the name of the main node inside the compound file.
    /// </summary>
    public override string CompoundFileMainNode
    {
      get
      {
        return "Languages";
      }
    }


    /// <summary>
    /// Gets the type of managed objects.
    /// </summary>
    public override Type ManagedObjectType
    {
      get
      {
        return typeof(Language);
      }
    }

    /// <summary>
    /// Get the name of the "instance" of the manager (ie 'Main Forms')
    /// </summary>
    public override string DisplayName { get { return "Languages"; } }

    /// <summary>
    /// Returns the base name of the object managed by the manager.
    /// </summary>
    public override string ObjectBaseName
    {
      get
      {
        return "Language";
      }
    }

    /// <summary>
    /// Returns the base display name of the object managed by the manager.
    /// </summary>
    public override string ObjectBaseDisplayName
    {
      get
      {
        return "Language";
      }
    }

    /// <summary>
    /// Called to clean-up any state in derived object correctly implementing the disposing pattern.
    /// </summary>
    protected override void ReleaseManagedResources()
    {
      base.ReleaseManagedResources();
    }

    /// <summary>
    /// Creates a new instance of the managed object.
    /// </summary>
    /// <returns>The new instance.</returns>
    protected override IBaseObject NewObject()
    {
      // Not given an identifier here, unlike layers.
      return new Language(baseProject);
    }
  }
}
