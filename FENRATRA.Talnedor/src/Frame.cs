/*
 * A frame has a default window reference, a position and a size. It writes itself to a "Frame" XML
 * element: first the base object's content, then WindowId, X, Y, Width and Height. The string and
 * XElement overloads each wrap their input in a ToolXmlToObjectHelper, and all reading then goes
 * through the helper overload. The window is stored only as a nullable Guid and is looked up in
 * the project's Windows collection each time DefaultWindow is read. The property setters raise
 * PropertyChanged with the property's name.
 */
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Properties;
using System;
using System.ComponentModel;
using System.Xml.Linq;

namespace FENRATRA.Talnedor
{
    using FENRATRA.Talnedor.Properties; // before the namespace FENRATRA.Resources
    #region Frame

    [Sym3Explorable(true)]
    public class Frame : Sym3BaseObject, IFrame
    {
        public Frame(IBaseProject project) : base(project) { }

        public override string TypeName
        {
            get { return "Frame"; }
        }

        #region ICloneable Members

        public override object Clone()
        {
            return null;
        }

        #endregion


        #region Tree image

        public override int ImageOpenedIndex
        {
            get { return 7; }
        }

        public override int ImageClosedIndex
        {
            get { return 6; }
        }

        public override object Image16
        {
            get { return Resources.Frame16; }
        }

        public override object Image32
        {
            get { return Resources.Frame32; }
        }

        #endregion

        #region Serialization/Deserialization
        public override string ToXmlString()
        {
            // The root element name matches TypeName.
            var formatter = new ToolXmlFormatterHelper("Frame");

            // The base object's XML is added first, so the common fields come before the
            // frame-specific ones.
            formatter.AddString(base.ToXmlString());

            // The window
            formatter.AddElement("WindowId", DefaultWindow);

            // The position
            formatter.AddElement("X", X);
            formatter.AddElement("Y", Y);

            // The size
            formatter.AddElement("Width", Width);
            formatter.AddElement("Height", Height);

            return formatter.ToString();
        }

        public override void FromXmlString(string xmlText)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);

            FromXmlString(helper);
        }

        public override void FromXmlString(XElement rootElement)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);

            FromXmlString(helper);
        }

        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            // The base class reads its common fields first, then the frame reads its own fields
            // from the same helper.
            base.FromXmlString(helper);

            // The position
            helper.GetInteger("X", ref m_positionX);
            helper.GetInteger("Y", ref m_positionY);

            // The size
            helper.GetInteger("Width", ref m_width);
            helper.GetInteger("Height", ref m_height);

            // The window
            m_defaultWindowId = helper.GetGuid("WindowId");
        }
        #endregion

        #region Properties
        [Sym3ExportImport]
        [Browsable(true), Category("General"), DisplayName("Name")]
        public override string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                base.Name = value;
            }
        }

        [Browsable(true), Category("General"), Sym3Editor("WindowEditor")]
        public IWindow DefaultWindow
        {
            get
            {
                // No stored id means no default window.
                if (!m_defaultWindowId.HasValue)
                    return null;

                if (Sym3Project.Windows == null)
                    return null;

                // Because of the as-cast, the result is null if the object with this id is not an
                // IWindow.
                return Sym3Project.Windows.GetById(m_defaultWindowId.Value) as IWindow;
            }
            set
            {
                // Assigning null clears the link. Otherwise only the window's Id is kept, not a
                // reference to the window object.
                if (value == null)
                    m_defaultWindowId = null;
                else
                    m_defaultWindowId = value.Id;

                // The notification is raised even when the new value equals the old one.
                NotifyPropertyChanged("DefaultWindow");
            }
        }

        [Sym3ExportImport]
        [Browsable(true), Category("Geometry"), DisplayName("X")
        , Description("")
        ]
        public int X
        {
            get
            {
                return m_positionX;
            }
            set
            {
                // There is no range check, so negative positions are accepted.
                m_positionX = value;
                NotifyPropertyChanged("X");
            }
        }

        [Sym3ExportImport]
        [Browsable(true), Category("Geometry"), DisplayName("Y")]
        public int Y
        {
            get
            {
                return m_positionY;
            }
            set
            {
                m_positionY = value;
                NotifyPropertyChanged("Y");
            }
        }

        [Sym3ExportImport]
        [Browsable(true), Category("Geometry"), DisplayName("Width")]
        public int Width
        {
            get
            {
                return m_width;
            }
            set
            {
                // For example, 0 or -5 throws and leaves m_width and the notification untouched,
                // while 1 is accepted.
                if (value < 1)
                    throw new Exception("Minimum value is 1");

                m_width = value;
                NotifyPropertyChanged("Width");
            }
        }

        [Sym3ExportImport]
        [Browsable(true), Category("Geometry"), DisplayName("Height")]
        public int Height
        {
            get
            {
                return m_height;
            }
            set
            {
                // The same rule applies as for Width: values below 1 throw before the field
                // changes.
                if (value < 1)
                    throw new Exception("Minimum value is 1");

                m_height = value;
                NotifyPropertyChanged("Height");
            }
        }


        #endregion

        #region Members
        /// <summary>
        /// Null means the frame has no default window.
        /// </summary>
        System.Nullable<Guid> m_defaultWindowId;


        /// <summary>
        /// New frames start with the sizes and positions from DefaultSettingsFrame.
        /// </summary>
        int m_width = DefaultSettingsFrame.FrameWidth;
        int m_height = DefaultSettingsFrame.FrameHeight;
        int m_positionX = DefaultSettingsFrame.FramePositionX;
        int m_positionY = DefaultSettingsFrame.FramePositionY;
        #endregion
    }

    #endregion Frame
}
