using System;

using FENRATRA.Talnedor;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Alarm priority: display colours for each acknowledged or unacknowledged, active or inactive
    /// state, plus a ranking.
    /// </summary>
    public interface IAlarmPriority : FENRATRA.IBaseObject , ICloneable, IDisposable, System.ComponentModel.INotifyPropertyChanged, FENRATRA.IStorable
    {
        /// <summary>
        /// There are four colours, one for each combination of active state and acknowledgement.
        /// </summary>
        IResourceColor ActiveAcknowledgedColor { get; set; }

        // cannot depend on ResourceColor
        IResourceColor InActiveAcknowledgedColor { get; set; }

        // cannot depend on ResourceColor
        IResourceColor ActiveUnAcknowledgedColor { get; set; }

        // cannot depend on ResourceColor
        IResourceColor InActiveUnAcknowledgedColor { get; set; }

        /// <summary>
        /// Orders priorities; the priority manager checks that a rank is not already taken.
        /// </summary>
        double Ranking { get; set; }
    }
}
