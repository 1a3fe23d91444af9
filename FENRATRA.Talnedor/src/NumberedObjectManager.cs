using System;
using System.ComponentModel;
using System.Linq;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// An object the simulation knows by a number unique in its manager (a logical processor, a sub-system).
    /// </summary>
    public abstract class NumberedObject : Sym3BaseObject
    {
        private uint identifier;

        protected NumberedObject(IBaseProject project) : base(project)
        {
        }

        protected NumberedObject(IBaseProject project, string xml) : base(project, xml)
        {
        }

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
    /// Manages numbered objects of one kind, kept in one XML file of the project file.
    /// </summary>
    public abstract class NumberedObjectManager<T> : Sym3BaseManagerCollection where T : NumberedObject
    {
        protected NumberedObjectManager(IBaseProject project) : base(project)
        {
        }

        public override Type ManagedObjectType => typeof(T);

        /// <summary>Makes an object: a new one without XML, else the one the XML holds.</summary>
        protected abstract T Make(string xml);

        /// <summary>A new object takes the lowest identifier from 1 that no other one holds.</summary>
        protected override IBaseObject NewObject()
        {
            T made = Make(null);
            made.Identifier = GenerateIdentifier();
            return made;
        }

        protected override IBaseObject NewObjectFromXml(string xml)
        {
            return Make(xml);
        }

        protected override IBaseObject Duplicate(string xml)
        {
            var copy = base.Duplicate(xml) as T;
            if (copy != null)
                copy.Identifier = GenerateIdentifier();
            return copy;
        }

        public uint GenerateIdentifier()
        {
            uint id = 1;
            while (m_objects.OfType<T>().Any(o => o.Identifier == id))
                id++;
            return id;
        }

        protected T GetByIdentifier(uint internalIdentifier)
        {
            return m_objects.OfType<T>().FirstOrDefault(o => o.Identifier == internalIdentifier);
        }
    }
}
