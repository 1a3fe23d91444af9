using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// One section of a sorter or conveyor path: its length (kept in metres, shown in the current
    /// unit), the arc it turns through and its direction, tilt and roll in degrees.
    /// </summary>
    public class Section : ISorterSection, INotifyPropertyChanged
    {
        private double m_length;  // m
        private double m_arc;
        private double m_direction;
        private double m_tilt;
        private double m_roll;

        /// <summary>
        /// The length is given in the current unit.
        /// </summary>
        public Section(double length, double arc = 0, double direction = 0, double tilt = 0, double roll = 0)
        {
            m_length = Sym3DistanceUnit.ConvertCurrentUnitToMetres(length);
            m_arc = arc;
            m_direction = direction;
            m_tilt = tilt;
            m_roll = roll;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        [Browsable(true)]
        public double Length
        {
            get { return Sym3DistanceUnit.ConvertToCurrentUnit(m_length); }
            set { m_length = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value); NotifyPropertyChanged("Length"); }
        }

        [Browsable(true)]
        public double Arc
        {
            get { return m_arc; }
            set { m_arc = value; NotifyPropertyChanged("Arc"); }
        }

        [Browsable(true)]
        public double Direction
        {
            get { return m_direction; }
            set { m_direction = value; NotifyPropertyChanged("Direction"); }
        }

        [Browsable(true)]
        public double Tilt
        {
            get { return m_tilt; }
            set { m_tilt = value; NotifyPropertyChanged("Tilt"); }
        }

        [Browsable(true)]
        public double Roll
        {
            get { return m_roll; }
        }

        #region IStorable Members

        public virtual void Store(StreamWriter writer)
        {
            writer.Write(ToXmlString());
        }

        /// <summary>
        /// The component's format: lowercase elements, length in metres.
        /// </summary>
        public virtual string ToXmlString()
        {
            return "<length>" + Format(m_length) + "</length><arc>" + Format(m_arc) + "</arc><direction>" + Format(m_direction)
                + "</direction><tilt>" + Format(m_tilt) + "</tilt><roll>" + Format(m_roll) + "</roll>";
        }

        public virtual void FromXmlString(string xmlText)
        {
            FromXmlString(XElement.Parse("<Item>" + xmlText + "</Item>"));
        }

        public virtual void FromXmlString(XElement rootElement)
        {
            Read(rootElement, "length", "arc", "direction", "tilt", "roll");
        }

        public virtual void FromXmlString(IToolXmlToObjectHelper helper)
        {
            FromXmlString(helper.RootElement);
        }

        #endregion

        /// <summary>
        /// The project file's format: capitalised elements, length in metres.
        /// </summary>
        public virtual string ToFileXmlString()
        {
            return "<Length>" + Format(m_length) + "</Length><Arc>" + Format(m_arc) + "</Arc><Direction>" + Format(m_direction)
                + "</Direction><Tilt>" + Format(m_tilt) + "</Tilt><Roll>" + Format(m_roll) + "</Roll>";
        }

        public virtual void FromFileXmlString(string xml)
        {
            FromFileXmlString(new ToolXmlToObjectHelper(xml).RootElement);
        }

        public virtual void FromFileXmlString(XElement root)
        {
            Read(root, "Length", "Arc", "Direction", "Tilt", "Roll");
        }

        /// <summary>
        /// A missing element keeps the current value.
        /// </summary>
        private void Read(XElement root, string length, string arc, string direction, string tilt, string roll)
        {
            if (root == null) return;
            m_length = Value(root, length, m_length);
            m_arc = Value(root, arc, m_arc);
            m_direction = Value(root, direction, m_direction);
            m_tilt = Value(root, tilt, m_tilt);
            m_roll = Value(root, roll, m_roll);
        }

        private static double Value(XElement root, string name, double current)
        {
            XElement e = root.Element(name);
            return e == null ? current : double.Parse(e.Value, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        private static string Format(double value)
        {
            return value.ToString("R", CultureInfo.InvariantCulture);
        }

        public ICompareResult Compare(ISorterSection rightSection)
        {
            CompareResult result = new CompareResult()
            {
                ObjectType = "Section",
                LeftObject = this as IBaseObject,
                RightObject = rightSection as IBaseObject
            };

            foreach (PropertyInfo pi in typeof(Section).GetProperties().Where(p => p.GetCustomAttributes(typeof(BrowsableAttribute)).Contains(BrowsableAttribute.Yes)))
            {
                object leftValue = pi.GetValue(this);
                object rightValue = rightSection == null ? null : pi.GetValue(rightSection);
                string leftValueDisp = leftValue != null ? leftValue.ToString() : "";
                string rightValueDisp = rightValue != null ? rightValue.ToString() : "";
                if (!leftValueDisp.Equals(rightValueDisp))
                {
                    result.PropertyDifference.Add(new PropertyDifference(pi, pi.Name, leftValueDisp, rightValueDisp, leftValue, rightValue));
                }
            }

            return result;
        }

        public override string ToString()
        {
            return string.Format("{0}; {1}; {2}; {3}", Length, Arc, Direction, Tilt);
        }
    }
}
