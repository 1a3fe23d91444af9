using FENRATRA.Attributes;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// A sub-system of the project: layers, devices, data sources and resources are assigned to one, and sub-systems are saved apart.
    /// </summary>
    public class SubSystem : NumberedObject, ISubSystem
    {
        public SubSystem(IBaseProject project) : base(project)
        {
        }

        public SubSystem(IBaseProject project, string xml) : base(project, xml)
        {
        }

        public override string TypeName => nameof(SubSystem);
    }

    /// <summary>
    /// Manages the project's sub-systems, kept in "SubSystems.xml" of the project file.
    /// </summary>
    [Sym3Explorable(true)]
    public class SubSystemManager : NumberedObjectManager<SubSystem>, ISubSystemManager
    {
        public SubSystemManager(IBaseProject project) : base(project)
        {
        }

        public override string CompoundFilePath => "SubSystems.xml";

        public override string CompoundFileMainNode => "SubSystems";

        public override string DisplayName => "Sub-Systems";

        public override string ObjectBaseName => "SubSystem";

        protected override SubSystem Make(string xml)
        {
            return xml == null ? new SubSystem(baseProject) : new SubSystem(baseProject, xml);
        }

        public ISubSystem GetByInternalId(uint internalIdentifier)
        {
            return GetByIdentifier(internalIdentifier);
        }
    }
}
