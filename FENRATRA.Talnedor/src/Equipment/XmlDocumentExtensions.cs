using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace FENRATRA.Talnedor.Equipment
{
    public static class XmlDocumentExtensions
    {
        /// <summary>
        /// The elements of any of the given names, anywhere in the document, in a list of their own,
        /// so that they can be removed while it is walked.
        /// </summary>
        public static List<XmlNode> GetElementsByTagNames(this XmlDocument document, params string[] tagNames)
        {
            return tagNames.SelectMany(name => document.GetElementsByTagName(name).Cast<XmlNode>()).ToList();
        }
    }
}
