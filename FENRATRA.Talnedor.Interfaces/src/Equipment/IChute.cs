using System;
using System.Collections.Generic;
using FENRATRA.Talnedor.ControlsUI;

namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// Contract for a straight or spiral chute; Radius and Arc sit beside ChuteType. IsFull is
    /// settable next to SimulateFull and FullPESensor, so fullness can be written directly as well
    /// as sensed. FullPESensorDelay and TuningSampleCount are int, so negative values fit the type.
    /// PESensorTrackingExclusions and PESensors are get-only: callers change the returned list, not
    /// the reference. TrackingMode, TrackingWindow, AdjustmentValue, TuningSampleCount and
    /// AutoTuning are declared here and again on IConveyor rather than through a shared interface,
    /// so a change to one set needs the same change in the other.
    /// </summary>
    public interface IChute : IBaseEquipment, ISplitableBaseObject, IServerLiveValueUpdate
    {
        #region String Chute Properties        
        /// <summary>
        /// Gets or sets the connection source.
        /// </summary>
        IBaseEquipment ConnectionSource { get; set; }
        /// <summary>
        /// Gets or sets the connection source distance.
        /// </summary>
        double ConnectionSourceDistance { get; set; }
        /// <summary>
        /// Gets or sets the connection destination.
        /// </summary>
        IBaseEquipment ConnectionDestination { get; set; }
        /// <summary>
        /// Gets or sets the connection destination distance.
        /// </summary>
        double ConnectionDestinationDistance { get; set; }
        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        double Width { get; set; }
        /// <summary>
        /// Gets or sets the length.
        /// </summary>
        double Length { get; set; }
        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        double Height { get; set; }
        /// <summary>
        /// Gets or sets the radius.
        /// </summary>
        double Radius { get; set; }
        /// <summary>
        /// Gets or sets the arc.
        /// </summary>
        double Arc { get; set; }
        /// <summary>
        /// Gets or sets the base height.
        /// </summary>
        double BaseHeight { get; set; }
        /// <summary>
        /// Gets or sets the side panel height.
        /// </summary>
        double SidePanelHeight { get; set; }
        /// <summary>
        /// Gets or sets the side panel width.
        /// </summary>
        double SidePanelWidth { get; set; }
        /// <summary>
        /// Gets or sets the type of chute.
        /// </summary>
        ChuteType ChuteType { get; set; }
        /// <summary>
        /// Gets or sets the speed.
        /// </summary>
        double Speed { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether the chute is full.
        /// </summary>
        bool IsFull { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether to simulate full situations.
        /// </summary>
        bool SimulateFull { get; set; }
        /// <summary>
        /// Gets or sets the full PE sensor.
        /// </summary>
        IBaseEquipment FullPESensor { get; set; }
        /// <summary>
        /// Gets or sets the full PE sensor delay.
        /// </summary>
        int FullPESensorDelay { get; set; }
        /// <summary>
        /// Gets or sets the color of the base.
        /// </summary>
        IResourceColor BaseColor { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether the base is visible.
        /// </summary>
        bool BaseVisible { get; set; }
        /// <summary>
        /// Gets or sets the color of the left side panel.
        /// </summary>
        IResourceColor LeftSidePanelColor { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether the left side panel is visible.
        /// </summary>
        bool LeftSidePanelVisible { get; set; }
        /// <summary>
        /// Gets or sets the color of the right side panel.
        /// </summary>
        IResourceColor RightSidePanelColor { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether the right side panel is visible.
        /// </summary>
        bool RightSidePanelVisible { get; set; }
        /// <summary>
        /// Gets or sets the type of tracking.
        /// </summary>
        TrackingMode TrackingMode { get; set; }
        /// <summary>
        /// Gets or sets the pe sensor tracking exclusions.
        /// </summary>
        ExclusionNodeList PESensorTrackingExclusions { get; }
        /// <summary>
        /// Gets the PESensors.
        /// </summary>
        IList<IBaseEquipment> PESensors { get; }
        /// <summary>
        /// Gets or sets the tracking window.
        /// </summary>
        double TrackingWindow { get; set; }
        /// <summary>
        /// Gets or sets the adjustment value.
        /// </summary>
        double AdjustmentValue { get; set; }
        /// <summary>
        /// Gets or sets the tuning sample count.
        /// </summary>
        int TuningSampleCount { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether the speed should be automatically adjusted.
        /// </summary>
        bool AutoTuning { get; set; }
        #endregion
    }
}
