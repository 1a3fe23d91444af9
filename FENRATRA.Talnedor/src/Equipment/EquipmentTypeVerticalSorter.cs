/*
 * Supplies the fixed metadata for the vertical sorter equipment type: its type name and its 16 and
 * 32 pixel images from the resource class, all hidden from property grids by Browsable(false).
 */
using FENRATRA.Talnedor.Properties;
using System;
using System.ComponentModel;
using System.Reflection;

namespace FENRATRA.Talnedor.Equipment
{
    using FENRATRA.Talnedor.Properties; // before the namespace FENRATRA.Resources
  public class EquipmentTypeVerticalSorter : EquipmentTypeStandard, IEquipmentTypeVerticalSorter
  {
    public EquipmentTypeVerticalSorter(IBaseProject project, Type type, Assembly assembly)
      : base(project, type, assembly)
    {

    }


    /// <summary>
    /// The constant string is returned on every read, so each instance of this equipment type
    /// reports the same name.
    /// </summary>
    [Browsable(false)]
    public override string TypeName
    {
      get
      {
        return "VerticalSorter";
      }
    }

    [Category("Appearance"), DisplayName("Image16"), Browsable(false)]
    public override object Image16
    {
      get
      {
        return Resources.Equipment_VerticalSorter_16;
      }
    }

    [Browsable(false)]
    public override object Image32
    {
      get
      {
        return Resources.Equipment_VerticalSorter_32;
      }
    }

  }
}
