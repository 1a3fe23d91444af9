/*
 * Holds one pair of values: an expression value and the display value it maps to. Each change
 * raises PropertyChanged under two names. The item writes itself as an Item element with Value and
 * Mapping children and reads the same shape back, with both values returning as strings.
 */
using System;
using System.Text;
using System.Xml.Linq;
using System.IO;
using System.ComponentModel;

using FENRATRA;

namespace FENRATRA.Talnedor
{
    public class BindingMappingItem : IBindingMappingItem
    {

        #region --- properties ---

        private Object _Mapping = null;
        private Object _Value = null;

        public Object ExpressionValue
        {
            get
            {
                return this._Value;
            }
            set
            {
                // The check compares references, because both sides are typed Object: assigning
                // the same instance or null again is skipped, but an equal number boxed anew still
                // raises both events.
                if (this._Value == value) return;
                this._Value = value; NPC("ExpressionValue"); this.NPC("Value");
            }
        }

        public Object DisplayValue
        {
            get
            {
                return this._Mapping;
            }
            set
            {
                if (this._Mapping == value) return;
                this._Mapping = value; NPC("DisplayValue"); this.NPC("Mapping");
            }
        }
        #endregion
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NPC(String name)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion

        public override string ToString()
        {
            // Joins expression and display with '>', for example value 1 with display Red yields
            // 1>Red.
            return this.ExpressionValue + ">" + this.DisplayValue;
        }

        #region --- IStorable implementation ---

        public virtual void Store(StreamWriter writer)
        {
            writer.Write(this.ToXmlString());
        }

        public String ToXmlString()
        {
            ToolXmlFormatterHelper f = new ToolXmlFormatterHelper("Item");
            f.AddElement("Value", this.ExpressionValue);
            // Values implementing IBaseObject go through the formatter's IBaseObject overload; any
            // other value takes the Object overload.
            if (this.DisplayValue is IBaseObject)
            {
                f.AddElement("Mapping", (IBaseObject)this.DisplayValue);
            }else
            {
                f.AddElement("Mapping", this.DisplayValue);
            }
            return f.ToString();
        }
        public void FromXmlString(String xmlText)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            this.FromXmlString(helper);
        }

        public void FromXmlString(XElement rootElement)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement); 
            this.FromXmlString(helper);
        }

        /// <summary>
        /// Writes the fields directly, so loading raises no PropertyChanged; a missing element
        /// leaves the current value in place.
        /// </summary>
        public void FromXmlString(IToolXmlToObjectHelper helper)
        {
            if (helper.Exists("Value"))
            {
                this._Value = helper.GetString("Value");
            }
            if (helper.Exists("Mapping"))
            {
                this._Mapping = helper.GetString("Mapping");
            }

        }
        #endregion
    }
}
