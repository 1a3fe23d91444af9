using System;
using System.Reflection;
using FENRATRA.Talnedor.Properties;

namespace FENRATRA.Talnedor.Equipment
{
    using FENRATRA.Talnedor.Properties; // before the namespace FENRATRA.Resources
    /// <summary>
    /// Photo-eye sensor equipment type. Only the type name and the toolbox icons differ from the
    /// standard type.
    /// </summary>
    public class EquipmentTypePESensor : EquipmentTypeStandard, IEquipmentTypePESensor
    {
        public EquipmentTypePESensor(IBaseProject project, Type type, Assembly assembly) :
        base(project, type,  assembly)
        {
        }
        /// <summary> ComponentTypeName accessor</summary>
        /// <value>
        ///  The name of the Component type.
        /// </value>
        public override string TypeName
        {
            get
            {
                // Fixed key for this type. Changing it affects anything that looks the type up by
                // this name.
                return "PESensor";
            }
        }

        /// <summary>
        /// Gets the image 16.
        /// </summary>
        /// <value>
        /// The image 16.
        /// </value>
        public override object Image16
        {
            get
            {
                return Resources.Equipment_PESensor_16;
            }
        }

        /// <summary>
        /// Gets the image 32.
        /// </summary>
        /// <value>
        /// The image 32.
        /// </value>
        public override object Image32
        {
            get
            {
                return Resources.Equipment_PESensor_32;
            }
        }
    }
    /// <summary>
    /// Equipment type for the polyline. Only the type name and the icons differ from the standard
    /// type.
    /// </summary>
    public class EquipmentTypePolyline : EquipmentTypeStandard, IEquipmentTypePolyline
    {
        public EquipmentTypePolyline(IBaseProject project, Type type, Assembly assembly) :
        base(project, type, assembly)
        {
        }
        /// <summary> ComponentTypeName accessor</summary>
        /// <value>
        ///  The name of the Component type.
        /// </value>
        public override string TypeName
        {
            get
            {
                // Matches Polyline.TYPE_NAME, so the type and its instances report the same name.
                return "Polyline";
            }
        }

        /// <summary>
        /// Gets the image 16.
        /// </summary>
        /// <value>
        /// The image 16.
        /// </value>
        public override object Image16
        {
            get
            {
                return Resources.Equipment_Polyline_16;
            }
        }

        /// <summary>
        /// Gets the image 32.
        /// </summary>
        /// <value>
        /// The image 32.
        /// </value>
        public override object Image32
        {
            get
            {
                return Resources.Equipment_Polyline_32;
            }
        }
    }
}
