/*
 * Delivers speed tuning data as one list per update.
 */
using System.Collections.Generic;

namespace FENRATRA.Talnedor
{
    public delegate void SpeedTuningDataUpdate(IList<SpeedTuningData> data);
}
