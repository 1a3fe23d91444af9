/*
 * Defines the composite equipment type and overrides only the two icons, reusing the images shown
 * by Composite equipment. The type name and all other behaviour, including XML handling, are
 * inherited from EquipmentTypeStandard.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using FENRATRA;
using FENRATRA.Attributes;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.Properties;
using FENRATRA.Talnedor.Attributes;

namespace FENRATRA.Talnedor.Equipment
{
    using FENRATRA.Talnedor.Properties; // before the namespace FENRATRA.Resources
	public class EquipmentTypeComposite : EquipmentTypeStandard, IEquipmentTypeComposite
	{
		public EquipmentTypeComposite(IBaseProject project, Type type, Assembly assembly)
			: base(project, type, assembly) { }

		#region --- IBaseObject ---

		public override object Image16
		{
			get { return Resources.Equipment_Composite_16; }
		}

		public override object Image32
		{
			get { return Resources.Equipment_Composite_32; }
		}

		#endregion
	}
}
