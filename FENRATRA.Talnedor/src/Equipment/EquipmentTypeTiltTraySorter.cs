/*
 * Defines a tilt-tray sorter equipment type that adds optional free-tray and occupied-tray colors
 * to the standard equipment type. Each color is stored only as a nullable Guid and is looked up
 * again in the project's color collection on every read. The property grid edits the color
 * objects, while the ids are what get saved. Saving writes the id, the name and any color ids that
 * are set, and loading runs the base loader before it reads the color ids.
 */
namespace FENRATRA.Talnedor.Equipment
{
    public class EquipmentTypeTiltTraySorter : EquipmentTypeStandard, FENRATRA.Talnedor.IEquipmentTypeTiltTraySorter
    {
        public EquipmentTypeTiltTraySorter(FENRATRA.IBaseProject project, System.Type type, System.Reflection.Assembly assembly) : base(project, type, assembly)
        {
        }

        #region - Properties -
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Tray")]
        [System.ComponentModel.DisplayName("Tray Free")]
        [FENRATRA.Attributes.Sym3Editor("ResourceColorEditor", (string[])null, "(None)")]
        public FENRATRA.Talnedor.IResourceColor TrayFreeColor
        {
            get
            {
                // Returns null in several cases: no id is set, the project or its color list is
                // absent, or the id matches nothing. It also returns null when the match is not an
                // IResourceColor, because the `as` cast yields null instead of throwing.
                if (!TrayFreeColorId.HasValue) return null;
                if (Sym3Project == null) return null;
                if (Sym3Project.Colors == null) return null;
                return Sym3Project.Colors.GetById(TrayFreeColorId.Value) as IResourceColor;
            }
            set
            {
                // Only the id is kept, so assigning null clears the choice. The change notice uses
                // the object property's name so bound editors refresh the shown color.
                if (value == null) TrayFreeColorId = null; else TrayFreeColorId = value.Id;
                NotifyPropertyChanged("TrayFreeColor");
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Tray")]
        [System.ComponentModel.DisplayName("Tray Occupied")]
        [FENRATRA.Attributes.Sym3Editor("ResourceColorEditor", (string[])null, "(None)")]
        public FENRATRA.Talnedor.IResourceColor TrayOccupiedColor
        {
            get
            {
                // Same lookup and null cases as the free color, keyed by the occupied id.
                if (!TrayOccupiedColorId.HasValue) return null;
                if (Sym3Project == null) return null;
                if (Sym3Project.Colors == null) return null;
                return Sym3Project.Colors.GetById(TrayOccupiedColorId.Value) as IResourceColor;
            }
            set
            {
                if (value == null) TrayOccupiedColorId = null; else TrayOccupiedColorId = value.Id;
                NotifyPropertyChanged("TrayOccupiedColor");
            }
        }
        #endregion

        #region - Hidden Properties -
        /// <summary>
        /// These ids are hidden from the property grid and are the stored state behind both color
        /// properties. Setting them directly raises no change notice.
        /// </summary>
        [System.ComponentModel.Browsable(false)] public System.Guid? TrayFreeColorId { get; set; }
        [System.ComponentModel.Browsable(false)] public System.Guid? TrayOccupiedColorId { get; set; }
        #endregion

        #region - Common -
        public override string ToXmlString()
        {
            var xml = new FENRATRA.ToolXmlFormatterHelper("EquipmentTypeTiltTraySorter");
            xml.AddElement("Id", Id);
            xml.AddElement("Name", m_name);
            // An unset id writes no element.
            if (TrayFreeColorId.HasValue) xml.AddElement("TrayFreeColor", (object)TrayFreeColorId);
            if (TrayOccupiedColorId.HasValue) xml.AddElement("TrayOccupiedColor", (object)TrayOccupiedColorId);
            return xml.ToString();
        }

        public override void FromXmlString(string xmlText)
        {
            // The string and element entry points both wrap their input in a helper and hand off
            // to the helper overload, so the parsing rules sit in one place.
            FENRATRA.IToolXmlToObjectHelper helper = new FENRATRA.ToolXmlToObjectHelper(xmlText);
            FromXmlString(helper);
        }
        public override void FromXmlString(System.Xml.Linq.XElement rootElement)
        {
            FENRATRA.IToolXmlToObjectHelper helper = new FENRATRA.ToolXmlToObjectHelper(rootElement);
            FromXmlString(helper);
        }
        public override void FromXmlString(FENRATRA.IToolXmlToObjectHelper helper)
        {
            // The base call runs first so shared fields load before the tray colors. A color
            // element missing from the XML leaves the current id as it is rather than clearing it.
            base.FromXmlString(helper);
            if (helper.Exists("TrayFreeColor")) TrayFreeColorId = helper.GetGuid("TrayFreeColor");
            if (helper.Exists("TrayOccupiedColor")) TrayOccupiedColorId = helper.GetGuid("TrayOccupiedColor");
        }
        #endregion

        #region - Forced -
        public override string TypeName { get { return "TiltTraySorter"; } }
        public override object Image16 { get { return Properties.Resources.Equipment_TiltTraySorter_16; } }
        public override object Image32 { get { return Properties.Resources.Equipment_TiltTraySorter_32; } }
        /// <summary>
        /// This passes straight through to the base value, so tilt-tray sorters report metadata the
        /// same way standard types do.
        /// </summary>
        public override bool HasMetadata { get { return base.HasMetadata; } }
        #endregion
    }
}
