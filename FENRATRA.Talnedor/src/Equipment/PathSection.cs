/*
 * Models one named section of a path: the names of the sections before and after it, plus an
 * ordered, observable list of path points. It writes itself in two XML layouts, a lowercase one
 * with a point count and version tag (ToXmlString) and a capitalized file layout
 * (ToFileXmlString), and reads both back. Each reader overwrites only the fields whose elements
 * are present and rebuilds the point list from scratch. Changes to single points and to the list
 * are both reported as a change of "Points", so a listener on the section alone sees every edit.
 */
using FENRATRA;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Security;
using System.Text;
using System.Xml.Linq;

namespace FENRATRA.Talnedor.Equipment
{
    public class PathSection : IPathSection, IStorable, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields are set directly by the XML readers, which bypasses the setters, so
        /// loading raises no change event for Name, PreviousSection or NextSection.
        /// </summary>
        private string m_Name;
        public string Name
        {
            get { return m_Name; }
            set
            {
                m_Name = value;
                NotifyPropertyChanged("Name");
            }
        }

        private string m_PreviousSection;
        public string PreviousSection
        {
            get { return m_PreviousSection; }
            set
            {
                m_PreviousSection = value;
                NotifyPropertyChanged("PreviousSection");
            }
        }

        private string m_NextSection;
        public string NextSection
        {
            get { return m_NextSection; }
            set
            {
                m_NextSection = value;
                NotifyPropertyChanged("NextSection");
            }
        }

        /// <summary>
        /// Starts empty; the Points setter can swap in another collection, and every reader
        /// replaces this field's contents rather than the field itself.
        /// </summary>
        private ObservableCollection<IPathPoint> m_PointList = new ObservableCollection<IPathPoint>();
        public ObservableCollection<IPathPoint> Points
        {
            get
            {
                return m_PointList;
            }
            set
            {
                m_PointList = value;
                NotifyPropertyChanged("Points");
            }
        }

        /// <summary>
        /// Coordinates are given in the current unit and passed to PathPoint unchanged; adding to
        /// Points raises the collection's own change event.
        /// </summary>
        public void AddPoint(double xInCurrentUnit, double yInCurrentUnit, double zInCurrentUnit, double bulge)
        {
            PathPoint newPoint = new PathPoint(xInCurrentUnit, yInCurrentUnit, zInCurrentUnit, bulge);
            Points.Add(newPoint);
        }

        #region IStorable members

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        public virtual void Store(StreamWriter writer)
        {
            writer.Write(ToXmlString());
        }

        public virtual string ToXmlString()
        {
            // SecurityElement.Escape turns markup characters into entities, e.g. Name "A&B"
            // becomes <name>A&amp;B</name>; a null name escapes to null and concatenates as an
            // empty element.
            StringBuilder sb = new StringBuilder("<name>" + SecurityElement.Escape(Name) + "</name><previousSection>" + SecurityElement.Escape(PreviousSection) +
                                        "</previousSection><nextSection>" + SecurityElement.Escape(NextSection) + "</nextSection>");
            // The count is written up front, so readers that trust it see exactly the number of
            // item elements that follow.
            sb.Append(String.Format("<pointList><count>{0}</count><item_version>0</item_version>", Points.Count));
            
            foreach (IPathPoint point in Points)
            {
                sb.Append("<item>");
                // Every point must also implement IStorable, or this cast throws
                // InvalidCastException.
                sb.Append(((IStorable)point).ToXmlString());
                sb.Append("</item>");
            }
            sb.Append("</pointList>");
            
            return sb.ToString();
        }

        public override string ToString()
        {
            return this.ToXmlString();
        }

        public virtual string ToFileXmlString()
        {
            // Same content as ToXmlString but with capitalized tags and no count or version,
            // matching the element names FromFileXmlString looks up.
            StringBuilder sb = new StringBuilder("<Name>" + SecurityElement.Escape(Name) + "</Name><PreviousSection>" + SecurityElement.Escape(PreviousSection) +
                                        "</PreviousSection><NextSection>" + SecurityElement.Escape(NextSection) + "</NextSection>");
            sb.Append("<Points>");

            foreach (IPathPoint point in Points)
            {
                sb.Append("<Item>");
                sb.Append(point.ToFileXmlString());
                sb.Append("</Item>");
            }
            sb.Append("</Points>");

            return sb.ToString();
        }

        /// <summary>
        /// ToFileXmlString output has several top-level elements, so it is read with one wrapping
        /// root; a single wrapping element is read as itself.
        /// </summary>
        public virtual void FromFileXmlString(string xmlText)
        {
            XElement root = ToolXmlToObjectHelper.Parse(xmlText);
            FromFileXmlString(root);
        }

