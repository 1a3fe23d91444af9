/*
 * Describes a control that creates an object of another class on demand. It stores an assembly
 * path, a class name and a free-form parameter string, all empty by default. CreateHostedControl
 * loads the assembly and creates the named class; if the result implements IHostedControl, it
 * passes that object the running mode, client, editor and Parameters. The three strings are
 * persisted as XML alongside the base control data and copied by Clone. Their setters raise a
 * notice but neither check for an unchanged value nor refresh the preview.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Xml.Linq;

using FENRATRA.Attributes;
using FENRATRA.Talnedor.Reports;
using FENRATRA.Talnedor.Attributes;


namespace FENRATRA.Talnedor.Controls
{
    /// <summary>
    /// Registered under TYPE_NAME and DISPLAY_NAME with its two image names. The next attribute
    /// passes template:false, where ClockLogic and UserLogic use the default.
    /// </summary>
    [Sym3Control(typeName: TYPE_NAME, displayName: DISPLAY_NAME, image16Name: "ImageComponentHostControl16", image32Name: "ImageComponentHostControl32")]
    [Sym3Templatable(template:false)]
    [Sym3Toolbox()]
    public class HostControl : ControlLogic, IControlHost
    {
        #region constants

        public const string TYPE_NAME = "ControlHost";
        public const string DISPLAY_NAME = "Host Control";

        #endregion

        #region private properties

        /// <summary>
        /// All three start empty, so calling CreateHostedControl on a fresh instance passes an
        /// empty path to Assembly.LoadFrom, which throws.
        /// </summary>
        private string _Parameters = "";
        private string _ClassName = "";
        private string _AssemblyPathName = "";

        #endregion

        #region contructor

        public HostControl(IBaseProject project, IWindow window) : base(project, window) 
        {
        }

        #endregion

        #region ILogic Interface

        public override string TypeName { get { return HostControl.TYPE_NAME; } }

        public override string DisplayTypeName { get { return HostControl.DISPLAY_NAME; } }

        #endregion

        #region IComponent Interface

        public override object Image32 { get { return FENRATRA.Talnedor.Properties.Resources.ImageComponentHostControl32; } }

        public override object Image16 { get { return FENRATRA.Talnedor.Properties.Resources.ImageComponentHostControl16; } }

        #endregion

 
        #region ICloneable Interface

        /// <summary>
        /// Copies base state first, then copies the three strings through the setters, each raising
        /// a notice, when the source is an IControlHost.
        /// </summary>
        protected override void Clone(IControlLogic sourceComponent)
        {
            base.Clone(sourceComponent);

            IControlHost pb = sourceComponent as IControlHost;
            if (pb == null) return;

            this.AssemblyPathName = pb.AssemblyPathName;
            this.ClassName = pb.ClassName;
            this.Parameters = pb.Parameters;
        }

        #endregion


        #region properties

        /// <summary>
        /// CreateHostedControl passes this value to Assembly.LoadFrom as the assembly's file path.
        /// </summary>
        [DisplayName("Assembly Full Name"), Category("General"), Browsable(true)]
        public string AssemblyPathName
        {
            get { return _AssemblyPathName; }
            set
            {
                _AssemblyPathName = value;
                NotifyPropertyChanged("AssemblyPathName");
            }
        }

        /// <summary>
        /// Passed to Assembly.CreateInstance, which needs the namespace-qualified type name and
        /// matches it case-sensitively. An unknown name yields null rather than an exception.
        /// </summary>
        [DisplayName("Class Full Name"), Category("General"), Browsable(true)]
        public string ClassName
        {
            get { return _ClassName; }
            set
            {
                _ClassName = value;
                NotifyPropertyChanged("ClassName");
            }
        }

        /// <summary>
        /// Passed unchanged to IHostedControl.Load; this class never parses it.
        /// </summary>
        [DisplayName("Parameters"), Category("General"), Browsable(true)]
        public string Parameters
        {
            get { return _Parameters; }
            set
            {
                _Parameters = value;
                NotifyPropertyChanged("Parameters");
            }
        }

        /// <summary>
        /// Makes the control named by ClassName in the assembly at AssemblyPathName and, when it is an
        /// IHostedControl, loads it with the running mode, client, editor and Parameters.
        /// </summary>
        public object CreateHostedControl(ControlRunningMode mode, FENRATRA.Talnedor.Operator.Runtime.ISym3OperatorClient client, ISym3OperatorEditor editor)
        {
            // LoadFrom throws if the file cannot be found or loaded, and CreateInstance uses the
            // class's parameterless constructor.
            object control = System.Reflection.Assembly.LoadFrom(AssemblyPathName).CreateInstance(ClassName);
            (control as IHostedControl)?.Load(mode, client, editor, Parameters);
            // The object is returned even when it is not an IHostedControl, in which case it is
            // not loaded, or when it is null because the class was not found. Callers must check
            // its type.
            return control;
        }
        #endregion

        #region IStorage Interface

        public override void FromXmlString(string xmlText)
        {
            IToolXmlToObjectHelper xml = new FENRATRA.ToolXmlToObjectHelper(xmlText);
            FromXmlString(xml);
        }

        public override void FromXmlString(XElement rootElement)
        {
            IToolXmlToObjectHelper xml = new FENRATRA.ToolXmlToObjectHelper(rootElement);
            FromXmlString(xml);
        }

        /// <summary>
        /// Present elements overwrite the backing fields directly, so no notices are raised during
        /// load, and absent ones keep their values. Base data is read last.
        /// </summary>
        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            // <AssemblyPathName>D</AssemblyPathName>
            // <ClassName>S</ClassName>
            // <Parameters>V</Parameters>

            if (helper.Exists("AssemblyPathName")) this._AssemblyPathName = helper.GetString("AssemblyPathName");
            if (helper.Exists("ClassName")) this._ClassName = helper.GetString("ClassName");
            if (helper.Exists("Parameters")) this._Parameters = helper.GetString("Parameters");

            base.FromXmlString(helper);
        }

        public override string ToXmlString()
        {
            FENRATRA.ToolXmlFormatterHelper xml = new FENRATRA.ToolXmlFormatterHelper(this.TypeName);

            xml.AddString(base.ToXmlString());

            // All three strings use AddElementAsData, the same call ClockLogic uses for its format
            // string.
            xml.AddElementAsData("AssemblyPathName", this.AssemblyPathName);
            xml.AddElementAsData("ClassName", this.ClassName);
            xml.AddElementAsData("Parameters", this.Parameters);

            return xml.ToString();
        }
        #endregion
    }
}
