/*
 * Holds a numeric identifier, a selected flag and a display name, and writes them as an
 * "<id>…</id><flag>…</flag>" fragment that it can read back. On load, the identifier is parsed
 * from the first element's text and matched against the project's IPESensor equipment objects. The
 * name and flag are taken only when a matching sensor is found. Setting IsSelected raises
 * PropertyChanged.
 */
using FENRATRA.Talnedor.Equipment;
using System;
using System.ComponentModel;
using System.IO;
using System.Xml.Linq;

namespace FENRATRA.Talnedor
{
    internal class BooleanIdentifierPair : IBooleanIdentifierPair
    {
        #region Private Data Members (2) 

        private bool _IsSelected;
        /// <summary>
        /// Its Equipment.Objects are searched on load to resolve the identifier into a sensor name.
        /// </summary>
        private ISym3Project _Project;

        #endregion Private Data Members 

        #region Public Events (1) 

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Public Events 

        #region Public Properties (3) 

        public long Identifier { get; set; }

        public bool IsSelected
        {
            get
            {
                return _IsSelected;
            }
            set
            {
                _IsSelected = value;

                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsSelected"));
            }
        }

        public string Name { get; set; }

        #endregion Public Properties 

        #region Constructors (1) 

        public BooleanIdentifierPair(ISym3Project project)
        { _Project = project; }

        #endregion Constructors 

        #region Public Methods (5) 

        public virtual void FromXmlString(XElement rootElement)
        {
            ToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);
            // Joins the child elements' XML text, so "<id>5</id><flag>1</flag>" reaches the string
            // overload.
            FromXmlString(string.Concat(rootElement.Elements()));
        }

        public virtual void FromXmlString(IToolXmlToObjectHelper helper)
        { FromXmlString(string.Concat(helper.RootElement.Elements())); }

        public void FromXmlString(string xmlText)
        {
            // Takes the text between the first ">" and the first "</"; "<id>42</id>…" gives start
            // 4, count 2, Identifier 42. Non-numeric text makes Convert.ToInt64 throw.
            int start = xmlText.IndexOf(">") + 1;
            int count = xmlText.IndexOf("</") - start;
            Identifier = Convert.ToInt64(xmlText.Substring(start, count));
            IPESensor PEsensor = null;
            
            foreach (var PEsensor2 in _Project.Equipment.Objects)
            {
                IPESensor candidate = PEsensor2 as IPESensor;
                if (candidate != null && candidate.Identifier == Identifier)
                {
                    PEsensor = candidate;
                    break;
                }
            }

            // With no matching sensor, Name and the flag keep their earlier values.
            if (PEsensor != null)
            {
                Name = PEsensor.Name;
                // Assigns the field directly, so loading raises no PropertyChanged.
                _IsSelected = xmlText.Contains("<flag>1</flag>");
            }
        }

        public virtual void Store(StreamWriter writer)
        { writer.Write(ToXmlString()); }

        public string ToXmlString()
        { return string.Format("<id>{0}</id><flag>{1}</flag>", Identifier, (_IsSelected ? 1 : 0)); }

        #endregion Public Methods 
    }
}
