/*
 * Reports pause changes as one flag, true when the simulation is paused.
 */
namespace FENRATRA.Talnedor
{
    public delegate void SimulationPausedEventHandler(bool paused);
}
