/*
 * Defines a web browser control whose only state of its own is a URL string. Its attributes place
 * it in the toolbox but mark it as not templatable. Setting URL always notifies and refreshes the
 * preview. Loading from XML writes the field directly and then passes the remaining elements to
 * the base class.
 */
using System.ComponentModel;
using System.Xml.Linq;
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Attributes;
using FENRATRA.Talnedor.Properties;

namespace FENRATRA.Talnedor.Controls
{
    using FENRATRA.Talnedor.Properties; // before the namespace FENRATRA.Resources
    [Sym3Control(TYPE_NAME, DISPLAY_NAME, "ImageComponentWebBrowser16", "ImageComponentWebBrowser32")]
    [Sym3Toolbox, Sym3Templatable(false)]
    public class WebBrowserLogic : ControlLogic, IControlWebBrowser
    {
        public const string TYPE_NAME = "ControlWebBrowser";
        public override string TypeName
        {
            get { return TYPE_NAME; }
        }

        public const string DISPLAY_NAME = "Web Browser";
        public override string DisplayTypeName
        {
            get { return DISPLAY_NAME; }
        }

        public override object Image32
        {   
            get { return Resources.ImageComponentWebBrowser32; }
        }
        
        public override object Image16
        {
            get { return Resources.ImageComponentWebBrowser16; }
        }

        #region Implement IControlWebBrowser
        //========================================================================
        // Implement IControlWebBrowser
        //========================================================================
        string m_url = "";
        public WebBrowserLogic(IBaseProject project, IWindow window) : base(project, window)
        {
        }

        protected override void Clone(IControlLogic sourceComponent)
        {
            base.Clone(sourceComponent);

            // Only a source that implements IControlWebBrowser supplies a URL; any other control
            // keeps what base.Clone copied.
            if (sourceComponent is IControlWebBrowser webBrowser == false)
            {
                return;
            }

            URL = webBrowser.URL;
        }


        [Browsable(true)][Category("General")]
        [DisplayName("URL")]
        public string URL
        {
            get { return m_url; }
            set
            {
                // There is no equality check, so assigning the same URL again still notifies and
                // calls UpdatePreviewWindow.
                m_url = value;
                NotifyPropertyChanged("URL");
                UpdatePreviewWindow();
            }
        }
        #endregion Implement IControlWebBrowser
        #region Implement IStorable
        //========================================================================
        // Implement IStorable
        //========================================================================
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
            if (helper.Exists("URL"))
            {
                // This is a field write, so loading raises no URL notification and no preview
                // refresh. A missing element keeps the current value, which is empty by default.
                m_url = helper.GetString("URL");
            }

            // The base class reads its elements only after URL has been taken.
            base.FromXmlString(helper);
        }


        public override string ToXmlString()
        {
            // The root element is named by TypeName, that is ControlWebBrowser, and the base XML
            // goes inside it first.
            ToolXmlFormatterHelper format = new ToolXmlFormatterHelper(TypeName);
            format.AddString(base.ToXmlString());

            // The URL is written with AddElementAsData, and FromXmlString reads it back with
            // GetString under the same element name.
            format.AddElementAsData("URL", URL);
            return format.ToString();
        }
        #endregion Implement IStorable
    }
}
