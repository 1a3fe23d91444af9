/*
 * Signals that a project's simulation context changed, passing that project.
 */
namespace FENRATRA.Talnedor
{
    public delegate void SimulationContextChanged(ISym3Project project);    
}
