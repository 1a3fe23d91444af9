using System;
using FENRATRA.Talnedor.ControlsUI;

namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// Contract for a rotating pusher with one source and one destination. DivertRule is typed
    /// IBaseEquipment, not IDivertRule, so the type system accepts any equipment there.
    /// SourcePESensor is get-only and derived, as on IATR. TransferDelay is the wait before the
    /// push starts. TargetOffset and TargetWidth size the area that ShowTargetArea draws. Deploy
    /// and StopWhenBlocked are plain flags; the contract does not tie them together.
    /// </summary>
    public interface ICamPusher : IBaseEquipment, ISplitableBaseObject, IServerLiveValueUpdate
    {
        #region String CamPusher Properties        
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
        /// Returns from ConnectionSource property of connected tool type object or the tool type itself, when the tool type is a potential source (override for special useage).
        /// </summary>
        IBaseEquipment SourcePESensor { get; }
        /// <summary>
        /// Gets or sets the divert rule.
        /// </summary>
        IBaseEquipment DivertRule { get; set; }
        /// <summary>
        /// Gets or sets the radius.
        /// </summary>
        double Radius { get; set; }
        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        double Height { get; set; }
        /// <summary>
        /// Gets or sets the rotation speed.
        /// </summary>
        double RotationSpeed { get; set; }
        /// <summary>
        /// Gets or sets the transfer speed.
        /// </summary>
        double TransferSpeed { get; set; }
        /// <summary>
        /// Gets or sets the delay before starting the push movement.
        /// </summary>
        double TransferDelay { get; set; }
        /// <summary>
        /// Gets or sets the target offset.
        /// </summary>
        double TargetOffset { get; set; }
        /// <summary>
        /// Gets or sets the target width.
        /// </summary>
        double TargetWidth { get; set; }
        /// <summary>
        /// Gets or sets the rotation pole.
        /// </summary>
        RotationPole RotationPole { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether to deploy the cam pusher.
        /// </summary>
        bool Deploy { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether to stop when blocked by an another equipment.
        /// </summary>
        bool StopWhenBlocked { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether to show the target area.
        /// </summary>
        bool ShowTargetArea { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether to show the designated path.
        /// </summary>
        bool ShowPath { get; set; }
        #endregion
    }
}
