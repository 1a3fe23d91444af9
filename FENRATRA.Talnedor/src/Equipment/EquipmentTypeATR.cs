/*
 * Defines the ATR equipment type. It reports the type name "ATR" and supplies the barcode-scanner
 * icons at both sizes. Construction and every other behaviour come from EquipmentTypeStandard.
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
	public class EquipmentTypeATR : EquipmentTypeStandard, IEquipmentTypeATR
	{
		public EquipmentTypeATR(IBaseProject project, Type type, Assembly assembly)
			: base(project, type, assembly) { }

		public override string TypeName
		{
			get { return "ATR"; }
		}

		public override object Image16
		{
			get { return Resources.Equipment_BarcodeScanner_16; }
		}

		public override object Image32
		{
			get { return Resources.Equipment_BarcodeScanner_32; }
		}
	}
}
