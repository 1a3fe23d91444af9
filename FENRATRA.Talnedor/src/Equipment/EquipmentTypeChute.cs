/*
 * Defines the chute equipment type. It reports the type name "Chute" and its chute icons at both
 * sizes. Construction, XML handling and all other behaviour are left to EquipmentTypeStandard.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using FENRATRA;
using FENRATRA.Attributes;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Attributes;
using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.Properties;

namespace FENRATRA.Talnedor.Equipment
{
    using FENRATRA.Talnedor.Properties; // before the namespace FENRATRA.Resources
	public class EquipmentTypeChute : EquipmentTypeStandard, IEquipmentTypeChute
	{
		public EquipmentTypeChute(IBaseProject project, Type type, Assembly assembly)
			: base(project, type, assembly) { }

		public override string TypeName
		{
			get { return "Chute"; }
		}

		public override object Image16
		{
			get { return Resources.Equipment_Chute_16; }
		}

		public override object Image32
		{
			get { return Resources.Equipment_Chute_32; }
		}
	}
}
