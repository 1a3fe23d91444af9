/*
 * Opens a project window as a popup, modal or not, either at the mouse position or at fixed
 * coordinates. The target window is stored only as the Guid WindowId, and every read of Window
 * resolves it through the project's window collection. XML loading also accepts a legacy
 * WindowName element, which is held in _compatibility_WindowName until the next Window read
 * converts it into an id. Compare uses reflection over the browsable properties, including the
 * resolved Window, to report differing settings.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using FENRATRA.Talnedor.Controls;
using FENRATRA.Talnedor.Operator.Runtime;

namespace FENRATRA.Talnedor
{
    [System.ComponentModel.DisplayName("Open Popup Window")]
    [FENRATRA.Sym3ProductAttribute(Sym3SuiteProduct.Sym3SuiteClient)]
    public class ActionOpenWindow : BaseAction, IActionOpenWindow
    {
        #region Private fields

        private uint _DefaultX = 10;
        private uint _DefaultY = 10;
        private bool _IsModal;
        private bool _DisplayAtMousePosition;
        /// <summary>
        /// Holds a window name read from old XML until the Window getter resolves it. Null or empty
        /// means no conversion is pending.
        /// </summary>
        string _compatibility_WindowName = null;

        #endregion

        #region Private properties

        private ISym3Project OperatorProject => Project as ISym3Project;

        #endregion

        #region Property WindowId

        /// <summary>
        /// The persisted identity of the target window. Null means no window is chosen, and Window
        /// then returns null.
        /// </summary>
        public Guid? WindowId { get; set; } = null;

        #endregion

        #region Constructors

        public ActionOpenWindow()
        {
            _name = "ActionOpenWindow";
        }

        #endregion

        protected override object Execute(object caller, FENRATRA.Talnedor.Operator.Runtime.ISym3OperatorClient client)
        {
            // A null client turns the action into a no-op that reports false.
            if (client == null)
            {
                return false;
            }

            // When this flag is set, -1, -1 is passed instead of the configured DefaultX/DefaultY
            // position.
            if (_DisplayAtMousePosition)
            {
                client.Layout.NewPopup(Window, -1, -1, _IsModal, caller);
            }
            else
            {
                client.Layout.NewPopup(Window, (int)_DefaultX, (int)_DefaultY, _IsModal, caller);
            }

            return true;
        }

        #region Properties

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Is Modal")]
        public bool IsModal
        {
            get { return _IsModal; }
            set
            {
                _IsModal = value;
                NotifyPropertyChanged("IsModal");
            }
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Window")]
        public IWindow Window
        {
            // The legacy name is resolved only once. The pending name is cleared whether or not a
            // window with that name was found, so an unknown name leaves WindowId as it was
            // loaded.
            get 
            {
                // Warp the legacy WindowName to WindowId
                if (!string.IsNullOrEmpty(_compatibility_WindowName))
                {
                    if ((OperatorProject.Windows.Get(_compatibility_WindowName) as IWindow) is IWindow window)
                    {
                        WindowId = window.Id;
                    }
                    _compatibility_WindowName = null;
                }

                if (WindowId == null)
                {
                    return null;
                }

                // This check comes after the WindowId test, so when no legacy name is pending and
                // there is no id, the project's windows are never touched.
                if (OperatorProject.Windows == null)
                {
                    return null;
                }

                return OperatorProject.Windows.GetById((Guid)WindowId) as IWindow;
            }
            set
            {
                // Only the window's Id is kept. Assigning null clears the target.
                WindowId = value?.Id;

                NotifyPropertyChanged("Window");
            }
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Default X Position")]
        public uint DefaultX
        {
            get { return _DefaultX; }
            set
            {
                _DefaultX = value;
                NotifyPropertyChanged("DefaultX");
            }
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Default Y Position")]
        public uint DefaultY
        {
            get { return _DefaultY; }
            set
            {
                _DefaultY = value;
                NotifyPropertyChanged("DefaultY");
            }
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Display At Mouse Position")]
        public bool DisplayAtMousePosition
        {
            get { return _DisplayAtMousePosition; }
            set
            {
                _DisplayAtMousePosition = value;
                NotifyPropertyChanged("DisplayAtMousePosition");
            }
        }

        #endregion

        #region ISym3StorableObject implementation

        public override string ToXmlString()
        {
            var help = new ToolXmlFormatterHelper(_name);
            help.AddElement(nameof(IsModal), _IsModal);
            // This writes the resolved Window object, which also triggers the legacy-name
            // conversion. FromXmlString reads the same element back with GetGuid, so the element
            // must hold the window's id.
            help.AddElement(nameof(Window), Window);
            help.AddElement(nameof(DefaultX), _DefaultX);
            help.AddElement(nameof(DefaultY), _DefaultY);
            help.AddElement(nameof(DisplayAtMousePosition), _DisplayAtMousePosition);

            return help.ToString();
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
        /// <summary>
        /// Every element except Window is optional and leaves its field unchanged when absent.
        /// WindowId, however, is always overwritten with whatever GetGuid returns.
        /// </summary>
        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            if (helper.Exists(nameof(IsModal)))
            {
                _IsModal = helper.GetBoolean("IsModal");
            }

            if (helper.Exists(nameof(DefaultX)))
            {
                _DefaultX = helper.GetUInteger(nameof(DefaultX));
            }

            if (helper.Exists(nameof(DefaultY)))
            {
                _DefaultY = helper.GetUInteger(nameof(DefaultY));
            }

            WindowId = helper.GetGuid(nameof(Window));

            if (helper.Exists(nameof(DisplayAtMousePosition)))
            {
                _DisplayAtMousePosition = helper.GetBoolean(nameof(DisplayAtMousePosition));
            }

            // Handles old XML that names the window instead of storing its id. The name is applied
            // lazily on the next Window read, and if a window with that name exists, it replaces
            // the WindowId loaded above.
            if (helper.Exists("WindowName"))
            {
                _compatibility_WindowName = helper.GetString("WindowName");
            }
        }

        #endregion

        #region UI information

        public override string UserInterfaceAssemblyName
        {
            get { return "FENRATRA.Talnedor.UI.WPF"; }
        }

        public override string UserInterfaceWPFControlName
        {
            get { return "FENRATRA.Talnedor.Operator.UI.WPF.Actions.ViewActionOpenWindow"; }
        }

        #endregion

        #region Comparision functions

        public override ICompareResult Compare(IBaseAction rightBaseAction)
        {
            ActionOpenWindow m_right = rightBaseAction as ActionOpenWindow;

            var compResult = new CompareResult()
            {
                ObjectType = "OpenWindow",
                LeftObject = this as IBaseObject,
                RightObject = rightBaseAction as IBaseObject
            };

            // Window takes part through its ToString. Two actions that refer to different windows
            // are reported as different only if those strings differ.
            foreach (var prop in typeof(ActionOpenWindow).GetProperties().Where(pi => pi.GetCustomAttributes<BrowsableAttribute>().Contains(BrowsableAttribute.Yes)).ToList())
            {
                var lValue = prop.GetValue(this);
                var rValue = m_right != null ? prop.GetValue(m_right) : null;

                var lValueString = lValue != null ? prop.GetValue(this).ToString() : "";
                var rValueString = rValue != null ? prop.GetValue(m_right).ToString() : "";

                if (!lValueString.Equals(rValueString))
                {
                    compResult.PropertyDifference.Add(new PropertyDifference(prop, prop.Name, lValueString, rValueString, lValue, rValue));
                }
            }

            return compResult;
        }

        #endregion
    }
}
