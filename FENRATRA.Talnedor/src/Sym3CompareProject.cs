namespace FENRATRA.Talnedor
{
    /// <summary>
    /// An operator project opened only to be compared and merged with another one: by default it
    /// gets no simulation context.
    /// </summary>
    public class Sym3CompareProject : Sym3OperatorProject
    {
        public Sym3CompareProject(DistanceUnit units, bool createSimulationContext = false)
            : base(ContextType.Operator, units, createSimulationContext)
        {
        }
    }
}
