/*
 * Turns raw merge-comparison values into readable text for both sides of a compared property.
 * GetDisplayProps picks a helper by object type. Each helper checks the property name and, for
 * equipment, reads the identifier through reflection on the matching equipment class and looks it
 * up in its own project; for alarm priorities it takes the compared objects' own names. A true
 * result means at least one side resolved to non-empty text, so the caller shows these strings
 * instead of the raw values; on false both outputs are empty strings.
 */
using System.Linq;

namespace FENRATRA.Talnedor.UI.WPF.Merge
{
    public class PropertyDisplayHelper
    {
        /// <summary>
        /// Type names are compared case-sensitively against a fixed set of six; any other type
        /// returns false with both outputs empty.
        /// </summary>
        public static bool GetDisplayProps(ISym3Project leftProject,
                                           ISym3Project rightProject,
                                           IBaseObject leftObject,
                                           IBaseObject rightObject,
                                           string objectType,
                                           string propertyName,
                                           out string leftDisplay,
                                           out string rightDisplay)
        {
            // Both outputs are assigned up front because the default branch returns without
            // calling a helper, and out parameters must be set on every path.
            leftDisplay = "";
            rightDisplay = "";

            switch (objectType) 
            {
                case "Conveyor":

                    return GetConveyorProps(leftProject, rightProject, leftObject, rightObject, propertyName, out leftDisplay, out rightDisplay);
                case "Chute":

                    return GetChuteProps(leftProject, rightProject, leftObject, rightObject, propertyName, out leftDisplay, out rightDisplay);
                case "Diverter":

                    return GetDiverterProps(leftProject, rightProject, leftObject, rightObject, propertyName, out leftDisplay, out rightDisplay);
                case "CamPusher":

                    return GetCamPusherProps(leftProject, rightProject, leftObject, rightObject, propertyName, out leftDisplay, out rightDisplay);

                case "ShoeSorter":

                    return GetShoeSorterProps(leftProject, rightProject, leftObject, rightObject, propertyName, out leftDisplay, out rightDisplay);
                case "AlarmPriority":

                    return GetAlarmPriorityProps(leftProject, rightProject, leftObject, rightObject, propertyName, out leftDisplay, out rightDisplay);
                default:
                    {
                        return false;
                    }
            }
        }

        /// <summary>
        /// Device IO objects show their equipment name; any other object shows its Name.
        /// </summary>
        public static string GetReadableObjectName(IBaseObject obj)
        {
            if (obj is IDeviceIO)
            {
                return (obj as IDeviceIO).EquipmentName;
            }
            return obj.Name;
        }

        private static bool GetConveyorProps(ISym3Project leftProject, ISym3Project rightProject, IBaseObject leftObject, IBaseObject rightObject, string propertyName, out string leftDisplay, out string rightDisplay)
        {
            leftDisplay = "";
            rightDisplay = "";

            // Only the two connection identifiers are resolved; other properties fall through to
            // false, so the raw values stay on display.
            if (propertyName == "ConnectionSourceIdentifier" || propertyName == "ConnectionDestinationIdentifier")
            {
                // Each side is resolved in its own project, so the same identifier can map to
                // different names on the left and the right.
                leftDisplay = GetEquipmentNameFromIdentifier(leftProject, GetPropValue<FENRATRA.Talnedor.Equipment.Conveyor, long>(leftObject, propertyName));
                rightDisplay = GetEquipmentNameFromIdentifier(rightProject, GetPropValue<FENRATRA.Talnedor.Equipment.Conveyor, long>(rightObject, propertyName));
                // On a string, Any() is true when it has at least one character: left "" and right
                // "C12" gives true.
                return leftDisplay.Any() || rightDisplay.Any();
            }
            return false;
        }
        /// <summary>
        /// Same connection pair as conveyors, read through the Chute class.
        /// </summary>
        private static bool GetChuteProps(ISym3Project leftProject, ISym3Project rightProject, IBaseObject leftObject, IBaseObject rightObject, string propertyName, out string leftDisplay, out string rightDisplay)
        {
            leftDisplay = "";
            rightDisplay = "";

            if (propertyName == "ConnectionSourceIdentifier" || propertyName == "ConnectionDestinationIdentifier")
            {
                leftDisplay = GetEquipmentNameFromIdentifier(leftProject, GetPropValue<FENRATRA.Talnedor.Equipment.Chute, long>(leftObject, propertyName));
                rightDisplay = GetEquipmentNameFromIdentifier(rightProject, GetPropValue<FENRATRA.Talnedor.Equipment.Chute, long>(rightObject, propertyName));
                return leftDisplay.Any() || rightDisplay.Any();
            }
            return false;
        }

