using System;
using FENRATRA.Talnedor.ControlsUI;

namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// Contract for a read point with only a source connection and no destination pair, unlike
    /// conveyors and chutes. SourcePESensor and LastReadSuccessful are get-only, so callers cannot
    /// assign them. ScanningTime, GoodReadRate and ReadMode are independent settings, and the
    /// contract puts no bound on them. OnlyScanUnidentified narrows which barcodes this point
    /// scans.
    /// </summary>
    public interface IATR : IBaseEquipment, ISplitableBaseObject, IServerLiveValueUpdate
    {
        #region String Reade Properties
        /// <summary>
        /// Gets or sets the connection source.
        /// </summary>
        IBaseEquipment ConnectionSource { get; set; }
        /// <summary>
        /// Gets or sets the connection source distance.
        /// </summary>
        double ConnectionSourceDistance { get; set; }
        /// <summary>
        /// Returns from ConnectionSource property of connected tool type object or the tool type itself, when the tool type is a potential source (override for special useage).
        /// </summary>
        IBaseEquipment SourcePESensor { get; }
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
        /// Gets or sets the scanning time.
        /// </summary>
        double ScanningTime { get; set; }
        /// <summary>
        /// Gets or sets the read mode.
        /// </summary>
        ReadMode ReadMode { get; set; }
        /// <summary>
        /// Gets or sets the good read rate percantage.
        /// </summary>
        double GoodReadRate { get; set; }
        /// <summary>
        /// Returns true if the last read in the ATR is read successfull.
        /// </summary>
        bool LastReadSuccessful { get; }
        /// <summary>
        /// If true the ATR will only scan Barcodes which have not been identified yet. This is useful for read points where the Barcode already has been tested on upstream ATRs.
        /// </summary>
        bool OnlyScanUnidentified { get; set; }
        #endregion
    }
}
