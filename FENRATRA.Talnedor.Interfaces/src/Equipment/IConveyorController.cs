using System;
using System.Collections.ObjectModel;
using FENRATRA.Talnedor.ControlsUI;

namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// Uses UpstreamConnection and DownstreamConnection instead of the ConnectionSource and
    /// ConnectionDestination names the other equipment uses. ControlZones can be replaced as a
    /// whole. Each IControlZone carries its own Order and ParentId.
    /// </summary>
    public interface IConveyorController : IBaseEquipment, ISplitableBaseObject, IServerLiveValueUpdate
    {
        #region String ConveyorController Properties        
        /// <summary>
        /// Gets or sets the upstream connection.
        /// </summary>
        IBaseEquipment UpstreamConnection { get; set; }
        /// <summary>
        /// Gets or sets the downstream connection.
        /// </summary>
        IBaseEquipment DownstreamConnection { get; set; }
        /// <summary>
        /// Gets or sets the length.
        /// </summary>
        double Length { get; set; }
        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        double Width { get; set; }
        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        double Height { get; set; }
        /// <summary>
        /// Gets the zones.
        /// </summary>
        ObservableCollection<IControlZone> ControlZones { get; set; }
        #endregion
    }
}
