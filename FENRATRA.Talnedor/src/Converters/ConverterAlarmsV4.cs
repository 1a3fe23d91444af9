/*
 * Loads alarms from the entry Alarms.xml by parsing it once and passing each direct child of the
 * root to the manager's collection factory. A parse failure is written to errorList, and Load then
 * returns 0 without creating anything. The callback fires once per child whether or not it loaded.
 * The returned count includes only children that loaded.
 */
using FENRATRA.Talnedor.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FENRATRA.Talnedor.Converters
{
    public class ConverterAlarmsV4 : IProjectCompatibilityConverter
    {
        public int Load(IBaseManager manager, ref ICompoundFile compoundFile, ObjectReadCallback callBack, ref List<string> errorList)
        {
            int rc = 0;

            IBaseManagerCollection c = manager as IBaseManagerCollection;

            if (c == null)
            {
                return 0;
            }

            // Get Alarms.xml
            string projectFileName = "Alarms.xml";
            string projectContent = compoundFile.GetFileContent(projectFileName);

            // A missing entry is not treated as an error: nothing goes to errorList and the result
            // is 0.
            if (projectContent == null)
            {
                // Project's file not found
                return 0;
            }

            System.Xml.Linq.XElement x = null;
            try
            {
                x = System.Xml.Linq.XElement.Parse(projectContent);
            }
            catch (Exception ex)
            {
                string err = string.Format("Failed to load alarms. Error: {0}", ex.Message);
                errorList.Add(err);

                return 0;
            }

            IEnumerable<System.Xml.Linq.XElement> ItemX = from c2 in x.Elements() select c2;

            foreach (System.Xml.Linq.XElement o in ItemX)
            {
                try
                {
                    c.NewFromXml(o);
                    rc++;
                }
                catch (Exception ex)
                {
                    string err = string.Format("Failed to load alarms. Error: {0}", ex.Message);
                    errorList.Add(err);
                }

                // Outside the try, so progress is reported for failed children as well as loaded
                // ones.
                if (callBack != null) callBack.Invoke();
            }

            return rc;
        }

        public void EndSerialization()
        {
            
        }
    }
}
