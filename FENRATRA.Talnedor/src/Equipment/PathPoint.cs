/*
 * Holds a path point as X, Y and Z in metres plus a unitless bulge, and writes and reads it as
 * XML. The public X, Y and Z properties convert between metres and the current unit through
 * Sym3DistanceUnit on every get and set, and each setter raises PropertyChanged. The lowercase-tag
 * form (ToXmlString, FromXmlString, Store) and the capitalised-tag form (ToFileXmlString,
 * FromFileXmlString) both carry raw metre values, so reading them back needs no unit conversion.
 * Readers change only the values whose elements are present; the others keep their previous
 * values.
 */
using System;
using System.Globalization;
using System.Xml.Linq;

namespace FENRATRA.Talnedor.Equipment
{
    public class PathPoint : FENRATRA.Talnedor.Equipment.IPathPoint, FENRATRA.IStorable, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Coordinates are kept in metres, so changing the current unit changes what X, Y and Z
        /// report but not the stored position.
        /// </summary>
        private double m_XInMetrics = 0.0;
        private double m_YInMetrics = 0.0;
        private double m_ZInMetrics = 0.0;
        private double m_Bulge = 0.0;
        public PathPoint()
        {

        }
        /// <summary>
        /// Arguments are in the current unit and are converted once here; bulge is stored
        /// unchanged, and no PropertyChanged is raised during construction.
        /// </summary>
        public PathPoint(double xInCurrentUnit, double yInCurrentUnit, double zInCurrentUnit, double bulge)
        {
            m_XInMetrics = Sym3DistanceUnit.ConvertCurrentUnitToMetres(xInCurrentUnit);
            m_YInMetrics = Sym3DistanceUnit.ConvertCurrentUnitToMetres(yInCurrentUnit);
            m_ZInMetrics = Sym3DistanceUnit.ConvertCurrentUnitToMetres(zInCurrentUnit);
            m_Bulge = bulge;
        }
        public double X
        {
            get { return Sym3DistanceUnit.ConvertToCurrentUnit(m_XInMetrics); }
            set
            {
                m_XInMetrics = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                // Raised on every set, even when the new value equals the old one.
                NotifyPropertyChanged("X");
            }
        }
        public double Y
        {
            get { return Sym3DistanceUnit.ConvertToCurrentUnit(m_YInMetrics); }
            set
            {
                m_YInMetrics = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                NotifyPropertyChanged("Y");
            }
        }
        public double Z
        {
            get { return Sym3DistanceUnit.ConvertToCurrentUnit(m_ZInMetrics); }
            set
            {
                m_ZInMetrics = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                NotifyPropertyChanged("Z");
            }
        }
        public double Bulge
        {
            get { return m_Bulge; }
            set
            {
                m_Bulge = value;
                NotifyPropertyChanged("Bulge");
            }
        }
        #region INotifyPropertyChanged Members
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(info));
            }
        }
        #endregion INotifyPropertyChanged Members
        #region IStorable Members

        public virtual void Store(System.IO.StreamWriter writer)
        {
            // Writes four sibling elements with no enclosing element, which FromXmlString(string)
            // wraps in item when reading.
            writer.Write(ToXmlString());
        }

        #endregion IStorable Members

        #region IPathPoint Members
        public virtual string ToXmlString()
        {
            // The round-trip "r" format with invariant culture keeps the metre values exact and
            // independent of the machine's decimal separator.
            return String.Format("<x>{0}</x><y>{1}</y><z>{2}</z><bulge>{3}</bulge>",
                                                            m_XInMetrics.ToString("r", CultureInfo.InvariantCulture),
                                                            m_YInMetrics.ToString("r", CultureInfo.InvariantCulture),
                                                            m_ZInMetrics.ToString("r", CultureInfo.InvariantCulture),
                                                            this.Bulge.ToString("r", CultureInfo.InvariantCulture));
        }
        /// <summary>
        /// Carries the same values as ToXmlString but uses capitalised tag names, matching
        /// FromFileXmlString.
        /// </summary>
        public virtual string ToFileXmlString()
        {
            return String.Format(
                        "<X>{0}</X><Y>{1}</Y><Z>{2}</Z><Bulge>{3}</Bulge>",
                        m_XInMetrics.ToString("r", CultureInfo.InvariantCulture),
                        m_YInMetrics.ToString("r", CultureInfo.InvariantCulture),
                        m_ZInMetrics.ToString("r", CultureInfo.InvariantCulture),
                        Bulge.ToString("r", CultureInfo.InvariantCulture));
        }
        public virtual void FromFileXmlString(string xmlText)
        {
            // Unlike FromXmlString(string), no wrapper is added, so the text must already have a
            // single root element.
            System.Xml.Linq.XElement element = XElement.Parse(xmlText);
            FromFileXmlString(element);
        }
        public virtual void FromFileXmlString(System.Xml.Linq.XElement root)
        {
            // X, Y and Z are assigned to the metre fields directly, so they raise no notification,
            // while Bulge goes through its setter and raises one.
            FENRATRA.IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(root);
            if (helper.Exists("X"))
            {
                m_XInMetrics = helper.GetDouble("X");
            }
            if (helper.Exists("Y"))
            {
                m_YInMetrics = helper.GetDouble("Y");
            }
            if (helper.Exists("Z"))
            {
                m_ZInMetrics = helper.GetDouble("Z");
            }
            if (helper.Exists("Bulge"))
            {
                Bulge = helper.GetDouble("Bulge");
            }
        }
        public virtual void FromXmlString(FENRATRA.IToolXmlToObjectHelper helper)
        {
            FromXmlString(helper.RootElement);
        }
        public virtual void FromXmlString(string xmlText)
        {
            // Turns a fragment such as "<x>1</x><y>2</y>" into "<item><x>1</x><y>2</y></item>" so
            // that it parses with one root; text that already starts with the item tag is parsed
            // unchanged.
            if (!xmlText.StartsWith("<item>"))
            {
                xmlText = "<item>" + xmlText + "</item>";
            }
            System.Xml.Linq.XElement element = XElement.Parse(xmlText);
            FromXmlString(element);
        }
        public virtual void FromXmlString(System.Xml.Linq.XElement root)
        {
            XElement element;

            // Element lookup is case-sensitive, so only the lowercase tags written by ToXmlString
            // are read here.
            element = root.Element("x");
            if (element != null)
            {
                m_XInMetrics = toDouble(element.Value.ToLower());
            }
            element = root.Element("y");
            if (element != null)
            {
                m_YInMetrics = toDouble(element.Value.ToLower());
            }
            element = root.Element("z");
            if (element != null)
            {
                m_ZInMetrics = toDouble(element.Value.ToLower());
            }
            element = root.Element("bulge");
            if (element != null)
            {
                Bulge = toDouble(element.Value.ToLower());
            }
        }
        private double toDouble(string text)
        {
            // An element that is present but empty sets the value to zero instead of leaving it
            // unchanged.
            if (string.IsNullOrEmpty(text))
            {
                return 0.0;
            }
            // Text equal to the invariant default string of MaxValue or MinValue returns that
            // constant directly, without going through TryParse.
            if (double.MaxValue.ToString(CultureInfo.InvariantCulture).ToLower() == text)
            {
                return double.MaxValue;
            }
            else if (double.MinValue.ToString(CultureInfo.InvariantCulture).ToLower() == text)
            {
                return double.MinValue;
            }
            double ret = 0.0;
            // Invariant culture is tried first and the current culture second; for example "1,5"
            // fails invariant parsing but gives 1.5 under a comma-decimal culture. If both
            // attempts fail, ret is left at zero.
            if (!Double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out ret))
            {
                Double.TryParse(text, out ret);
            }
            return ret;
        }
        #endregion
    }
}
