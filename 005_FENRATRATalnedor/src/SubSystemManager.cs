using System;
using System.ComponentModel;
using System.Linq;
using FENRATRA.Attributes;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// A sub-system of the project: layers, devices, data sources and resources are assigned to one, and sub-systems are saved apart.
    /// </summary>
    public class SubSystem : Sym3BaseObject, ISubSystem
    {
        private uint identifier;

        public SubSystem(IBaseProject project) : base(project)
        {
        }

        public SubSystem(IBaseProject project, string xml) : base(project, xml)
        {
        }

        public override string TypeName => nameof(SubSystem);

        /// <summary>The number the simulation knows it by, unique in the project.</summary>
        [Browsable(true), Category("General")]
        public uint Identifier
        {
            get => identifier;
            set => identifier = value;
        }

        public override string ToXmlString()
        {
            var helper = new ToolXmlFormatterHelper(TypeName);
            helper.AddString(base.ToXmlString());
            helper.AddElement("Identifier", identifier);
            return helper.ToString();
        }

        public override void FromXmlString(string xmlText)
        {
            FromXmlString(new ToolXmlToObjectHelper(xmlText));
        }

        public override void FromXmlString(System.Xml.Linq.XElement rootElement)
        {
            FromXmlString(new ToolXmlToObjectHelper(rootElement));
        }

        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            base.FromXmlString(helper);
            helper.GetUInteger("Identifier", ref identifier);
        }
    }

    /// <summary>
    /// Manages the project's sub-systems, kept in "SubSystems.xml" of the project file.
    /// </summary>
    [Sym3Explorable(true)]
    public class SubSystemManager : Sym3BaseManagerCollection, ISubSystemManager
    {
        public SubSystemManager(IBaseProject project) : base(project)
        {
        }

        public override string CompoundFilePath => "SubSystems.xml";

        public override string CompoundFileMainNode => "SubSystems";

        public override Type ManagedObjectType => typeof(SubSystem);

        public override string DisplayName => "Sub-Systems";

        public override string ObjectBaseName => "SubSystem";

        /// <summary>A new object takes the lowest identifier from 1 that no other one holds.</summary>
        protected override IBaseObject NewObject()
        {
            return new SubSystem(baseProject) { Identifier = GenerateIdentifier() };
        }

        protected override IBaseObject NewObjectFromXml(string xml)
        {
            return new SubSystem(baseProject, xml);
        }

        protected override IBaseObject Duplicate(string xml)
        {
            var copy = base.Duplicate(xml) as SubSystem;
            if (copy != null)
                copy.Identifier = GenerateIdentifier();
            return copy;
        }

        public uint GenerateIdentifier()
        {
            uint id = 1;
            while (m_objects.OfType<SubSystem>().Any(o => o.Identifier == id))
                id++;
            return id;
        }

        public ISubSystem GetByInternalId(uint internalIdentifier)
        {
            return m_objects.OfType<ISubSystem>().FirstOrDefault(o => o.Identifier == internalIdentifier);
        }
    }
}
