/*
 * Models a polyline piece of equipment whose points and line width live in an attached 3D
 * component (MComponent3D) when there is one, and in local fields otherwise. Coordinates are held
 * in current distance units in one observable collection. The getter refills that collection from
 * the component's flat "vectorCoordinates" list of metres. Adding, removing or editing a point
 * runs through the event handlers back into the Coordinates setter, which flattens the list to
 * metres and writes it to the component. LineMode and LineWidth constrain each other, and
 * coordinate undo round-trips through the same flat XML string that ToXmlString writes.
 */
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Attributes;
using FENRATRA.Talnedor.Properties;
using FENRATRA.Undo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace FENRATRA.Talnedor.Equipment
{
    using FENRATRA.Talnedor.Properties; // before the namespace FENRATRA.Resources
    [Sym3Equipment("Polyline", "Polyline", "Polyline", "Icon_Equipment_Polyline")]
    [Sym3Toolbox]
    [SupportsUserProperties("Polyline", "Polyline")]
    [Sym3Templatable]
    public class Polyline : EquipmentBase, IPolyline
    {
        /// <summary>
        /// The name of the module.
        /// </summary>
        public const string MODULE_NAME = "Polyline";

        /// <summary>
        /// The type name of a tool.
        /// </summary>
        public const string TYPE_NAME = "Polyline";

        /// <summary>
        /// The display name of a polyline tool.
        /// </summary>
        public const string DISPLAY_NAME = "Polyline";
        /// <summary>
        /// Backing store for LineMode; assigning this field directly skips the width adjustment and
        /// the change notification done by the property setter.
        /// </summary>
        public LineMode lineMode;

        #region contstructors
        public Polyline(IBaseProject project) : base(project)
        {
        }
        public Polyline(IBaseProject project, string xml) : base(project, xml)
        {
        }

        public Polyline(IBaseProject project, string name, long identifier) : base(project, name, identifier)
        {
        }
        #endregion

        #region Properties
        /// <summary>Module Name property.</summary>
        /// <value>The name of the automation module.</value>
        public override string ModuleName
        {
            get
            {
                return MODULE_NAME;
            }
        }

        /// <summary> TypeModuleName accessor</summary>
        /// <value>
        /// The ModuleTypeName of a type object (internal)
        /// </value>
        public override string TypeName
        {
            get
            {
                // With no type object the fixed name is used; an ITypeMyEquipment reports its own
                // Name, and any other type reports its ComponentTypeName.
                if (TypeEquipment == null)
                {
                    return TYPE_NAME;
                }
                if (TypeEquipment is ITypeMyEquipment)
                {
                    return TypeEquipment.Name;
                }
                return TypeEquipment.ComponentTypeName;
            }
        }

        /// <summary> Return the sub type</summary>
        public override string SubTypeName
        {
            get
            {
                return TYPE_NAME;
            }
        }

        /// <summary>
        /// Gets the type of the display Name.
        /// </summary>
        /// <value>
        /// The displayTypeName.
        /// </value>
        public override string DisplayTypeName
        {
            get
            {
                // Unlike TypeName, this shows the type's Name for every kind of type object.
                return TypeEquipment == null ? DISPLAY_NAME : TypeEquipment.Name;
            }
        }


        /// <summary>
        /// Gets the image 16.
        /// </summary>
        /// <value>The image 16.</value>
        public override object Image16
        {
            get
            {
                return Resources.Equipment_Polyline_16;
            }
        }

        /// <summary>
        /// Gets the image 32.
        /// </summary>
        /// <value>The image 32.</value>
        public override object Image32
        {
            get
            {
                return Resources.Equipment_Polyline_32;
            }
        }
        /// <summary>
        /// Used as the property display name, the undo property key and the XML element name for
        /// the point list, so changing it renames all three at once.
        /// </summary>
        private const string CoordinatesPropertyName = "Coordinates";
        /// <summary>
        /// Backing collection handed out by the getter. Without a component it is the only copy of
        /// the points; with one, every read clears and refills this same instance, so callers
        /// holding a reference see the refresh.
        /// </summary>
        private ObservableCollection<IPolylinePoint> m_CoordinateList = new ObservableCollection<IPolylinePoint>();

        /// <summary>
        /// Gets or Set Coordinates list
        /// </summary>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName(CoordinatesPropertyName)]
        [Unmanaged("vectorCoordinates")]
        public ObservableCollection<IPolylinePoint> Coordinates
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_CoordinateList;
                }
                // The handler is detached while rebuilding so that Clear and Add don't fire
                // write-backs to the component that is being read.
                m_CoordinateList.CollectionChanged -= CoordinateList_CollectionChanged;
                m_CoordinateList.Clear();
                // The component stores a flat list in metres, three numbers per point: x, y, z.
                List<string> values = MComponent3D.GetPropertyCollection("vectorCoordinates", true);

                // parse values to coordinate list
                int i = 0;
                PolylinePoint point = null;
                foreach (var itemText in values)
                {
                    if (i == 0)
                    {
                        point = new PolylinePoint(0, 0, 0);
                    }

                    // A value that fails to parse leaves that axis at 0 but still advances the
                    // counter, so later triples stay aligned. For example, "1","bad","3" give the
                    // point (1, 0, 3) before unit conversion.
                    if (double.TryParse(itemText, out double val))
                    {
                        switch (i)
                        {
                            case 0:
                                point.X = Sym3DistanceUnit.ConvertToCurrentUnit(val);
                                break;

                            case 1:
                                point.Y = Sym3DistanceUnit.ConvertToCurrentUnit(val);
                                break;

                            case 2:
                                point.Z = Sym3DistanceUnit.ConvertToCurrentUnit(val);
                                break;
                        }
                    }

                    // A point is added only once its third value is read, so one or two trailing
                    // values build a point that is never added. Each point is hooked here because
                    // the collection handler that would hook it is detached.
                    if (i == 2)
                    {
                        point.PropertyChanged += PolylinePoint_PropertyChanged;
                        m_CoordinateList.Add(point);
                        i = 0;
                    }
                    else
                    {
                        i++;
                    }
                }
                m_CoordinateList.CollectionChanged += CoordinateList_CollectionChanged;
                return m_CoordinateList;
            }
            set
            {
                // The new collection replaces the backing list even without a component. No
                // CollectionChanged handler is attached here; the next getter read attaches one
                // when a component exists.
                m_CoordinateList = value;
                // Without a component, or with a null value, nothing is written and no change is
                // notified.
                if (MComponent3D == null)
                {
                    return;
                }
                // only update this when having a valid 3d component
                if (value == null)
                {
                    return;
                }

                // store the coordinates in 3d component
                List<double> coList = new List<double>();
                // Each item is cast to PolylinePoint, so an IPolylinePoint of another class throws
                // InvalidCastException. Two points flatten to six numbers in metres.
                foreach (PolylinePoint point in value)
                {
                    coList.Add(Sym3DistanceUnit.ConvertCurrentUnitToMetres(point.X));
                    coList.Add(Sym3DistanceUnit.ConvertCurrentUnitToMetres(point.Y));
                    coList.Add(Sym3DistanceUnit.ConvertCurrentUnitToMetres(point.Z));
                }
                // The whole list is written each time; single points are never updated on their
                // own.
                MComponent3D.SetPropertyCollection("vectorCoordinates", coList.Cast<object>(), true);


                NotifyPropertyChanged(CoordinatesPropertyName);
            }
        }

        /// <summary>
        /// Add pointt in to coordinates list
        /// </summary>
        /// <param name="xInCurrentUnit">value in current unit</param>
        /// <param name="yInCurrentUnit">value in current unit</param>
        /// <param name="zInCurrentUnit">value in current unit</param>
        public void AddCoordinates(double xInCurrentUnit, double yInCurrentUnit, double zInCurrentUnit)
        {
            // Reading Coordinates first refreshes the list from the component. The Add then fires
            // CollectionChanged when the handler is attached, which hooks the new point and writes
            // the whole list back.
            PolylinePoint newPoint = new PolylinePoint(xInCurrentUnit, yInCurrentUnit, zInCurrentUnit);
            this.Coordinates.Add(newPoint);
        }


        /// <summary>
        /// Gets OperationMode
        /// </summary>
        [Browsable(false)]
        public override string OperationMode
        {
            // Forwards to the base; the override only hides the property from the property grid.
            get
            {
                return base.OperationMode;
            }
            set
            {
                base.OperationMode = value;
            }
        }

        /// <summary>
        /// Color and Visible only forward to EquipmentBase; the overrides exist to attach grid,
        /// binding, template and VisualItemState attributes.
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Color")]
        [Sym3Bindable]
        [Sym3Templatable(true)]
        [VisualItemState("visualPartColourResourceId")]
        public override IResourceColor Color
        {
            get
            {
                return base.Color;
            }
            set
            {
                base.Color = value;
            }
        }

        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Visible")]
        [Sym3ExportImport]
        [Sym3Bindable]
        [VisualItemState("visualPartVisible")]
        [Sym3Templatable(true)]
        public override bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                base.Visible = value;
            }
        }

        /// <summary>
        /// Line mode forces a zero width. Quad mode needs a positive width and gets 0.1 in the
        /// current unit when the width is not positive.
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("LineMode")]        
        [Sym3ExportImport]
        [Sym3Templatable(true)]
        [Sym3Overridable(true)]
        public LineMode LineMode
        { 
            get
            {
                return lineMode;
            }
            set
            {
                // The field is set before LineWidth is touched because the LineWidth setter checks
                // the mode. With Line stored first, the 0.0 passes its non-positive branch; with
                // Quad stored first, the 0.1 passes its Quad branch and is stored.
                lineMode = value;

                if (LineMode == LineMode.Line)
                {
                    LineWidth = 0.0;
                }
                
                if (LineMode == LineMode.Quad && LineWidth <= 0)
                {
                    LineWidth = 0.1;
                }

                NotifyPropertyChanged(nameof(LineMode));
            }
        } 


        /// <summary>
        /// Width in metres, used when there is no component; 0.1 m by default.
        /// </summary>
        private double m_LineWidth = 0.1;
        /// <summary>
        /// Gets or Set LineWidth in current unit
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("LineWidth")]
        [Unmanaged("lineWidth")]
        [Sym3ExportImport]
        [Sym3Templatable(true)]
        public double LineWidth
        {
            get
            {
                // Both this field and the component's "lineWidth" hold metres, and the getter
                // converts either one to the current unit.
                if (MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_LineWidth);
                }
                return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("lineWidth"));
            }
            set
            {
                // A non-positive width in Quad mode is reported through ThrowExceptionForUI.
                if (value <= 0 && LineMode == LineMode.Quad)
                {
                    ThrowExceptionForUI("Line Width must > 0");
                }

                // A width is stored only when it is non-positive or the mode is Quad. In Line
                // mode, setting 0.5 stores nothing and only notifies, while setting 0 stores 0. In
                // Quad mode, 0.5 is converted to metres and stored in both the component and the
                // field.
                if (value <= 0 || LineMode == LineMode.Quad)
                {
                    double valueInMeter = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                    if (MComponent3D != null)
                    {
                        MComponent3D.SetPropertyDouble("lineWidth", valueInMeter);
                    }
                    m_LineWidth = valueInMeter;
                }
                NotifyPropertyChanged(nameof(LineWidth));
            }
        }
        #endregion

        #region Store and restore
        /// <summary>
        /// Converts the objects to string format.
        /// </summary>
        /// <returns></returns>
        public override string ToXmlString()
        {
            // Opens a Component3D element carrying TypeName, the XML-escaped name and the project
            // version, with the base class output nested inside it.
            string xmlText = string.Format("<Component3D type=\"{0}\" name=\"{1}\" version=\"{2}\">\n", TypeName, System.Security.SecurityElement.Escape(Name), Sym3Project.CurrentProjectVersion);
            xmlText += base.ToXmlString();

            ToolXmlFormatterHelper doc = new ToolXmlFormatterHelper();
            // Color is written as its resource Id and left out when null. Visible is written only
            // when false, so loading leaves it unchanged when the element is missing. LineMode is
            // always written.
            if (Color != null)
            {
                doc.AddElement("Color", Color.Id);
            }

            if (!Visible)
            {
                doc.AddElement("Visible", Visible);
            }

            doc.AddElement("LineMode", LineMode);

            // Coordinates and LineWidth are written only when there is no component. The
            // coordinate block is appended straight to the text, so it comes before the elements
            // collected in doc; the width is written in metres.
            if (MComponent3D == null)
            {
                if (m_CoordinateList != null)
                {
                    xmlText += CoordinatesToXmlString(m_CoordinateList);
                }

                doc.AddElement("LineWidth", Sym3DistanceUnit.ConvertCurrentUnitToMetres(LineWidth));
            }
            xmlText += doc.ToString();
            xmlText += "</Component3D>\n";
            return xmlText;
        }

        /// <summary>
        /// Converts the objects to string format.
        /// </summary>
        /// <returns></returns>
        public static string CoordinatesToXmlString(ObservableCollection<IPolylinePoint> points)
        {
            StringBuilder xmlText = new StringBuilder();
            // This is the flat form: one Item per axis, three per point, in metres, with numbers
            // formatted by default string conversion. points must not be null, because foreach
            // dereferences it.
            xmlText.Append("<Coordinates>\n");
            foreach (IPolylinePoint point in points)
            {
                xmlText.Append("<Item>" + Sym3DistanceUnit.ConvertCurrentUnitToMetres(point.X) + "</Item>\n");
                xmlText.Append("<Item>" + Sym3DistanceUnit.ConvertCurrentUnitToMetres(point.Y) + "</Item>\n");
                xmlText.Append("<Item>" + Sym3DistanceUnit.ConvertCurrentUnitToMetres(point.Z) + "</Item>\n");
            }
            xmlText.Append("</Coordinates>\n");
            return xmlText.ToString();
        }

        /// <summary>
        /// Loads the object from string object
        /// </summary>
        /// <param name="xmlText">The string format object to be converted to object.</param>
        public override void FromXmlString(string xmlText)
        {
            var helper = new ToolXmlToObjectHelper(xmlText);

            FromXmlString(helper);
        }

        /// <summary>
        /// Load object from xml document.
        /// </summary>
        /// <param name="rootElement">Xml node</param>
        public override void FromXmlString(XElement rootElement)
        {
            var helper = new ToolXmlToObjectHelper(rootElement);

            FromXmlString(helper);
        }

        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            // This reader expects each Item to hold X, Y and Z child elements. The flat form from
            // CoordinatesToXmlString has no such children, so it fails the count check and is left
            // to CompareFromXmlString.
            XElement coord = helper.GetXElement(CoordinatesPropertyName);
            if (coord != null)
            {
                var xsCoords = coord.Elements("Item");
                var xsCoordX = xsCoords.Elements("X");
                var xsCoordY = xsCoords.Elements("Y");
                var xsCoordZ = xsCoords.Elements("Z");

                // The X, Y and Z elements are counted across all Items, and each count must equal
                // the Item count. An empty Coordinates element passes with every count at zero and
                // clears the list.
                if (xsCoords.Count() == xsCoordX.Count() && xsCoords.Count() == xsCoordY.Count() && xsCoords.Count() == xsCoordZ.Count())
                {
                    m_CoordinateList.CollectionChanged -= CoordinateList_CollectionChanged;
                    m_CoordinateList.Clear();
                    int i = 0;
                    PolylinePoint point = null;
                    foreach (var item in xsCoords)
                    {
                        // Values are matched by position, parsed with double.Parse, which throws
                        // on bad text, and used without unit conversion.
                        point = new PolylinePoint(double.Parse(xsCoordX.ElementAt(i).Value), double.Parse(xsCoordY.ElementAt(i).Value), double.Parse(xsCoordZ.ElementAt(i).Value));
                        point.PropertyChanged += PolylinePoint_PropertyChanged;
                        m_CoordinateList.Add(point);
                        i++;
                    }
                    // After the rebuild with the handler detached, assigning the list to
                    // Coordinates writes it to the component once, if there is one.
                    m_CoordinateList.CollectionChanged += CoordinateList_CollectionChanged;
                    Coordinates = m_CoordinateList;
                }
            }

            // Thickness goes through the LineWidth setter without unit conversion, before LineMode
            // is read below. The setter's rules therefore use the mode the object had before
            // loading, and the LineMode setter may then replace the width, as Line sets it to 0.
            if(helper.Exists("Thickness"))
            {
                LineWidth = helper.GetDouble("Thickness");
            }

            if (helper.Exists("Visible"))
            {
                Visible = helper.GetBoolean("Visible");
            }

            if (helper.Exists("Color"))
            {
                Guid? colorGuid = helper.GetGuid("Color");
                // A null GUID clears the colour; otherwise the colour is looked up by id among the
                // project's colours.
                Color = colorGuid == null ? null : (IResourceColor)Sym3Project.Colors.GetById(colorGuid.Value);
            }

            if (helper.Exists("LineMode"))
            {
                LineMode = helper.GetEnumeration<LineMode>("LineMode");
            }

            base.FromXmlString(helper);

            // With no component, CompareFromXmlString reads the same helper again, picking up
            // LineWidth in metres and the flat coordinate form.
            if (MComponent3D == null)
            {
                CompareFromXmlString(helper);
            }
        }
        /// <summary>
        /// Reads flat Item values in threes into the given collection. A value that fails to parse
        /// becomes 0. Up to two leftover values are dropped. The values are read as metres and
        /// converted to the current unit.
        /// </summary>
        public void CoordinatesFromString(string xmlText, ObservableCollection<IPolylinePoint> coordinates)
        {
            ToolXmlToObjectHelper doc = new ToolXmlToObjectHelper(xmlText);
            List<double> values = new List<double>();

            // Text with no root element changes nothing, not even a clear. Every child of the root
            // is read, whatever its name.
            if (doc.RootElement != null)
            {
                foreach (var node in doc.RootElement.Elements())
                {
                    double val = 0;
                    double.TryParse(node.FirstNode.ToString(), out val);
                    values.Add(val);
                }

                // Clear and each Add raise CollectionChanged. When the collection passed in is the
                // backing list with its handler attached, each event writes the list back, so n
                // points cause n+1 writes.
                coordinates.Clear();

                for (int i = 0; i < values.Count / 3; i++)
                {
                    double x = Sym3DistanceUnit.ConvertToCurrentUnit(values[i * 3]);
                    double y = Sym3DistanceUnit.ConvertToCurrentUnit(values[i * 3 + 1]);
                    double z = Sym3DistanceUnit.ConvertToCurrentUnit(values[i * 3 + 2]);
                    coordinates.Add(new PolylinePoint(x, y, z));
                }
            }
        }
        /// <summary>
        /// Compare to change
        /// </summary>
        /// <param name="xmlText"></param>
        public override void CompareFromXmlString(string xmlText)
        {
            var helper = new ToolXmlToObjectHelper(xmlText);


            CompareFromXmlString(helper);
        }

        public override void CompareFromXmlString(IToolXmlToObjectHelper helper)
        {
            if (helper.Exists("LineWidth"))
            {
                // LineWidth is read as metres here and converted to the current unit, unlike
                // Thickness in FromXmlString.
                LineWidth = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("LineWidth"));
            }

            
            // Coordinates are taken only when the list is still empty, so points already loaded
            // from the X/Y/Z form take precedence over the flat form.
            if (m_CoordinateList.Count <= 0)
            {
                XElement coord = helper.GetXElement(CoordinatesPropertyName);
                if (coord != null)
                {
                    var xsCoords = coord.Elements("Item");

                    if (xsCoords.Count() > 0)
                    {
                        PolylinePoint point = null;
                        // Three Items make one point, read in metres and converted to the current
                        // unit, and i advances inside the constructor call. Six Items give two
                        // points. An Item count that isn't a multiple of three makes the last
                        // ElementAt throw ArgumentOutOfRangeException.
                        for (int i = 0; i < xsCoords.Count();)
                        {
                            point = new PolylinePoint(Sym3DistanceUnit.ConvertToCurrentUnit(double.Parse(xsCoords.ElementAt(i++).Value)),
                                Sym3DistanceUnit.ConvertToCurrentUnit(double.Parse(xsCoords.ElementAt(i++).Value)),
                                Sym3DistanceUnit.ConvertToCurrentUnit(double.Parse(xsCoords.ElementAt(i++).Value)));
                            m_CoordinateList.Add(point);
                        }
                    }
                 
                }
            }

            base.CompareFromXmlString(helper);
        }
        #endregion Store and restore

        #region Event handler

        /// <summary>
        /// Polylines the property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs" /> instance containing the event data.</param>
        private void PolylinePoint_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any change to a single point rewrites the whole list to the component through the
            // setter.
            Coordinates = m_CoordinateList;
        }

        /// <summary>
        /// Callback for when point to collection changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs" /> instance containing the event data.</param>
        private void CoordinateList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove change the point hooks. Replace, Move and Reset still reach the
            // write-back below but hook nothing.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (PolylinePoint newP in e.NewItems)
                {
                    newP.PropertyChanged += PolylinePoint_PropertyChanged;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (PolylinePoint oldP in e.OldItems)
                {
                    oldP.PropertyChanged -= PolylinePoint_PropertyChanged;
                }
            }
            // Assigning the same instance writes the current points out. The setter never calls
            // the getter, so this does not start another rebuild.
            Coordinates = m_CoordinateList;
        }

        #endregion

        #region Method
        /// <summary>
        /// Sets the coordinates.
        /// </summary>
        /// <param name="points">The points.</param>
        public void SetCoordinates(List<double> points)
        {
            // Fewer than three numbers leave the coordinates untouched. The numbers are used as
            // current-unit values, and an incomplete last triple is dropped: seven numbers give
            // two points, and the seventh is ignored.
            if (points.Count < 3)
            {
                return;
            }
            List<PolylinePoint> ilist = new List<PolylinePoint>();
            for (int i = 0; i < points.Count; i = i + 3)
            {
                if (i + 2 < points.Count)
                {
                    var x = points[i];
                    var y = points[i + 1];
                    var z = points[i + 2];
                    ilist.Add(new PolylinePoint(x, y, z));
                }
            }
            SetCoordinates(ilist);
        }


        /// <summary>
        /// Sets the coordinates.
        /// </summary>
        /// <param name="points">The points.</param>
        public void SetCoordinates(List<PolylinePoint> points)
        {
            // A new collection wraps the points and goes through the Coordinates setter, which
            // stores it and, when a component exists, writes it out.
            this.Coordinates = new ObservableCollection<IPolylinePoint>(points);
        }

        #endregion

        #region Undo
        /// <summary>
        /// Creates a undoable edit for the named property and the new value.
        /// </summary>
        /// <param name="propertyName">The name of the propery.</param>
        /// <param name="newValue">The new value of the property.</param>
        /// <returns>An undoable edit</returns>
        public override IUndoableEdit MakeUndoableEdit(string propertyName, object newValue)
        {
            var edit = new UndoableEdit();

            // Coordinate edits are kept as the flat metres string and marked Complex so that
            // ApplyUndoableChange can rebuild them; every other property uses the base edit.
            if (propertyName == CoordinatesPropertyName)
            {
                edit.EditType = UndoableEditType.Complex;
                edit.PropertyValue = CoordinatesToXmlString(newValue as ObservableCollection<IPolylinePoint>);
                return edit;
            }
            else
            {
                return base.MakeUndoableEdit(propertyName, newValue);
            }
        }

        /// <summary>
        /// Applies the undoable change to the named property.
        /// </summary>
        /// <param name="change">The change.</param>
        /// <param name="propertyName">The name of the property to be changed.</param>
        /// <param name="mode">The edit mode to be applied.</param>
        public override void ApplyUndoableChange(IUndoableChange change, string propertyName, UndoEditMode mode)
        {
            if (propertyName == CoordinatesPropertyName)
            {
                // The stored string replaces the points in the collection returned by Coordinates.
                // Subscribed callbacks are then told which change was applied.
                var value = (string)change.GetEditValue(mode);
                CoordinatesFromString(value, Coordinates);
                if (_undoCallback != null)
                {
                    _undoCallback(change, propertyName, mode);
                }
            }
            else
            {
                base.ApplyUndoableChange(change, propertyName, mode);
            }
        }
        /// <summary>
        /// The Undo Callback event
        /// </summary>
        public event UndoCallback UndoChangeApplied
        {
            add
            {
                // A delegate already in the invocation list is not added again, so subscribing the
                // same handler twice still gives one call per undo.
                if (_undoCallback == null || !_undoCallback.GetInvocationList().Contains(value))
                {
                    _undoCallback += value;
                }
            }
            remove
            {
                _undoCallback -= value;
            }
        }

        /// <summary>
        /// Invoked only for coordinate undo changes; other properties go through the base and never
        /// raise it.
        /// </summary>
        private UndoCallback _undoCallback;

        #endregion

    }
}
