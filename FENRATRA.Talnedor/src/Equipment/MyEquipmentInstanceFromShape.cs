/*
 * Models an equipment instance whose 3D shape comes from a list of named model parts, each with
 * its own color and visibility. The part list is built lazily from the project's equipment type,
 * or rebuilt from the "PartVisuals" XML when read from a file. Each part's state is mirrored into
 * two arrays on MComponent3D, "visualPartColourResourceIds" and "visualPartVisibilities", where a
 * part's position in m_parts is its slot. Part change events, the Color and Visible setters and
 * the reflection-based dynamic properties all feed changes into those arrays. Scale is kept in
 * local fields only until a 3D component exists; after that the component holds it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Xml.Linq;

using FENRATRA;
using FENRATRA.Attributes;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Properties;

namespace FENRATRA.Talnedor.Equipment
{
    using FENRATRA.Talnedor.Properties; // before the namespace FENRATRA.Resources
    /// <summary>
    /// Plain data holder pairing a CLR type with its display name, type name and type definition
    /// object.
    /// </summary>
    class UserEquipmentTypeInfo
    {
        public Type Type { get; set; }
        public string DisplayName { get; set; }
        public string TypeName { get; set; }
        public ITypeBase UserEquipmentTypeDefinition { get; set; }
    }
    /// <summary>
    /// The equipment instance file.
    /// This is the meeting point of type-specific and instance-specific stuff
    /// It is descendent from both the type equipment file and the base.
    /// It implements stuff specific to the instance.
    /// Each instance of this is actually a 3D model.
    /// When reading in a new one, it creates a Talnedor model of the base type and then selectively updates its properties.
    /// </summary>
    [Sym3Templatable()]
    public class MyEquipmentInstanceFromShape : MyEquipmentInstanceBase, IMyEquipmentInstanceFromShape
    {
        /// <summary>
        /// ModuleName and SubTypeName both return this fixed value, whatever TypeName resolves to.
        /// </summary>
        public const string TYPE_NAME = "MyEquipmentInstanceFromShape";
        /// <summary>
        /// ToXmlString compares each scale against this value and skips writing any axis that
        /// equals it.
        /// </summary>
        public const double DEFAULT_SCALE = 1.0;
        // this exists to prevent Reentrant calls to NotifyDynamicPropertyChanged
        private bool lockUpdate = false;
        /// <summary>
        /// Backing list for Parts. The Parts getter fills it when empty, and FromXmlString clears
        /// and refills it, so a part's position here is also its slot in the component arrays.
        /// </summary>
        private ObservableCollection<IUserEquipmentPart> m_parts = new ObservableCollection<IUserEquipmentPart>();
        /// <summary>
        /// "MyEquipment" acts as a marker for an unresolved name. The TypeName getter replaces it
        /// on first read, and CompareFromXmlString can overwrite it from the XML "type" attribute.
        /// </summary>
        private string m_typeName = "MyEquipment";
        private string m_typeDisplayName = "MyEquipment";
        /// <summary>
        /// The three scale fields are only returned while MComponent3D is null; once a component
        /// exists, the getters read its scale properties instead.
        /// </summary>
        private double m_scaleX = DEFAULT_SCALE;
        private double m_scaleY = DEFAULT_SCALE;
        private double m_scaleZ = DEFAULT_SCALE;
        #region "Constuctors"
        public MyEquipmentInstanceFromShape(IBaseProject project) : base(project)
        {

        }

        public MyEquipmentInstanceFromShape(IBaseProject project, string xml) : base(project, xml)
        {

        }
        public MyEquipmentInstanceFromShape(IBaseProject project, string name, long identifier)
            : base(project, name, identifier)
        {
        }
        #endregion
        public override string ModuleName { get { return TYPE_NAME; } }


        /// <summary>
        /// Base initialization runs first so that MComponent3D and the project are in place before
        /// parts are built and pushed into the component arrays.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // Reading Parts here can build the part list before this handler is attached, so those
            // parts get no Add event; the lazy fill subscribes each new part itself for that
            // reason.
            Parts.CollectionChanged += Parts_CollectionChanged;
            // update the new and unmanaged versions of the parts accordin
            UpdatePartsVisibilityAndColor();
        }

        /// <summary>
        /// Resolves the name once and caches it. For example, if the field still holds
        /// "MyEquipment" and MComponent3D is null, it stores GetType().Name; a component that
        /// appears later won't change the cached value.
        /// </summary>
        public override string TypeName
        {
            get
            {
                if (m_typeName.Equals("MyEquipment"))
                {
                    if (MComponent3D != null)
                    {
                        m_typeName = MComponent3D.TypeName;
                    }
                    else m_typeName = GetType().Name;
                }
                return m_typeName;
            }
        }

        public override string SubTypeName
        {
            get { return TYPE_NAME; }
        }

        /// <summary>
        /// Prefers the component's module display name and falls back to the stored default only
        /// when there is no component.
        /// </summary>
        public override string DisplayTypeName
        {
            get
            {
                if (MComponent3D != null)
                {
                    return MComponent3D.ModuleDisplayName;
                }
                return m_typeDisplayName;
            }
        }
        #region "UI Stuff"
        public override object Image16
        {
            get
            {
                return Resources.Equipment_Custom_16;
            }
        }

        /// <summary>
        /// Uses the equipment type's large icon when a type is known, otherwise the generic custom
        /// icon.
        /// </summary>
        public override object Image32
        {
            get

            {
                if (TypeEquipment != null)
                {
                    return TypeEquipment.Image32;
                }
                else
                    return Resources.Equipment_Custom_32;
            }
        }


        [Browsable(true), Category("Geometry")]
        [DisplayName("Scale X")]
        [Sym3ExportImport()]
        [Sym3Templatable(true)]
        public double ScaleX
        {
            get
            {

                if (MComponent3D == null) return m_scaleX;
                return MComponent3D.GetPropertyDouble("scaleX");

            }
            set
            {
                // A value of zero or below is passed to ThrowExceptionForUI before anything is
                // stored.
                if (value <= 0) ThrowExceptionForUI("Scale X must > 0");
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("scaleX", value);
                }
                m_scaleX = value;
                NotifyPropertyChanged("ScaleX");
            }
        }

        [Browsable(true), Category("Geometry")]
        [DisplayName("Scale Y")]
        [Sym3ExportImport()]
        [Sym3Templatable(true)]
        public double ScaleY
        {
            get
            {
                if (MComponent3D == null) return m_scaleY;
                return MComponent3D.GetPropertyDouble("scaleY");

            }
            set
            {
                if (value <= 0) ThrowExceptionForUI("Scale Y must > 0");
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("scaleY", value);
                }
                m_scaleY = value;
                NotifyPropertyChanged("ScaleY");
            }
        }

        [Browsable(true), Category("Geometry")]
        [DisplayName("Scale Z")]
        [Sym3ExportImport()]
        [Sym3Templatable(true)]
        public double ScaleZ
        {
            get
            {
                if (MComponent3D == null) return m_scaleZ;
                return MComponent3D.GetPropertyDouble("scaleZ");


            }
            set
            {
                if (value <= 0) ThrowExceptionForUI("Scale Z must > 0");
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("scaleZ", value);
                }
                m_scaleZ = value;
                NotifyPropertyChanged("ScaleZ");
            }
        }

        [Browsable(true), Category("Visual")]
        [DisplayName("Color")]
        [Sym3ExportImport()]
        public override IResourceColor Color
        {
            set
            {
                if (value != null)
                {
                    foreach (UserEquipmentPart part in Parts)
                    {
                        part.ColorId = value.Id;
                    }
                }
            }
        }

        [Browsable(true), Category("Visual")]
        [DisplayName("Visible")]
        [Sym3ExportImport()]
        public override bool Visible
        {
            // Applies one visibility to every part in the list.
            set
            {
                foreach (UserEquipmentPart part in Parts)
                {
                    part.Visible = value;
                }
            }
        }

        public ObservableCollection<IUserEquipmentPart> Parts
        {
            // Works in two modes. When the list is empty it builds parts from the project's
            // equipment type; when it already has parts, every read re-syncs their color and
            // visibility from the component arrays.
            get
            {
                if (m_parts.Count == 0)
                {
                    // With no project, the empty list is returned without caching anything, so a
                    // later read tries the build again.
                    if (Sym3Project == null) return m_parts;

                    // If the type lookup finds nothing of the expected kind, no parts are created
                    // and the next read retries.
                    ITypeMyEquipmentFromShape TypeMyEquipment = Sym3Project.MyEquipmentTypes.Get(TypeName) as ITypeMyEquipmentFromShape;
                    if (TypeMyEquipment != null)
                    {
                        int i = 0;
                        foreach (ModelPart mp in TypeMyEquipment.ModelParts)
                        {
                            UserEquipmentPart part = new UserEquipmentPart(this);
                            // Index follows ModelParts order, and that order is the slot each part
                            // uses in the component arrays.
                            part.Index = i;
                            part.Name = mp.PartName;
                            // A null ColorId means no project color is assigned, which leaves the
                            // part with DefaultColor from the model.
                            part.ColorId = null;
                            part.DefaultColor = mp.ARGBColour;
                            part.Visible = true;
                            m_parts.Add(part);
                            part.PropertyChanged += Part_PropertyChanged;
                            i += 1;
                        }
                    }
                }
                else
                {
                    // if we have parts try to reset the visibility and colors from the Talnedor model
                    if (MComponent3D != null)
                    {
                        // Stored colors and visibilities in the component override the in-memory
                        // part state on every read of this property.
                        foreach (UserEquipmentPart part in m_parts)
                        {
                            part.SetColorId(GetUnmanagedPartColorByIndex(part.Index));
                            part.SetVisibility(GetUnmanagedPartVisibilityByIndex(part.Index));
                        }

                    }
                }

                return m_parts;
            }
            set
            {
                // Stores the given collection directly as the backing list.
                m_parts = value;
            }

        }

        #endregion

        #region overrides
        [Browsable(false)]
        public override string OperationMode
        {
            get
            {
                return base.OperationMode;
            }
            set { base.OperationMode = value; }
        }

        public override string ToXmlString()
        {
            // SecurityElement.Escape replaces XML special characters such as & and < so the type
            // and name can't break the attributes.
            string xmlText = string.Format("<Component3D type=\"{0}\" name=\"{1}\" version=\"{2}\">\n", System.Security.SecurityElement.Escape(TypeName), System.Security.SecurityElement.Escape(Name), baseProject.CurrentProjectVersion);
            ToolXmlFormatterHelper formatter = new ToolXmlFormatterHelper();
            formatter.AddString(base.ToXmlString());
            formatter.AddList("PartVisuals", Parts);

            // Don't write the scale, its in the Model File
            if (MComponent3D == null)
            {
                // write these manually otherwise they go into the props set
                if (ScaleX != DEFAULT_SCALE) formatter.AddElement("ScaleX", ScaleX);
                if (ScaleY != DEFAULT_SCALE) formatter.AddElement("ScaleY", ScaleY);
                if (ScaleZ != DEFAULT_SCALE) formatter.AddElement("ScaleZ", ScaleZ);
            }
            return xmlText + formatter.ToString() + "</Component3D>\n";
        }

        public override void FromXmlString(string xmlText)
        {
            // Both string and XElement overloads wrap their input in a helper and share the helper
            // overload.
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            FromXmlString(helper);
        }

        public override void FromXmlString(XElement rootElement)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);
            FromXmlString(helper);
        }

        /// <summary>
        /// Reads in this order: parts from "PartVisuals", then per-part fallback elements, then
        /// base state, then type and scale when there is no component.
        /// </summary>
        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            // restore parts here otherwise everything gets wiped
            m_parts.Clear();

            // from the actual file
            XElement partVisuals = helper.GetXElement("PartVisuals");
            if (partVisuals != null)
            {
                var nodes = partVisuals.Elements("Item");
                int index = 0;
                // The index only advances for non-null items, so the Nth parsed item takes
                // component slot N.
                foreach (XElement partVisual in nodes)
                {
                    if (partVisual != null)
                    {
                        UserEquipmentPart part = new UserEquipmentPart(this);
                        XElement p = partVisual;
                        part.Index = index;
                        part.FromXmlString(p);
                        m_parts.Add(part);
                        part.PropertyChanged += Part_PropertyChanged;
                        // Each restored part is pushed into the component arrays straight away;
                        // this does nothing while MComponent3D is null.
                        UpdatePartVisibilityAndColor(part, (uint)index++);
                    }
                }
            }
            // When the XML had no PartVisuals, reading Parts rebuilds the list from the equipment
            // type. Each part then reads "<Name>Color" and "<Name>Visible"; for example, a part
            // "Door" looks for "DoorColor" and "DoorVisible".
            if (m_parts.Count == 0)
            {
                foreach (UserEquipmentPart part in Parts)
                {
                    if (helper.Exists(part.Name + "Color"))
                    {
                        part.ColorId = helper.GetGuid(part.Name + "Color");
                    }

                    if (helper.Exists(part.Name + "Visible"))
                    {
                        part.Visible = helper.GetBoolean(part.Name + "Visible");
                    }
                }
            }
            // Base state is read only after the parts exist.
            base.FromXmlString(helper);

            // the visibilities and colors are also saved in the model itself
            // need to check and load from there too if we are compatible

            if (MComponent3D == null)
            {
                // CompareFromXmlString does some weird init and comparison. Not needed when we read from file
                // but when we have a model type
                CompareFromXmlString(helper);
            }
        }

        public override void CompareFromXmlString(string xmlText)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            CompareFromXmlString(helper);
        }

        /// <summary>
        /// Sets the type name from the root "type" attribute when present, then applies any scale
        /// found, then defers to the base.
        /// </summary>
        public override void CompareFromXmlString(IToolXmlToObjectHelper helper)
        {
            // this compares the actual model file for compability and updates the equipment instances visual and shape colors

            // check if we have a type and apply it.
            // type="MotorUnit"
            if (helper.GetElementAttributeValue("type") != null)
            {
                m_typeName = helper.GetElementAttributeValue("type");
            }


            // we have to check for invalid scale values which can occur when saving. 
            if (helper.Exists("ScaleX"))
            {
                double scaleX = 1.0;
                // A scale is applied only when it parses and differs from 1.0. An existing
                // non-default scale therefore survives an XML value of 1.0 or an unreadable value,
                // and the assignment still goes through the positive-value check in the setter.
                if (helper.GetDouble("ScaleX", ref scaleX) && scaleX != 1.0)
                {
                    ScaleX = scaleX;
                }

            }
            if (helper.Exists("ScaleY"))
            {
                double scaleY = 1.0;
                if (helper.GetDouble("ScaleY", ref scaleY) && scaleY != 1.0)
                {
                    ScaleY = scaleY;
                }

            }
            if (helper.Exists("ScaleZ"))
            {
                double scaleZ = 1.0;
                if (helper.GetDouble("ScaleZ", ref scaleZ) && scaleZ != 1.0)
                {
                    ScaleZ = scaleZ;
                }
            }

            base.CompareFromXmlString(helper);
        }

        public override void UpdatePartsVisibilityAndColor()
        {
            // When m_parts is empty, reading Parts builds the list from the type, so the arrays
            // are sized to the model's part count. This happens before the component check below,
            // so the build can take place even without a component.
            int partCount = m_parts.Count == 0 ? Parts.Count : m_parts.Count;
            if (MComponent3D == null) return;
            // init the arrays
            if (MComponent3D.GetPropertyUShortArray("visualPartColourResourceIds") == null)
            {
                MComponent3D.SetPropertyUShortArray("visualPartColourResourceIds", new ushort[partCount]);
            }

            if (MComponent3D.GetPropertyBoolArray("visualPartVisibilities") == null)
            {
                MComponent3D.SetPropertyBoolArray("visualPartVisibilities", Enumerable.Repeat(true, partCount).ToArray());
            }
            uint idx = 0;
            // Writes each part into the slot equal to its position in m_parts.
            foreach (UserEquipmentPart part in m_parts)
            {
                UpdatePartVisibilityAndColor(part, idx++);
            }
            base.UpdatePartsVisibilityAndColor();
        }

        /// <summary>
        /// Pushes one part's state into the component: it hides the named part when it is
        /// invisible, stores its visibility in the array slot, applies its resolved color, and
        /// stores the color index.
        /// </summary>
        public void UpdatePartVisibilityAndColor(UserEquipmentPart p, uint partIdx)
        {
            // visualPartVisibilities
            if (MComponent3D == null) return;
            // Only hiding is applied through SetVisible here; a visible part relies on the array
            // entry alone.
            if (!p.Visible)
            {
                MComponent3D.SetVisible(p.Name, p.Visible);
            }
            MComponent3D.SetPropertyBoolArrayIndex("visualPartVisibilities", partIdx, p.Visible);


            IResourceColor rc = FindSym3Color(p.ColorId);
            UpdatePartColor(p.Name, rc);
            // A part with no color or an unknown color id gets index 0. For example, a null
            // ColorId gives rc null and writes 0.
            int colorIndex = rc == null ? 0 : rc.Index;

            // The cast to ushort keeps only the low 16 bits of the color index.
            MComponent3D.SetPropertyUShortArrayIndex("visualPartColourResourceIds", partIdx, (ushort)colorIndex);
        }


        // whenever we add or remove an array need to update the new UserEquipmentPart event
        private void Parts_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {

            // Keeps Part_PropertyChanged attached to added parts and detaches it from removed
            // ones; other actions such as Reset or Replace are ignored.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (UserEquipmentPart part in e.NewItems)
                {
                    if (part != null)
                    {
                        part.PropertyChanged += Part_PropertyChanged;
                    }
                }

            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (UserEquipmentPart part in e.OldItems)
                {
                    if (part != null)
                    {
                        part.PropertyChanged -= Part_PropertyChanged;
                    }
                }
            }
        }

        // this get called when the individual part properties change in the collection changes
        // this is only really purpose to keeping the MComponent3D properly updated
        private void Part_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Events from senders that are not UserEquipmentPart are ignored.
            UserEquipmentPart p = sender as UserEquipmentPart;
            if (p == null) return;
            if (e.PropertyName == "PartColor_New")
            {
                // Resolves the part's new color id to a project color, or null when the part has
                // no color or the id is unknown.
                IResourceColor rc = FindSym3Color(p.ColorId);

                if (MComponent3D != null)
                {
                    int colorIndex = rc == null ? 0 : rc.Index;

                    // When the component has a color array, the color index goes into the part's
                    // slot. Without the array, a found color is set directly on the named part.
                    if (MComponent3D.GetPropertyUShortArray("visualPartColourResourceIds") != null)
                    {
                        // This bound check skips parts whose Index lies beyond the current array
                        // length.
                        if (MComponent3D.GetPropertyUShortArray("visualPartColourResourceIds").Length > p.Index)
                        {

                            MComponent3D.SetPropertyUShortArrayIndex("visualPartColourResourceIds", (uint)p.Index, (ushort)colorIndex);
                        }


                    }
                    else if (rc != null)
                    {
                        MComponent3D.SetColor(p.Name, rc.PrimaryColor);
                    }
                }
                // Mirrors the color into a reflected "<Name>Color" property on this instance, for
                // example "DoorColor" for a part named "Door".
                string colorPropertyName = p.Name + "Color";
                ReflectionSupport.SetPropertyValue(this, colorPropertyName, rc);
            }
            else if (e.PropertyName == "Visible")
            {
                if (MComponent3D != null)
                {
                    MComponent3D.SetVisible(p.Name, p.Visible);
                }
            }

            // Every part property change, not just color or visibility, ends with a full re-sync
            // of all parts into the component.
            UpdatePartsVisibilityAndColor();
        }


        // The only way I can see the partColor changing is for it to be an article3DColour attribute on a property
        private void Color_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Reapplies a color to each part whose resolved color is the very object that raised
            // the event; == on interface types compares references.
            if (e.PropertyName == "PrimaryColor")
            {

                foreach (UserEquipmentPart part in m_parts)
                {
                    var rc = FindSym3Color(part.ColorId);
                    if (rc == (sender as IResourceColor))
                    {
                        if (rc != null)
                        {
                            UpdatePartColor(part.Name, rc);
                        }
                    }
                }

            }
        }

        #endregion
        #region "UI support functions"

        public IResourceColor FindSym3Color(Guid? id)
        {
            // Returns null when there is no id or no project, so callers treat a missing color the
            // same as an unknown one.
            if (!id.HasValue)
            {
                return null;
            }
            if (Sym3Project == null) return null;
            return Sym3Project.Colors.GetById(id.Value) as IResourceColor;
        }

        /// <summary>
        /// Decodes a stored color slot back into a project color id. Value 0 means no color; any
        /// other value c selects Colors[c - 1]. For example, c = 3 with five colors returns
        /// Colors[2].Id, and c = 9 with five colors returns null.
        /// </summary>
        public Guid? GetUnmanagedPartColorByIndex(int index)
        {

            if (MComponent3D == null)
            {
                return null;
            }
            if (MComponent3D.GetPropertyUShortArray("visualPartColourResourceIds") == null)
            {
                return null;
            }

            ushort[] arr = MComponent3D.GetPropertyUShortArray("visualPartColourResourceIds");
            if (arr.Length > index)
            {
                ushort c = arr[index];
                // c - 1 is computed as an int, so c = 0 gives -1 and would pass the count test;
                // the c > 0 test excludes that case.
                if (Sym3Project.Colors.Count > c - 1 && c > 0)
                {
                    return Sym3Project.Colors[c - 1].Id;
                }
            }
            return null;
        }

        /// <summary>
        /// Treats a part as visible when there is no component, no visibility array, or no slot for
        /// the index.
        /// </summary>
        public bool GetUnmanagedPartVisibilityByIndex(int index)
        {
            if (MComponent3D == null) return true;
            if (MComponent3D.GetPropertyBoolArray("visualPartVisibilities") == null) return true;

            bool[] arr = MComponent3D.GetPropertyBoolArray("visualPartVisibilities");
            if (arr.Length <= index) return true;
            return arr[index];

        }

        /// <summary>
        /// Returns the first part with an exact, case-sensitive name match. It searches the backing
        /// list directly, so it finds nothing before Parts has been built or read from XML.
        /// </summary>
        private IUserEquipmentPart GetPart(string partName)
        {
            foreach (IUserEquipmentPart part in m_parts)
            {
                if (part.Name == partName)
                {
                    return part;
                }
            }
            return null;
        }

        /// <summary>
        /// Notifies the teiserver that a dynamic property has changed.
        /// Includes the bool if its a visibility etc
        /// </summary>
        /// <param name="propertyName"></param>
        public void NotifyDynamicPropertyChanged(string propertyName)
        {
            // Any call made while another is still running, including one set off by the part
            // updates below, returns immediately without notifying.
            if (lockUpdate) return;
            lockUpdate = true;
            try
            {
                ToolSym3ReflectionSupport helper = new ToolSym3ReflectionSupport(this);
                string partName = helper.GetPropertyEquipmentPartName(propertyName);
                // lets at least call the notifypropertychanged
                if (string.IsNullOrEmpty(partName))
                {
                    partName = propertyName;
                }
                object o = helper.GetPropertyValue(propertyName);
                if (helper.HasPartColourAttribute(propertyName))
                {
                    var p = GetPart(partName);
                    if (p != null)
                    {
                        if (o != null)
                        {
                            // A value that is not an IResourceColor makes this cast throw; the
                            // catch below then swallows it and the notification is skipped.
                            p.ColorId = ((IResourceColor)o).Id;
                        }
                        else
                        {
                            p.ColorId = null;
                        }
                    }

                }
                else if (helper.HasPartVisibiltyAttribute(propertyName))
                {
                    // A null visibility value leaves the part unchanged.
                    if (o != null)
                    {
                        var p = GetPart(partName);
                        if (p != null)
                        {
                            p.Visible = (bool)(o);
                        }
                    }
                }

                base.NotifyPropertyChanged(propertyName);
            }
            catch
            {
            }
            // The flag is cleared after the catch, so a swallowed exception does not leave updates
            // blocked.
            lockUpdate = false;
        }

        /// <summary>
        /// Copies each part's state into its reflected "&lt;Name&gt;Visible" and
        /// "&lt;Name&gt;Color" properties. Reading Parts here builds the list first if it is empty.
        /// </summary>
        public void InitProperties()
        {
            foreach (IUserEquipmentPart part in Parts)
            {
                string partName = part.Name + "Visible";
                ReflectionSupport.SetPropertyValue(this, partName, part.Visible);
                IResourceColor rc = FindSym3Color(part.ColorId);
                partName = part.Name + "Color";
                ReflectionSupport.SetPropertyValue(this, partName, rc);
            }
        }


        /// <summary>
        /// Rebuilds the component state from the reflected properties that carry a visual item
        /// state. Colors and part visibilities are collected into lists, while other booleans and
        /// layers are written as named properties.
        /// </summary>
        public override void InitVisualItemStates()
        {
            if (MComponent3D == null) return;

            List<ushort> lsColourIndex = new List<ushort>();
            List<bool> lsVisibility = new List<bool>();

            // This assumes the indexes go the same order as the equipment parts collection
            // Go through all the properties that have an PartColour item state
            foreach (PropertyInfo info in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {

                string itemStateName = ToolSym3ReflectionSupport.GetVisualItemState(info);
                if (itemStateName != null)
                {
                    string[] subItems = itemStateName.Split(new char[] { ';' });
                    // Every color property with an item state adds an entry, using 0 for null,
                    // whatever its item-state name.
                    if (info.PropertyType == typeof(IResourceColor))
                    {
                        IResourceColor rc = info.GetValue(this, null) as IResourceColor;
                        if (rc == null)
                        {
                            lsColourIndex.Add(0);
                        }
                        else
                        {
                            lsColourIndex.Add((ushort)rc.Index);
                        }
                    }
                    else if (info.PropertyType == typeof(bool))
                    {
                        bool b = (bool)info.GetValue(this, null);
                        // Only booleans whose item state starts with "visualPartVisibilities" go
                        // into the visibility array; any other boolean is set as its own named
                        // property.
                        if (!itemStateName.StartsWith("visualPartVisibilities"))
                        {
                            MComponent3D.SetPropertyBoolean(itemStateName, b);
                        }
                        else
                        {
                            lsVisibility.Add(b);
                        }
                    }
                    else if (info.PropertyType == typeof(ILayer))
                    {
                        ILayer layer = info.GetValue(this, null) as ILayer;
                        if (layer == null)
                        {
                            // A null layer is stored as 0, otherwise as its LayerId.
                            MComponent3D.SetPropertyInteger(itemStateName, 0);
                        }
                        else
                        {
                            MComponent3D.SetPropertyInteger(itemStateName, (int)layer.LayerId);
                        }
                    }
                }

            }
            // Both arrays are replaced outright, so they end up with exactly as many entries as
            // matching properties were found.
            MComponent3D.SetPropertyUShortArray("visualPartColourResourceIds", lsColourIndex.ToArray());
            MComponent3D.SetPropertyBoolArray("visualPartVisibilities", lsVisibility.ToArray());
        }

        /// <summary>
        /// Expects an item state of the form "arrayName;index"; for example,
        /// "visualPartColourResourceIds;2" writes rc.Index into slot 2. Any other shape is ignored.
        /// A non-numeric index makes uint.Parse throw, and rc must be non-null because its Index is
        /// read.
        /// </summary>
        protected override void UpdateVisualColourProperty(string itemStateName, IResourceColor rc)
        {
            string[] subItems = itemStateName.Split(new char[] { ';' });
            if (subItems.Length == 2)
            {
                uint index = uint.Parse(subItems[1]);
                MComponent3D.SetPropertyUShortArrayIndex(subItems[0], index, (ushort)rc.Index);
            }
        }

        /// <summary>
        /// Same "arrayName;index" parsing as the color variant, writing a boolean into the named
        /// array slot.
        /// </summary>
        protected override void UpdateVisualBoolProperty(string itemStateName, bool value)
        {
            string[] subItems = itemStateName.Split(new char[] { ';' });
            if (subItems.Length == 2)
            {
                uint index = uint.Parse(subItems[1]);
                MComponent3D.SetPropertyBoolArrayIndex(subItems[0], index, value);
            }
        }

        /// <summary>
        /// Sets the color of the given MyEquipment part.
        /// </summary>
        /// <param name="partName">Name of the part from the Talnedor model part name list</param>
        /// <param name="color">Color to set it to, you can set it to null to reset it to default</param>
        /// <returns></returns>
        public bool SetPartColor(string partName, IResourceColor color)
        {
            // Returns false for an unknown part name. A null color clears the part's color, and a
            // different color id is assigned only when it actually changes.
            var part = GetPart(partName);
            if (part == null) return false;
            if (color == null)
            {
                part.ColorId = null;
            }
            else
            {
                if (part.ColorId != color.Id)
                {
                    part.ColorId = color.Id;
                }
            }
            return true;
        }

        /// <summary>
        /// Gets the color of the given MyEquiment part
        /// </summary>
        /// <param name="partName">name of the part</param>
        /// <returns>null if the part has not been set or found</returns>
        public IResourceColor GetPartColor(string partName)
        {
            // Returns null both for an unknown part and for a part with no color, so callers can't
            // tell the two apart.
            var part = GetPart(partName);
            if (part == null) return null;
            if (!part.ColorId.HasValue)
            {
                return null;
            }
            return Sym3Project.Colors.GetById(part.ColorId.Value) as IResourceColor; ;
        }

        /// <summary>
        /// Sets the visibility of the given MyEquipment part.
        /// </summary>
        /// <param name="partName">Name of the part from the Talnedor model part name list</param>
        /// <param name="Visible">true if it should be visible, false otherwise</param>
        /// <returns>True if the part was found</returns>
        public bool SetPartVisible(string partName, bool visible)
        {
            // Returns false only when no part has that name.
            var part = GetPart(partName);
            if (part == null) return false;
            part.Visible = visible;
            return true;
        }

        /// <summary>
        /// Gets the visibility of the given MyEquipment part
        /// </summary>
        /// <param name="partName">The name of the MyEquipment part</param>
        /// <returns>false if the part could not be found or its not visible</returns>
        public bool GetPartVisible(string partName)
        {
            // An unknown part name returns false, the same result as a hidden part.
            var part = GetPart(partName);
            if (part == null) return false;
            return part.Visible;
        }

        #endregion


    }
}
