/*
 * Represents a hot key entry made of a key value, optional actions for key press and key release,
 * a permission set passed to those actions, and settings for an event log entry written when the
 * key is pressed. XML storage nests each action's own XML inside an Actions element and stores
 * permissions as ids. On load, actions are rebuilt through the project's action service and
 * permission ids are looked up in the project.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using FENRATRA;
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Operator.Runtime;

namespace FENRATRA.Talnedor
{
    [Sym3ExplorableAttribute(true)]
    public class HotKey : Sym3BaseObject, IHotKey
    {
        public HotKey(IBaseProject project) : base(project)
        {
            // The permission set is created here so that Permissions can always return its
            // collection, even before any XML is loaded.
            this.PermissionSet = new PermissionSet();
        }

        public override string TypeName
        {
            get { return "HotKey"; }
        }

        public override Object Clone()
        {
            return null;
        }

        public override int ImageOpenedIndex
        {
            get { return 5; }
        }

        public override int ImageClosedIndex
        {
            get { return 4; }
        }

        public IBaseAction ActionDown
        {
            get { return _ActionDown; }
            set
            {
                // Equal references skip the change notification. The null and non-null branches
                // both store the value as given. ActionUp follows the same pattern.
                if (value == _ActionDown)
                    return;

                if (value == null)
                {
                    _ActionDown = null;
                }
                else
                {
                    _ActionDown = value;
                }

                NotifyPropertyChanged("ActionDown");
            }
        }

        public IBaseAction ActionUp
        {
            get { return _ActionUp; }
            set
            {
                if (value == _ActionUp)
                    return;

                if (value == null)
                {
                    _ActionUp = null;
                }
                else
                {
                    _ActionUp = value;
                }

                NotifyPropertyChanged("ActionUp");
            }
        }

        public HotKeyType Key
        {
            get { return _key; }
            set
            {
                // Unlike the other setters, this one raises a notification even when the key has
                // not changed.
                _key = value;
                NotifyPropertyChanged("Key");
            }
        }

        public bool OnKeyPressedEventLogEnabled
        {
            get { return _OnKeyPressedEventLogEnabled; }
            set
            {
                if (_OnKeyPressedEventLogEnabled == value)
                {
                    return;
                }

                _OnKeyPressedEventLogEnabled = value;
                NotifyPropertyChanged("OnKeyPressedEventLogEnabled");
            }
        }

        public string OnKeyPressedEventLogText
        {
            get { return _OnKeyPressedEventLogText; }
            set
            {
                if (_OnKeyPressedEventLogText == value)
                {
                    return;
                }

                _OnKeyPressedEventLogText = value;
                NotifyPropertyChanged("OnKeyPressedEventLogText");
            }
        }

        /// <summary>
        /// Produces Actions with ActionDown and ActionUp children. Each child holds the action's
        /// own XML, or nothing when no action is set. It then adds a Permissions element with one
        /// Permission element per entry.
        /// </summary>
        public override string ToXmlString()
        {
            ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper("HotKey");

            helper.AddString(base.ToXmlString());
            helper.AddElement("Key", (int)_key);
            helper.AddElement("OnKeyPressedEventLogEnabled", OnKeyPressedEventLogEnabled);
            helper.AddElement("OnKeyPressedEventLogText", OnKeyPressedEventLogText);
            helper.AddString("<Actions>");
            helper.AddString("<ActionDown>");
            if (ActionDown != null)
            {
                helper.AddString(((IStorable)ActionDown).ToXmlString());
            }
            helper.AddString("</ActionDown>");
            helper.AddString("<ActionUp>");
            if (ActionUp != null)
            {
                helper.AddString(((IStorable)ActionUp).ToXmlString());
            }
            helper.AddString("</ActionUp>");
            helper.AddString("</Actions>");
            helper.AddString("<Permissions>");
            foreach (IPermission p in this.Permissions)
            {
                helper.AddElement("Permission", p);
            }
            helper.AddString("</Permissions>");

            return helper.ToString();
        }

        public override void FromXmlString(string xmlText)
        {
            IToolXmlToObjectHelper helper;

            helper = new ToolXmlToObjectHelper(xmlText);

            FromXmlString(helper);
        }

        public override void FromXmlString(XElement rootElement)
        {
            IToolXmlToObjectHelper helper;

            helper = new ToolXmlToObjectHelper(rootElement);

            FromXmlString(helper);
        }

        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            base.FromXmlString(helper);

            if (helper.Exists("Key"))
            {
                _key = (HotKeyType)helper.GetInteger("Key");
            }

            if (helper.Exists("OnKeyPressedEventLogEnabled"))
            {
                _OnKeyPressedEventLogEnabled = helper.GetBoolean("OnKeyPressedEventLogEnabled");
            }

            if (helper.Exists("OnKeyPressedEventLogText"))
            {
                _OnKeyPressedEventLogText = helper.GetString("OnKeyPressedEventLogText");
            }

            // An empty ActionDown or ActionUp element has no first node, so the matching action
            // keeps its current value.
            XElement actions = helper.GetXElement("Actions");
            if (actions != null)
            {
                XElement actionsDown = actions.Element("ActionDown");
                if (actionsDown != null)
                {
                    if (actionsDown.FirstNode != null)
                    {
                        // Only the first child node is handed to the action service, which builds
                        // the action instance from that XML.
                        _ActionDown = Sym3Project.ActionService.NewActionInstanceFromXML(actionsDown.FirstNode.ToString());
                    }
                }

                XElement actionsUp = actions.Element("ActionUp");
                if (actionsUp != null)
                {
                    if (actionsUp.FirstNode != null)
                    {
                        _ActionUp = Sym3Project.ActionService.NewActionInstanceFromXML(actionsUp.FirstNode.ToString());
                    }
                }
            }

            XElement permissionsElement = helper.GetXElement("Permissions");
            if (permissionsElement != null)
            {
                // Loaded permissions are appended to the current collection without clearing it
                // first.
                foreach (XElement permission in permissionsElement.Elements().Select(x => x))
                {
                    // Guid.Parse throws a FormatException when the text is not a valid id, which
                    // stops the rest of the load.
                    Guid id = Guid.Parse(permission.Value);

                    // Ids that do not resolve to a project permission are skipped without an
                    // error.
                    IPermission newPermission = Sym3Project.Permissions.GetById(id) as IPermission;

                    if (newPermission != null)
                    {
                        Permissions.Add(newPermission);
                    }
                }
            }
        }

        public IPermissionSet PermissionSet { get; protected set; }

        /// <summary>
        /// The setter copies the given items into the existing collection instead of replacing it,
        /// so the permission set keeps the same collection instance.
        /// </summary>
        public ObservableCollection<IPermission> Permissions
        {
            get
            {
                return this.PermissionSet.Permissions;
            }
            set
            {
                UpdatePermission(value);
            }
        }

        private void UpdatePermission(ObservableCollection<IPermission> permissionsToFill)
        {
            // A null argument leaves the current permissions untouched.
            if (permissionsToFill == null)
            {
                return;
            }

            Permissions.Clear();
            foreach (IPermission p in permissionsToFill)
            {
                Permissions.Add(p);
            }
        }

        /// <summary>
        /// The placeholder is left in the text for TextVariables.Resolve to replace when the log
        /// entry is written, with this hot key passed as the context object.
        /// </summary>
        private string _OnKeyPressedEventLogText = "Hot key '%This.Key%' pressed";
        private HotKeyType _key;
        private bool _OnKeyPressedEventLogEnabled;
        IBaseAction _ActionDown;
        IBaseAction _ActionUp;
    }
}
