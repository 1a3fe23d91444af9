using System.ComponentModel;

namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// Specifies the rotation pole of rotating equipment: enumerated values that represent the
    /// orientation of the Cam Pusher. Stored by integer value (0 direct, 1 reversed).
    /// </summary>
    public enum RotationPole
    {
        /// <summary>
        /// Direct pushing.
        /// </summary>
        [Description("Direct Pusher")]
        DirectPusher = 0,

        /// <summary>
        /// Reversed pushing.
        /// </summary>
        [Description("Reversed Pusher")]
        ReversedPusher = 1,
    }
}
