/*
 * Holds the state of a text display control: a read-only flag, a switch and template text for
 * logging value changes, and a permission set. Property setters raise change notifications only
 * when the value actually changes. Clone copies just the read-only flag from another text display.
 * Loading from XML writes the backing fields directly, so it raises no notifications, and then
 * passes the remaining elements to the base class. Saving writes the base XML first and then the
 * same element names that loading reads.
 */
using System.Xml.Linq;
using FENRATRA.Talnedor;
using System.Collections.ObjectModel;

namespace FENRATRA.Talnedor.Controls
{
    public class TextDisplayBase : SingleStateControlLogic, IControlTextDisplayBase
    {
        private bool _OnValueChangedEventLogEnabled;
        public TextDisplayBase(IBaseProject project, IWindow window) : base(project, window)
        {
            m_FontAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            m_radius = 2;
            // Each instance gets its own PermissionSet, which Permissions reads and fills. The XML
            // methods cast it to the concrete PermissionSet type.
            PermissionSet = new PermissionSet();
        }

        protected override void Clone(IControlLogic sourceComponent)
        {
            base.Clone(sourceComponent);

            // Only a source that implements IControlTextDisplay supplies IsReadOnly; any other
            // control keeps just what base.Clone copied.
            if (sourceComponent is IControlTextDisplay textDisplay == false)
            {
                return;
            }

            IsReadOnly = textDisplay.IsReadOnly;
        }

        /// <summary>
        /// Defaults to true until a setter or loaded XML changes it.
        /// </summary>
        private bool _IsReadOnly = true;
        public bool IsReadOnly
        {
            get { return _IsReadOnly; }
            set
            {
                if (value == _IsReadOnly)
                {
                    return;
                }
                _IsReadOnly = value;

                NotifyPropertyChanged("IsReadOnly");
            }
        }


        /// <summary>
        /// The template is stored as written; this class expands none of the %...% markers.
        /// </summary>
        private string _OnValueChangedEventLogText = "%This.FullName% Value Changed to %This.Value%";
        public bool OnValueChangedEventLogEnabled
        {
            get { return _OnValueChangedEventLogEnabled; }
            set
            {
                if (_OnValueChangedEventLogEnabled == value)
                {
                    return;
                }

                _OnValueChangedEventLogEnabled = value;
                NotifyPropertyChanged("OnValueChangedEventLogEnabled");
            }
        }

        public string OnValueChangedEventLogText
        {
            get { return _OnValueChangedEventLogText; }
            set
            {
                if (_OnValueChangedEventLogText == value)
                {
                    return;
                }
                _OnValueChangedEventLogText = value;
                NotifyPropertyChanged("OnValueChangedEventLogText");
            }
        }

        public IPermissionSet PermissionSet { get; protected set; }

        public ObservableCollection<IPermission> Permissions
        {
            get { return PermissionSet.Permissions; }
            // Setting does not replace the collection. UpdatePermission copies the given items
            // into the collection owned by PermissionSet, so anything already holding that
            // collection sees the new items.
            set { UpdatePermission(value); }
        }

        private void UpdatePermission(ObservableCollection<IPermission> permissionsToFill)
        {
            if (permissionsToFill == null)
            {
                return;
            }

            // The clear comes first so the result holds exactly the given items. If the argument
            // is the very collection Permissions returns, the clear empties it and the loop then
            // adds nothing.
            Permissions.Clear();
            foreach (IPermission v in permissionsToFill)
            {
                Permissions.Add(v);
            }
        }

        #region Implement IStorable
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
            // A missing element leaves the current value, so XML without these keys keeps the
            // defaults.
            if (helper.Exists("IsReadOnly"))
            {
                // This assigns the field rather than the property, so loading raises no IsReadOnly
                // notification.
                _IsReadOnly = helper.GetBoolean("IsReadOnly");
            }

            ((PermissionSet)PermissionSet).FromXmlString(helper, Sym3Project);

            if (helper.Exists("OnValueChangedEventLogEnabled"))
            {
                _OnValueChangedEventLogEnabled = helper.GetBoolean("OnValueChangedEventLogEnabled");
            }

            if (helper.Exists("OnValueChangedEventLogText"))
            {
                _OnValueChangedEventLogText = helper.GetString("OnValueChangedEventLogText");
            }

            // The base class reads its own elements after this class has read its own.
            base.FromXmlString(helper);
        }


        public override string ToXmlString()
        {
            ToolXmlFormatterHelper format = new ToolXmlFormatterHelper();
            // This helper is created without a type name, unlike the concrete controls, and the
            // base XML is placed before this class's elements.
            format.AddString(base.ToXmlString());

            format.AddElement("IsReadOnly", IsReadOnly);

            ((PermissionSet)PermissionSet).ToXmlString(format);

            format.AddElement("OnValueChangedEventLogEnabled", OnValueChangedEventLogEnabled);
            format.AddElement("OnValueChangedEventLogText", OnValueChangedEventLogText);

            return format.ToString();
        }
        #endregion Implement IStorable       
    }
}
