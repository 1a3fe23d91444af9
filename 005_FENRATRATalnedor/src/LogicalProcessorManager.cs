using System;
using System.ComponentModel;
using System.Linq;
using FENRATRA.Attributes;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// A logical processor of the simulation: devices and equipment are assigned to one, and the simulation runs each apart.
    /// </summary>
    public class LogicalProcessor : Sym3BaseObject, ILogicalProcessor
    {
        private uint identifier;

        public LogicalProcessor(IBaseProject project) : base(project)
        {
        }

        public LogicalProcessor(IBaseProject project, string xml) : base(project, xml)
        {
        }

        public override string TypeName => nameof(LogicalProcessor);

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
    /// Manages the project's logical processors, kept in "LogicalProcessors.xml" of the project file.
    /// </summary>
    [Sym3Explorable(true)]
    public class LogicalProcessorManager : Sym3BaseManagerCollection, ILogicalProcessorManager
    {
        public LogicalProcessorManager(IBaseProject project) : base(project)
        {
        }

        public override string CompoundFilePath => "LogicalProcessors.xml";

        public override string CompoundFileMainNode => "LogicalProcessors";

        public override Type ManagedObjectType => typeof(LogicalProcessor);

        public override string DisplayName => "Logical Processors";

        public override string ObjectBaseName => "LogicalProcessor";

        /// <summary>A new object takes the lowest identifier from 1 that no other one holds.</summary>
        protected override IBaseObject NewObject()
        {
            return new LogicalProcessor(baseProject) { Identifier = GenerateIdentifier() };
        }

        protected override IBaseObject NewObjectFromXml(string xml)
        {
            return new LogicalProcessor(baseProject, xml);
        }

        protected override IBaseObject Duplicate(string xml)
        {
            var copy = base.Duplicate(xml) as LogicalProcessor;
            if (copy != null)
                copy.Identifier = GenerateIdentifier();
            return copy;
        }

        public uint GenerateIdentifier()
        {
            uint id = 1;
            while (m_objects.OfType<LogicalProcessor>().Any(o => o.Identifier == id))
                id++;
            return id;
        }

        public ILogicalProcessor GetByInternalId(uint internalIdentifier)
        {
            return m_objects.OfType<ILogicalProcessor>().FirstOrDefault(o => o.Identifier == internalIdentifier);
        }

        /// <summary>The names of the logical processors, comma separated, as the simulation is given them.</summary>
        public string GetLogicalProcessorNamesCSV()
        {
            return string.Join(",", m_objects.Select(o => o.Name));
        }
    }
}
