/*
 * Delegates for simulation time ticks with their interval, and for a project's warp speed changes.
 */
namespace FENRATRA.Talnedor
{
    public delegate void SimTimeElapsed(long time, ElapseTimeInterval interval);

    public delegate void SimultionWarpSpeedChange(ISym3Project project, double speed);
}
