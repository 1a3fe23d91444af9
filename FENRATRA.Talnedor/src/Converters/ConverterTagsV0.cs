/*
 * Loads tags from the single entry Tag/Tags.xml. The entry is parsed once, and each direct child
 * of its root is passed to the manager's collection factory. Load returns the number of children
 * that loaded. A child that throws is logged to errorList and reports no progress.
 */
using FENRATRA.Talnedor.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FENRATRA.Talnedor.Converters
{
    public class ConverterTagsV0 : IProjectCompatibilityConverter
    {
        public int Load(IBaseManager manager, ref ICompoundFile compoundFile, ObjectReadCallback callBack, ref List<string> errorList)
        {
            if (compoundFile == null) return 0;

            IBaseManagerCollection c = manager as IBaseManagerCollection;

            if (c == null) return 0;

            int rc = 0;

            string projectContent = compoundFile.GetFileContent("Tag/Tags.xml");

            if (projectContent == null) return 0;

            // Parsing is outside any try, so malformed XML throws to the caller rather than
            // landing in errorList.
            System.Xml.Linq.XElement x = System.Xml.Linq.XElement.Parse(projectContent);

            IEnumerable<System.Xml.Linq.XElement> ItemX = from c2 in x.Elements() select c2;

            foreach (System.Xml.Linq.XElement o in ItemX)
            {
                try
                {
                    c.NewFromXml(o);

                    if (callBack != null)
                        callBack.Invoke();

                    rc++;
                }
                catch (Exception ex)
                {
                    string err = string.Format("Failed to load tags. Error: {0}", ex.Message);
                    errorList.Add(err);
                }
            }

            return rc;
        }

        public void EndSerialization()
        {

        }
    }
}
