namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Base class for Talnedor manager collections
    /// </summary>
    public class Sym3BaseManagerCollection : BaseManagerCollection
    {
        public Sym3BaseManagerCollection(IBaseProject project) : base(project)
        {
        }

        /// <summary>
        /// Null when the owning project is not a Talnedor project.
        /// </summary>
        public ISym3Project Sym3Project
        {
            get
            {
                return baseProject as ISym3Project;
            }
        }

        protected ISimulationContext SimulationContext
        {
            get
            {
                if (Sym3Project == null) return null;
                // Throws if the project implements ISym3Project without being a Sym3BaseProject.
                return ((Sym3BaseProject)Sym3Project).SimulationContext;
            }
        }
    }
}
