/*
 * Loads alarm priorities from the single entry Alarm/AlarmPriorities.xml. The entry is parsed
 * once, and each direct child of its root is handed to the manager's collection factory. Load
 * returns how many children loaded. A child that throws is logged to errorList and gets neither a
 * callback nor a count.
 */
using FENRATRA.Talnedor.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FENRATRA.Talnedor.Converters
{
    public class ConverterAlarmPrioritiesV0 : IProjectCompatibilityConverter
    {
        public int Load(IBaseManager manager, ref ICompoundFile compoundFile, ObjectReadCallback callBack, ref List<string> errorList)
        {
            if (compoundFile == null) return 0;

            IBaseManagerCollection c = manager as IBaseManagerCollection;

            if (c == null) return 0;

            int rc = 0;

            string projectContent = compoundFile.GetFileContent("Alarm/AlarmPriorities.xml");

            if (projectContent == null) return 0;

            // Parsing sits outside the try, so malformed XML throws to the caller instead of
            // reaching errorList.
            System.Xml.Linq.XElement x = System.Xml.Linq.XElement.Parse(projectContent);

            IEnumerable<System.Xml.Linq.XElement> ItemX = from c2 in x.Elements() select c2;

            foreach (System.Xml.Linq.XElement o in ItemX)
            {
                try
                {
                    c.NewFromXml(o);
                    if (callBack != null) callBack.Invoke();
                    rc++;
                }
                catch (Exception ex)
                {
                    string err = string.Format("Error loading alarm priorities. Error message: {0}", ex.Message);
                    errorList.Add(err);
                }
            }

            return rc;
        }

        /// <summary>
        /// Does nothing; the converter keeps no state for this call to finish.
        /// </summary>
        public void EndSerialization()
        {
            
        }
    }
}