        public virtual void FromFileXmlString(XElement root)
        {
            // An element that is absent leaves the current value in place, so a partial document
            // updates only what it carries.
            XElement sectionName = root.Element("Name");
            if (sectionName != null)
            {
                m_Name = sectionName.Value;
            }
            XElement sectionPre = root.Element("PreviousSection");
            if (sectionPre != null)
            {
                m_PreviousSection = sectionPre.Value;
            }
            XElement sectionNext = root.Element("NextSection");
            if (sectionNext != null)
            {
                m_NextSection = sectionNext.Value;
            }

            XElement points = root.Element("Points");
            if (points != null)
            {
                List<string> strList = ToXmlList(points, "Item");
                // Detaching the handler first keeps Clear and each Add from raising a "Points"
                // change per item; each new point is subscribed by hand instead, and the handler
                // is reattached for edits made later.
                m_PointList.CollectionChanged -= PointList_CollectionChanged;
                m_PointList.Clear();
                foreach (string str in strList)
                {
                    PathPoint newPoint = new PathPoint();
                    newPoint.FromFileXmlString(str);
                    newPoint.PropertyChanged += Point_PropertyChanged;
                    m_PointList.Add(newPoint);
                }
                m_PointList.CollectionChanged += PointList_CollectionChanged;
            }
        }

        /// <summary>
        /// Reads the capitalized file layout, but parses each point through the lowercase reader.
        /// </summary>
        public void UndoFromXmlString(string xmlText)
        {
            XElement root = XElement.Parse(xmlText);
            XElement sectionName = root.Element("Name");
            if(sectionName != null)
            {
                m_Name = sectionName.Value;
            }
            XElement sectionPre = root.Element("PreviousSection");
            if (sectionPre != null)
            {
                m_PreviousSection = sectionPre.Value;
            }
            XElement sectionNext = root.Element("NextSection");
            if (sectionNext != null)
            {
                m_NextSection = sectionNext.Value;
            }

            XElement points = root.Element("Points");
            if (points != null)
            {
                List<string> strList = ToXmlList(points, "Item");
                m_PointList.CollectionChanged -= PointList_CollectionChanged;
                m_PointList.Clear();
                foreach (string str in strList)
                {
                    PathPoint newPoint = new PathPoint();
                    // The whole item markup is lowercased, tag names and values alike, so Item
                    // becomes item before PathPoint parses it.
                    newPoint.FromXmlString(str.ToLower());
                    newPoint.PropertyChanged += Point_PropertyChanged;
                    m_PointList.Add(newPoint);
                }
                m_PointList.CollectionChanged += PointList_CollectionChanged;
            }
        }

        public void FromXmlString(IToolXmlToObjectHelper helper)
        {
            FromXmlString(helper.RootElement);
        }

        public virtual void FromXmlString(string xmlText)
        {
            // ToXmlString output has several top-level elements, and XElement.Parse accepts only
            // one root, so a wrapping element is added.
            xmlText = "<Item>" + xmlText + "</Item>";
            XElement root = XElement.Parse(xmlText);
            FromXmlString(root);
        }

        public virtual void FromXmlString(XElement root)
        {
            XElement sectionName = root.Element("name");
            if (sectionName != null)
            {
                m_Name = sectionName.Value;
            }
            XElement sectionPre = root.Element("previousSection");
            if (sectionPre != null)
            {
                m_PreviousSection = sectionPre.Value;
            }
            XElement sectionNext = root.Element("nextSection");
            if (sectionNext != null)
            {
                m_NextSection = sectionNext.Value;
            }

            XElement points = root.Element("pointList");
            if (points != null)
            {
                List<string> strList = ToXmlList(points, "item");
                m_PointList.CollectionChanged -= PointList_CollectionChanged;
                m_PointList.Clear();
                foreach (string str in strList)
                {
                    PathPoint newPoint = new PathPoint();
                    newPoint.FromXmlString(str);
                    newPoint.PropertyChanged += Point_PropertyChanged;
                    m_PointList.Add(newPoint);
                }
                m_PointList.CollectionChanged += PointList_CollectionChanged;
            }
        }

        /// <summary>
        /// Descendants matches at any depth below xe, and each match is kept as its full markup,
        /// tags included, so PathPoint can parse it on its own.
        /// </summary>
        private List<String> ToXmlList(XElement xe, string element)
        {
            List<String> strList = new List<String>();
            var members = xe.Descendants(element);
            foreach (var item in members)
            {
                strList.Add(item.ToString());
            }
            return strList;
        }

        private void Point_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Assigning the same collection back runs the setter only to raise
            // PropertyChanged("Points"); the collection itself does not change.
            Points = m_PointList;
        }

        /// <summary>
        /// Only Add and Remove change subscriptions: added points are subscribed and removed ones
        /// released. Items must be PathPoint, or the cast throws.
        /// </summary>
        private void PointList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems)
                {
                    PathPoint model = (PathPoint)item;
                    model.PropertyChanged += Point_PropertyChanged;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var item in e.OldItems)
                {
                    PathPoint model = (PathPoint)item;
                    model.PropertyChanged -= Point_PropertyChanged;
                }
            }

            // Any list change, whatever its action, is reported to section listeners as a "Points"
            // change.
            Points = m_PointList;
        }
        #endregion
    }
}
