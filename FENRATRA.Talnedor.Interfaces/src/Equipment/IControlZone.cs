using System;
using System.Xml.Linq;
using FENRATRA.Talnedor.ControlsUI;

namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// Storable zone record rather than equipment, held by IConveyorController.ControlZones.
    /// ParentId is a Guid, not an object reference. Equipment and PESensor are IBaseEquipment
    /// references. Order and DelayTime are ushort, 0 to 65535. Status is get-only. MaxSpeed and
    /// Speed are separate doubles with no bound or ordering enforced here. Three FromFileXmlString
    /// overloads read from a string, an XElement or a helper. ToFileXmlString writes the string
    /// form, so all four need to agree on members. Compare returns an ICompareResult.
    /// </summary>
    public interface IControlZone : IStorable
    {
        #region ConveyorContext Properties
        /// <summary>
        /// Gets or sets the equipment.
        /// </summary>
        IBaseEquipment Equipment { get; set; }
        /// <summary>
        /// Gets or sets the eye.
        /// </summary>
        IBaseEquipment PESensor { get; set; }
        /// <summary>
        /// Gets or sets the order.
        /// </summary>
        ushort Order { get; set; }
        /// <summary>
        /// Gets or sets the type of the operation mode.
        /// </summary>
        OperationMode OperationMode { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [disable arrive timeout].
        /// </summary>
        bool DisableArriveTimeout { get; set; }
        /// <summary>
        /// Gets or sets the delay time.
        /// </summary>
        ushort DelayTime { get; set; }
        /// <summary>
        /// Gets the status.
        /// </summary>
        Status Status { get; }
        /// <summary>
        /// Gets or sets a value indicating whether [accumulate].
        /// </summary>
        bool Accumulate { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="IControlZone"/> is running.
        /// </summary>
        bool Running { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [is reverse].
        /// </summary>
        bool IsReverse { get; set; }
        /// <summary>
        /// Gets or sets the maximum speed.
        /// </summary>
        double MaxSpeed { get; set; }
        /// <summary>
        /// Gets or sets the speed.
        /// </summary>
        double Speed { get; set; }
        /// <summary>
        /// Gets or sets the acceleration.
        /// </summary>
        double Acceleration { get; set; }
        /// <summary>
        /// Gets or sets the deceleration.
        /// </summary>
        double Deceleration { get; set; }

        /// <summary>
        /// Gets or Sets the parent id.
        /// </summary>
        Guid ParentId { get; set; }
        #endregion

        #region FileExchangeMethods
        /// <summary>
        /// Returns the calculation result between the base object and a given object.
        /// </summary>
        /// <param name="rightControlZone">Zone to compare with.</param>
        /// <returns>Calculation result if objects are the equal.</returns>
        ICompareResult Compare(IControlZone rightControlZone);

        /// <summary>
        /// "Exports" data from <paramref name="xml"/> string for the object
        /// as enablemanet for cloning a tool from a stored data object.
        /// </summary>
        /// <param name="xml">Xml serialized data string holding copy data.</param>
        void FromFileXmlString(string xml);
        /// <summary>
        /// "Exports" data from <paramref name="root"/> XElement for the object
        /// as enablemanet for cloning a tool from a stored data object.
        /// </summary>
        /// <param name="root">Xml serialized data element for internal usage from cloning.</param>
        void FromFileXmlString(XElement root);
        /// <summary>
        /// "Exports" data from <paramref name="helper"/> helper object for the object
        /// as enablemanet for cloning a tool from a stored data object.
        /// </summary>
        /// <param name="helper">Xml serialized data element for accessing properties as key/value directly.</param>
        void FromFileXmlString(IToolXmlToObjectHelper helper);
        /// <summary>
        /// Serializes the object data for path persistance.
        /// </summary>
        /// <returns>Serialized value as Xml string.</returns>
        string ToFileXmlString();
        #endregion
    }
}
