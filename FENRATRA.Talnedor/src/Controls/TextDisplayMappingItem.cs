/*
 * Holds a text and value pair that raises PropertyChanged when either one changes, and shows its
 * Text in ToString. It writes itself as an "Item" element with Text and Value children, and all
 * three FromXmlString overloads end in the helper overload, which reads them back.
 */
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace FENRATRA.Talnedor.Controls
{
    public class TextDisplayMappingItem : ITextDisplayMappingItem
    {
        private string _Text;
        public string Text
        {
            get
            {
                return _Text;
            }

            set
            {
                // Setting an equal string returns early, so no PropertyChanged event fires when
                // nothing changes.
                if (_Text == value)
                    return;
                _Text = value;
                NPC();
            }
        }

        private string _Value;
        public string Value
        {
            get
            {
                return _Value;
            }

            set
            {
                if (_Value == value)
                    return;
                _Value = value;
                NPC();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling property's name, so the Text setter raises "Text"
        /// without passing it.
        /// </summary>
        protected void NPC([CallerMemberName] string name = null)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        public override string ToString()
        {
            return Text;
        }

        /// <summary>
        /// Writes only the XML from ToXmlString, with no newline or separator between items.
        /// </summary>
        public virtual void Store(StreamWriter writer)
        {
            writer.Write(ToXmlString());
        }

        public string ToXmlString()
        {
            var helper = new FENRATRA.ToolXmlFormatterHelper("Item");
            helper.AddElement(nameof(Text), Text);
            helper.AddElement(nameof(Value), Value);
            return helper.ToString();
        }

        public void FromXmlString(string xmlText)
        {
            var helper = new FENRATRA.ToolXmlToObjectHelper(xmlText);
            FromXmlString(helper);
        }

        public void FromXmlString(System.Xml.Linq.XElement rootElement)
        {
            var helper = new FENRATRA.ToolXmlToObjectHelper(rootElement);
            FromXmlString(helper);
        }

        /// <summary>
        /// Each element is applied only when it is present, so a missing Text or Value keeps its
        /// current value. Values that are read go through the setters and raise PropertyChanged
        /// when they differ.
        /// </summary>
        public void FromXmlString(FENRATRA.IToolXmlToObjectHelper helper)
        {
            if (helper.Exists(nameof(Text)))
                Text = helper.GetString(nameof(Text));
            if (helper.Exists(nameof(Value)))
                Value = helper.GetString(nameof(Value));
        }
    }
}
