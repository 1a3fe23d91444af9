namespace FENRATRA.Talnedor
{
    /// <summary>
    /// The project the equipment editor builds a library of equipment types in: a Designer
    /// project of its own.
    /// </summary>
    public class Sym3LibraryProject : Sym3DesignerProject
    {
        public Sym3LibraryProject(DistanceUnit units, bool createSimulationContext = true)
            : base(units, createSimulationContext)
        {
        }
    }
}
