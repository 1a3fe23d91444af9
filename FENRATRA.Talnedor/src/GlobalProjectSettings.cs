/*
 * Holds project-wide settings for how bad-quality values are shown: a colour, a visibility flag
 * and a text. The colour is kept only as an id and is looked up in the project's colour list on
 * every read. ToXmlString writes the three values, and every FromXmlString overload passes its
 * input to the helper-based one, which reads them back. Property setters raise PropertyChanged
 * only when a value really changes, but loading from XML sets the fields directly and raises no
 * events.
 */
using FENRATRA;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Every project has a global section for defining values used by Symbols
    /// </summary>
    public class GlobalProjectSettings : IGlobalProjectSettings, IStorable, INotifyPropertyChanged
    {
        public GlobalProjectSettings(ISym3Project project)
        {
            this.project = project;
        }

        private ISym3Project project;
        /// <summary>
        /// Null means no colour was chosen, and the getter then falls back to a default picked by
        /// name.
        /// </summary>
        private Guid? badQualityColorId = null;
        public IResourceColor BadQualityColor
        {
            get
            {
                if (project.Colors == null)
                {
                    // not loaded!?
                    return null;
                }

                // With no stored id, the first colour named "Talnedor Black" is the default; it is
                // returned but never stored, and the result is null if no such colour exists.
                if (badQualityColorId.HasValue == false)
                {
                    return project.Colors.Objects.Where(c => c.Name == "Talnedor Black").Cast<IResourceColor>().FirstOrDefault();
                }
                // The "as" cast yields null when the stored id resolves to an object that is not
                // an IResourceColor.
                return project.Colors.GetById(badQualityColorId.Value) as IResourceColor;
            }
            set
            {
                // This compares against the getter, not the field, so assigning the name-based
                // default while no id is stored returns here and leaves the id unset.
                if (BadQualityColor == value)
                {
                    return;
                }
                if (value == null)
                {
                    badQualityColorId = null;
                }
                else
                {
                    badQualityColorId = value.Id;
                }
                NotifyPropertyChanged("BadQualityColor");
            }
        }

        private bool badQualityVisibility = true;
        public bool BadQualityVisibility
        {
            get
            {
                return badQualityVisibility;
            }
            set
            {
                if (badQualityVisibility == value)
                {
                    return;
                }
                badQualityVisibility = value;

                NotifyPropertyChanged("BadQualityVisibility");
            }
        }

        private string badQualityText = "BAD";
        public string BadQualityText
        {
            get
            {
                return badQualityText;
            }
            set
            {
                if (badQualityText == value)
                {
                    return;
                }
                badQualityText = value;
                NotifyPropertyChanged("BadQualityText");
            }
        }

        public virtual void Store(StreamWriter writer)
        {
            // XML format
            writer.Write(ToXmlString());
        }

        public string ToXmlString()
        {
            var formatter = new ToolXmlFormatterHelper("GlobalSettings");

            // The resolved colour object is passed, so with no stored id the name-based default is
            // what gets written.
            formatter.AddElement("BadQualityColor", BadQualityColor);
            formatter.AddElement("BadQualityVisibility", BadQualityVisibility);
            formatter.AddElement("BadQualityText", BadQualityText);

            return formatter.ToString();
        }
        public void FromXmlString(string xmlText)
        {
            var converter = new ToolXmlToObjectHelper(xmlText);
            FromXmlString(converter);
        }


        public void FromXmlString(System.Xml.Linq.XElement rootElement)
        {
            var converter = new ToolXmlToObjectHelper(rootElement);
            FromXmlString(converter);
        }

        /// <summary>
        /// Each element is optional, and a missing one keeps the current value; fields are assigned
        /// directly, so no PropertyChanged event tells listeners about loaded values.
        /// </summary>
        public void FromXmlString(IToolXmlToObjectHelper helper)
        {
            if (helper.Exists("BadQualityVisibility"))
            {
                badQualityVisibility = helper.GetBoolean("BadQualityVisibility");
            }
            if (helper.Exists("BadQualityColor"))
            {
                // Only the colour's Guid is read back, and it is resolved against the project's
                // colours on the next get.
                badQualityColorId = helper.GetGuid("BadQualityColor");
            }
            if (helper.Exists("BadQualityText"))
            {
                badQualityText = helper.GetString("BadQualityText");
            }
        }

        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void NotifyPropertyChanged(string name)
        {
            // The event is null when nothing has subscribed, in which case nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion
    }
}