        /// <summary>
        /// Diverters have left and right connections, so four identifier properties are resolved
        /// here instead of two.
        /// </summary>
        private static bool GetDiverterProps(ISym3Project leftProject, ISym3Project rightProject, IBaseObject leftObject, IBaseObject rightObject, string propertyName, out string leftDisplay, out string rightDisplay)
        {
            leftDisplay = "";
            rightDisplay = "";

            if (propertyName == "ConnectionRightSourceIdentifier" ||
                propertyName == "ConnectionRightDestinationIdentifier" ||
                propertyName == "ConnectionLeftSourceIdentifier" ||
                propertyName == "ConnectionLeftDestinationIdentifier")
            {
                leftDisplay = GetEquipmentNameFromIdentifier(leftProject, GetPropValue<FENRATRA.Talnedor.Equipment.Diverter, long>(leftObject, propertyName));
                rightDisplay = GetEquipmentNameFromIdentifier(rightProject, GetPropValue<FENRATRA.Talnedor.Equipment.Diverter, long>(rightObject, propertyName));
                return leftDisplay.Any() || rightDisplay.Any();
            }
            return false;
        }

        /// <summary>
        /// Same connection pair, read through the CamPusher class.
        /// </summary>
        private static bool GetCamPusherProps(ISym3Project leftProject, ISym3Project rightProject, IBaseObject leftObject, IBaseObject rightObject, string propertyName, out string leftDisplay, out string rightDisplay)
        {
            leftDisplay = "";
            rightDisplay = "";

            if (propertyName == "ConnectionSourceIdentifier" || propertyName == "ConnectionDestinationIdentifier")
            {
                leftDisplay = GetEquipmentNameFromIdentifier(leftProject, GetPropValue<FENRATRA.Talnedor.Equipment.CamPusher, long>(leftObject, propertyName));
                rightDisplay = GetEquipmentNameFromIdentifier(rightProject, GetPropValue<FENRATRA.Talnedor.Equipment.CamPusher, long>(rightObject, propertyName));
                return leftDisplay.Any() || rightDisplay.Any();
            }
            return false;
        }

        /// <summary>
        /// Same connection pair, read through the ShoeSorter class.
        /// </summary>
        private static bool GetShoeSorterProps(ISym3Project leftProject, ISym3Project rightProject, IBaseObject leftObject, IBaseObject rightObject, string propertyName, out string leftDisplay, out string rightDisplay)
        {
            leftDisplay = "";
            rightDisplay = "";

            if (propertyName == "ConnectionSourceIdentifier" || propertyName == "ConnectionDestinationIdentifier")
            {
                leftDisplay = GetEquipmentNameFromIdentifier(leftProject, GetPropValue<FENRATRA.Talnedor.Equipment.ShoeSorter, long>(leftObject, propertyName));
                rightDisplay = GetEquipmentNameFromIdentifier(rightProject, GetPropValue<FENRATRA.Talnedor.Equipment.ShoeSorter, long>(rightObject, propertyName));
                return leftDisplay.Any() || rightDisplay.Any();
            }
            return false;
        }

        private static bool GetAlarmPriorityProps(ISym3Project leftProject, ISym3Project rightProject, IBaseObject leftObject, IBaseObject rightObject, string propertyName, out string leftDisplay, out string rightDisplay)
        {
            leftDisplay = "";
            rightDisplay = "";

            // For these four colour properties the display text is the Name of each compared
            // object read as IResourceColor, not a value read from the property.
            if (propertyName == "InActiveUnAcknowledgedColor" ||
                propertyName == "InActiveAcknowledgedColor" ||
                propertyName == "ActiveUnAcknowledgedColor" ||
                propertyName == "ActiveAcknowledgedColor")
            {
                leftDisplay = (leftObject as IResourceColor).Name;
                rightDisplay = (rightObject as IResourceColor).Name;
                return leftDisplay.Any() || rightDisplay.Any();
            }
            return false;
        }

        /// <summary>
        /// An identifier with no matching equipment gives an empty string, which counts as
        /// unresolved in the Any() checks.
        /// </summary>
        private static string GetEquipmentNameFromIdentifier(ISym3Project project, long identifier)
        {
            var Eqip = project.Equipment.GetByIdentifier(identifier);
            return Eqip?.Name ?? "";
        }

        /// <summary>
        /// propertyName must name a public instance property of T, and its boxed value must unbox
        /// to exactly R; every caller here reads a long.
        /// </summary>
        private static R GetPropValue<T, R>(IBaseObject sym3Object, string propertyName)
        {
            return (R)typeof(T).GetProperty(propertyName).GetValue(sym3Object);
        }
    }
}
