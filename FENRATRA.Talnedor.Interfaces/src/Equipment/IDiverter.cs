using System;
using FENRATRA.Talnedor.ControlsUI;

namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// Two-sided diverter with separate left and right sources and destinations, each with its own
    /// distance. LeftSourcePESensor and RightSourcePESensor are get-only and derived per side, like
    /// SourcePESensor on IATR and ICamPusher. DeployLeft and DeployRight are independent flags, so
    /// the type allows both to be true at once. DivertRule is typed IBaseEquipment, not
    /// IDivertRule. DivertMode selects pusher or plough. RotationSpeed, RotationAngle,
    /// TransferSpeed and TargetLength carry no bounds in the contract. ActionCreateDivertRule sits
    /// with the other action members.
    /// </summary>
    public interface IDiverter : IBaseEquipment, ISplitableBaseObject, IServerLiveValueUpdate
    {
        #region String Diverter Properties        
        /// <summary>
        /// Gets or sets the connection left source.
        /// </summary>
        IBaseEquipment ConnectionLeftSource { get; set; }
        /// <summary>
        /// Gets or sets the connection left source distance.
        /// </summary>
        double ConnectionLeftSourceDistance { get; set; }
        /// <summary>
        /// Gets or sets the connection right source.
        /// </summary>
        IBaseEquipment ConnectionRightSource { get; set; }
        /// <summary>
        /// Gets or sets the connection right source distance.
        /// </summary>
        double ConnectionRightSourceDistance { get; set; }
        /// <summary>
        /// Gets or sets the connection left destination.
        /// </summary>
        IBaseEquipment ConnectionLeftDestination { get; set; }
        /// <summary>
        /// Gets or sets the connection left destination distance.
        /// </summary>
        double ConnectionLeftDestinationDistance { get; set; }
        /// <summary>
        /// Gets or sets the connection right destination.
        /// </summary>
        IBaseEquipment ConnectionRightDestination { get; set; }
        /// <summary>
        /// Gets or sets the connection right destination distance.
        /// </summary>
        double ConnectionRightDestinationDistance { get; set; }
        /// <summary>
        /// Returns from ConnectionLeftSource property of connected tool type object or the tool type itself, when the tool type is a potential source (override for special useage).
        /// </summary>
        IBaseEquipment LeftSourcePESensor { get; }
        /// <summary>
        /// Returns from ConnectionRightSource property of connected tool type object or the tool type itself, when the tool type is a potential source (override for special useage).
        /// </summary>
        IBaseEquipment RightSourcePESensor { get; }
        /// <summary>
        /// Gets or sets the divert rule.
        /// </summary>
        IBaseEquipment DivertRule { get; set; }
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
        /// Gets or sets the rotation speed.
        /// </summary>
        double RotationSpeed { get; set; }
        /// <summary>
        /// Gets or sets the rotation angle.
        /// </summary>
        double RotationAngle { get; set; }
        /// <summary>
        /// Gets or sets the transfer speed.
        /// </summary>
        double TransferSpeed { get; set; }
        /// <summary>
        /// Gets or sets the target length.
        /// </summary>
        double TargetLength { get; set; }
        /// <summary>
        /// Gets or sets the divert mode.
        /// </summary>
        DivertMode DivertMode { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [deploy left].
        /// </summary>
        bool DeployLeft { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [deploy right].
        /// </summary>
        bool DeployRight { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [stop when blocked].
        /// </summary>
        bool StopWhenBlocked { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [show target area].
        /// </summary>
        bool ShowTargetArea { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [show path].
        /// </summary>
        bool ShowPath { get; set; }
        #endregion
        #region Action-Methods
        /// <summary>
        /// Actions the creates a divert rule canned transaction.
        /// </summary>
        void ActionCreateDivertRule();
        #endregion
    }
}
