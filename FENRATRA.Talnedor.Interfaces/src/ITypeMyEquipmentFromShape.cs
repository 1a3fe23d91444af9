using System;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// CAD MyEquipmentType interface.
    /// </summary>
    // Note that this type of MyEquipmentType only supports a single Shape
    // MyEquipmentType don¡t support more than one Shape, since TCHart
    // don't allow that much copys of a Shape.
    public interface ITypeMyEquipmentFromShape : ITypeMyEquipment, IUserModel
    {
        /// <summary>
        /// Raised when the color of a shape part changes. Refresh is called from the export path to
        /// apply the current color.
        /// </summary>
        event EventHandler PartColorChanged;

        // Called by export mechanism to refresh shape color.
        void Refresh();
    }
}
