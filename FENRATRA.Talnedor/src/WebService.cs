/*
 * Runs a self-hosted OWIN Web API endpoint for a project service and saves its settings as XML.
 * Start listens over HTTP on every host name at Port and sends each request through
 * WebServiceMessageHandler, which calls the project script function named by CallbackFunctionName.
 * Stop disposes the host that Start kept. Port and CallbackFunctionName raise change notifications
 * and are saved along with the inherited service ID and sub-system.
 */
using Microsoft.Owin.Hosting;
using Owin;
using System;
using System.ComponentModel; 
using System.Net.Http;
using System.Text;
using System.Web.Http;
using System.Web.Http.Owin;
using System.Xml.Linq;
using FENRATRA.Attributes;

namespace FENRATRA.Talnedor
{
    [Sym3Explorable(true)]
    public class WebService : Service
    {
        private IDisposable m_Service;
        private string m_CallbackFunctionName = string.Empty;
        private int m_Port = 8500;

        public WebService(IBaseProject project) : base(project)
        {
            
        }

        public WebService(IBaseProject project, string xml) : base(project, xml)
        {
        
        }

        public override bool Start(out string reason)
        {
            // The listener's full type name is put in front of any failure reason.
            var listener = typeof(Microsoft.Owin.Host.HttpListener.OwinHttpListener).FullName;
            bool ret = false;
            reason = "";
            try
            {
                string protocol = "http://";
                var options = new Microsoft.Owin.Hosting.StartOptions(string.Format("{0}*:{1}", protocol, Port));
          
                HttpConfiguration config = new HttpConfiguration();
                config.MessageHandlers.Add(new WebServiceMessageHandler(this));

                // The returned IDisposable is the only handle to the running host; if this call
                // throws, m_Service is left unchanged and ret stays false.
                m_Service = WebApp.Start(options, builder => builder.UseWebApi(config));
                ret = true;
            }
            catch (Exception e)
            {
                reason = listener + " " + e.Message;
            }

            return ret;
        }

        public override void Stop()
        {
            // Does nothing if Start never succeeded, because m_Service is then still null.
            m_Service?.Dispose();
        }

        [Browsable(true)]
        [DisplayName("Callback Function Name")]
        [Category("General")]
        public string CallbackFunctionName
        {
            get
            {
                return m_CallbackFunctionName;
            }
            set
            {
                m_CallbackFunctionName = value; NotifyPropertyChanged("CallbackFunctionName");
            }
        }

        [Browsable(true)]
        [DisplayName("Port")]
        [Category("General")]
        public int Port
        {
            get { return m_Port; }
            set { m_Port = value; NotifyPropertyChanged("Port"); }
        }

        public override string TypeName => "WebService";

        public override string ToXmlString()
        {
            // The element is named "Service", not "WebService", and wraps the base XML first.
            ToolXmlFormatterHelper toolXmlFormatterHelper = new ToolXmlFormatterHelper("Service");
            toolXmlFormatterHelper.AddString(base.ToXmlString());
            if (base.ServiceID >= 0)
            {
                toolXmlFormatterHelper.AddElement("ServiceID", base.ServiceID);
            }
            if (!string.IsNullOrEmpty(CallbackFunctionName))
            {
                toolXmlFormatterHelper.AddElement("Callback", CallbackFunctionName);
            }
            // Port is written every time, while ServiceID must be zero or more and Callback must
            // not be empty to be written.
            toolXmlFormatterHelper.AddElement("Port", Port);
            if (SubSystemId != null)
            {
                toolXmlFormatterHelper.AddElement("SubSystem", SubSystemId);
            }
            return toolXmlFormatterHelper.ToString();
        }

        public override void FromXmlString(string xmlText)
        {
            this.FromXmlString(new ToolXmlToObjectHelper(xmlText));
        }

        public override void FromXmlString(XElement rootElement)
        {
            this.FromXmlString(new ToolXmlToObjectHelper(rootElement));
        }

        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            // The base state is read first; any missing element keeps its current value, such as
            // the default port 8500.
            base.FromXmlString(helper);
            if (helper.Exists("Callback"))
            {
                CallbackFunctionName = helper.GetString("Callback");
            }
            if (helper.Exists("Port"))
            {
                Port = helper.GetInteger("Port");
            }
            if (helper.Exists("ServiceID"))
            {
                ServiceID = helper.GetInteger("ServiceID");
            }
            if (helper.Exists("SubSystem"))
            {
                SubSystemId = helper.GetGuid("SubSystem");
            }
        }
    }

}
