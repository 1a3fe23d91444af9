using System.Linq;
using FENRATRA.Attributes;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// A logical processor of the simulation: devices and equipment are assigned to one, and the simulation runs each apart.
    /// </summary>
    public class LogicalProcessor : NumberedObject, ILogicalProcessor
    {
        public LogicalProcessor(IBaseProject project) : base(project)
        {
        }

        public LogicalProcessor(IBaseProject project, string xml) : base(project, xml)
        {
        }

        public override string TypeName => nameof(LogicalProcessor);
    }

    /// <summary>
    /// Manages the project's logical processors, kept in "LogicalProcessors.xml" of the project file.
    /// </summary>
    [Sym3Explorable(true)]
    public class LogicalProcessorManager : NumberedObjectManager<LogicalProcessor>, ILogicalProcessorManager
    {
        public LogicalProcessorManager(IBaseProject project) : base(project)
        {
        }

        public override string CompoundFilePath => "LogicalProcessors.xml";

        public override string CompoundFileMainNode => "LogicalProcessors";

        public override string DisplayName => "Logical Processors";

        public override string ObjectBaseName => "LogicalProcessor";

        protected override LogicalProcessor Make(string xml)
        {
            return xml == null ? new LogicalProcessor(baseProject) : new LogicalProcessor(baseProject, xml);
        }

        public ILogicalProcessor GetByInternalId(uint internalIdentifier)
        {
            return GetByIdentifier(internalIdentifier);
        }

        /// <summary>The names of the logical processors, comma separated, as the simulation is given them.</summary>
        public string GetLogicalProcessorNamesCSV()
        {
            return string.Join(",", m_objects.Select(o => o.Name));
        }
    }
}
