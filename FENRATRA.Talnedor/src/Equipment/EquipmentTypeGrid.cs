namespace FENRATRA.Talnedor.Equipment
{
  using System;
  using FENRATRA.Talnedor.Properties;

  /// <summary>
  /// Class EquipmentTypeGrid
  /// </summary>
  public class EquipmentTypeGrid : EquipmentTypeStandard, IEquipmentTypeGrid
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="EquipmentTypeGrid" /> class.
    /// </summary>
    /// <param name="project">The talnedor project.</param>
    /// <param name="type">The type.</param>
    /// <param name="assembly">The assembly.</param>
    public EquipmentTypeGrid(IBaseProject project, Type type, System.Reflection.Assembly assembly) : base(project, type, assembly)
    {
    }

    #endregion

    #region Override Properties

    /// <summary>
    /// Gets the 16 x 16 icon for the Grid.
    /// </summary>
    /// <value>The image.</value>
    public override object Image16
    {
      get { return Resources.Equipment_Grid_16; }
    }

    /// <summary>
    /// Gets the 32 x 32 icon for the Grid.
    /// </summary>
    /// <value>The image.</value>
    public override object Image32
    {
      get { return Resources.Equipment_Grid_32; }
    }
    #endregion
  }
}
