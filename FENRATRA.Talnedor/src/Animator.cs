/*
 * Reads a list of property entries, each a name, value, tag and map string, from the child
 * elements of a Properties node. The string and XElement overloads of FromXmlString both wrap
 * their input in a ToolXmlToObjectHelper and pass it to the helper overload. That overload lets
 * the base class read its own fields first, then appends one AnimatorProperty per child.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace FENRATRA.Talnedor
{
    public class Animator : Sym3BaseObject
    {
        /// <summary>
        /// Any of the four strings stays null when the matching attribute is missing from the
        /// element.
        /// </summary>
        public class AnimatorProperty
        {
            public string Name { get; set; }
            public string Value { get; set; }
            public string Tag { get; set; }
            public string Map { get; set; }
        }

        public List<AnimatorProperty> Properties = new List<AnimatorProperty>();

        public Animator(IBaseProject project)
            : base(project)
        {

        }

        public override string ToXmlString()
        {
            return null;
        }

        public override void FromXmlString(string xmlText)
        {
            var helper = new ToolXmlToObjectHelper(xmlText);
            FromXmlString(helper);
        }
        public override void FromXmlString(XElement rootElement)
        {
            var helper = new ToolXmlToObjectHelper(rootElement);
            FromXmlString(helper);
        }
        /// <summary>
        /// Entries are appended to Properties and never replace earlier ones; the child element's
        /// own name is not looked at.
        /// </summary>
        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            base.FromXmlString(helper);

            var root = helper.GetXElement("Properties");
            if (root != null)
            {
                foreach (XElement element in from c in root.Elements() select c)
                {
                    AnimatorProperty p = new AnimatorProperty();
                    if (element.Attribute("name") != null)
                        p.Name = element.Attribute("name").Value;
                    if (element.Attribute("value") != null)
                        p.Value = element.Attribute("value").Value;
                    if (element.Attribute("tag") != null)
                        p.Tag = element.Attribute("tag").Value;
                    if (element.Attribute("map") != null)
                        p.Map = element.Attribute("map").Value;
                    Properties.Add(p);
                }
            }

        }
    }
}
