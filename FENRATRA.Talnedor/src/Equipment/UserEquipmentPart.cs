using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Xml.Linq;

namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// One part of a custom equipment made from a shape: its name in the model, its colour
    /// resource (none means the model's own colour) and whether it is shown. Index is the part's
    /// slot in the owner's part arrays. A colour change is raised as "PartColor_New".
    /// </summary>
    public class UserEquipmentPart : IUserEquipmentPart
    {
        private readonly IBaseEquipment m_owner;
        private string m_name;
        private Guid? m_colorId;
        private Color m_defaultColor;
        private bool m_visible = true;

        public UserEquipmentPart(IBaseEquipment owner)
        {
            m_owner = owner;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public int Index { get; set; }

        public string Name
        {
            get { return m_name; }
            set { m_name = value; NotifyPropertyChanged("Name"); }
        }

        public Guid? ColorId
        {
            get { return m_colorId; }
            set { m_colorId = value; NotifyPropertyChanged("PartColor_New"); }
        }

        public Color DefaultColor
        {
            get { return m_defaultColor; }
            set { m_defaultColor = value; NotifyPropertyChanged("DefaultColor"); }
        }

        public bool Visible
        {
            get { return m_visible; }
            set { m_visible = value; NotifyPropertyChanged("Visible"); }
        }

        /// <summary>
        /// Sets the colour read back from the model, without raising a change.
        /// </summary>
        public void SetColorId(Guid? colorId)
        {
            m_colorId = colorId;
        }

        /// <summary>
        /// Sets the visibility read back from the model, without raising a change.
        /// </summary>
        public void SetVisibility(bool visible)
        {
            m_visible = visible;
        }

        public void Store(StreamWriter writer)
        {
            writer.Write(ToXmlString());
        }

        public string ToXmlString()
        {
            ToolXmlFormatterHelper formatter = new ToolXmlFormatterHelper();
            formatter.AddElement("Name", m_name);
            if (m_colorId.HasValue)
            {
                formatter.AddElement("ColorId", m_colorId.Value);
            }
            formatter.AddElement("DefaultColor", m_defaultColor);
            formatter.AddElement("Visible", m_visible);
            return formatter.ToString();
        }

        public void FromXmlString(string xmlText)
        {
            FromXmlString(new ToolXmlToObjectHelper(xmlText));
        }

        public void FromXmlString(XElement rootElement)
        {
            FromXmlString(new ToolXmlToObjectHelper(rootElement));
        }

        /// <summary>
        /// Fields are set directly, so loading raises no change.
        /// </summary>
        public void FromXmlString(IToolXmlToObjectHelper helper)
        {
            helper.GetString("Name", ref m_name);
            m_colorId = helper.GetGuid("ColorId");
            helper.GetColor("DefaultColor", ref m_defaultColor);
            helper.GetBoolean("Visible", ref m_visible);
        }

        public override string ToString()
        {
            return m_name ?? base.ToString();
        }
    }
}
