/*
 * Describes the high-speed diverter equipment type: construction passes straight through to
 * EquipmentTypeStandard, and only the fixed type name and the Image16 and Image32 icons are
 * overridden.
 */
using System;
using System.Windows.Media.Media3D;
using System.Reflection;
using System.Windows;
using FENRATRA.Talnedor.Attributes;
using FENRATRA.Talnedor.Properties;

namespace FENRATRA.Talnedor.Equipment
{
    using FENRATRA.Talnedor.Properties; // before the namespace FENRATRA.Resources
    public class EquipmentTypeHighSpeedDiverter : EquipmentTypeStandard, IEquipmentTypeHighSpeedDiverter
    {
        public EquipmentTypeHighSpeedDiverter(IBaseProject project, Type type, Assembly assembly)
            : base(project, type, assembly)
        {

        }

        public override string TypeName
        {
            // The same literal is returned on every call, whatever project, type or assembly was
            // passed to the constructor.
            get { return "HighSpeedDiverter"; }
        }

        public override object Image16
        {
            get
            {
                // Points at the Equipment_Diverter resources rather than a separate image set, so
                // this type shows the diverter icons.
                return Resources.Equipment_Diverter_16;
            }
        }

        public override object Image32
        {
            get
            {
                return Resources.Equipment_Diverter_32;
            }
        }
    }
}
