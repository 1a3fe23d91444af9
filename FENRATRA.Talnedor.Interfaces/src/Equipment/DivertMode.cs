/*
 * The two divert motions, pusher or plough, that IDiverter's DivertMode selects.
 */
using System.ComponentModel;

namespace FENRATRA.Talnedor.Equipment
{
    public enum DivertMode
    {
        [Description("Pusher Mode")]
        PusherMode = 0,
        [Description("Plough Mode")]
        PloughMode = 1,
    }
}
