/*
 * A project object holding a script's source code. It writes the base object XML plus the source
 * through a helper created with the name "Script". When reading, it takes the source from a
 * "Script" or a "SourceCode" element. Assigning new source raises a change notification.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Xml.Linq;
using FENRATRA.Attributes;

namespace FENRATRA.Talnedor
{
    [Sym3Explorable(false)]
    public class ScriptBase : Sym3BaseObject, IBaseScript
    {
        /// <summary>
        /// Starts empty rather than null; a null source is left out when writing.
        /// </summary>
        private string sourceCode = "";

        #region construction

        public ScriptBase(IBaseProject project)
            : base(project)
        {
        }

        public ScriptBase(IBaseProject project, string xml)
            : base(project, xml)
        {
        }
        #endregion construction

        #region Sym3BaseObject
        public override String ToXmlString()
        {
            ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper("Script");
            helper.AddString(base.ToXmlString());
            if (sourceCode != null)
            {
                helper.AddElementAsData("SourceCode", sourceCode);
            }

            return helper.ToString();
        }

        public override void FromXmlString(string xmlText)
        {
            IToolXmlToObjectHelper xmlHelper = new ToolXmlToObjectHelper(xmlText);
            FromXmlString(xmlHelper);
        }

        public override void FromXmlString(XElement rootElement)
        {
            IToolXmlToObjectHelper xmlHelper = new ToolXmlToObjectHelper(rootElement);
            FromXmlString(xmlHelper);
        }

        /// <summary>
        /// "Script" is checked before "SourceCode", so when both exist the "Script" value wins.
        /// When neither exists, the current source is kept.
        /// </summary>
        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            base.FromXmlString(helper);
            if (helper.Exists("Script"))
            {
                sourceCode = helper.GetString("Script");
            }
            else if (helper.Exists("SourceCode"))
            {
                sourceCode = helper.GetString("SourceCode");
            }
        }
        #endregion Sym3BaseObject        

        #region IBaseScript
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Source Code")]
        public string SourceCode
        {
            get
            {
                return sourceCode;
            }
            set
            {
                sourceCode = value;
                NotifyPropertyChanged("SourceCode");
            }
        }

        #endregion
    }
}
