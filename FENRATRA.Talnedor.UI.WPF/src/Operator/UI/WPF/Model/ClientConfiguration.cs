/*
 * Holds the operator client's server connection settings and display options as bindable
 * properties, each raising PropertyChanged when set, and reads and writes them as an XML
 * configuration file. FromFile creates an instance with defaults from the constructor and field
 * initialisers and sets ConfigFile and Name. Load then parses the file if it exists and runs one
 * reader per section, each overwriting only the values it finds. Bad entries are skipped and
 * passed to LogError, which records them in Errors and the client logger when one exists. Save
 * builds the XML text with ToXml, reformats it through XDocument, writes it and renames the file
 * when Name has changed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using FENRATRA.Talnedor.Operator.Runtime;



namespace FENRATRA.Talnedor.Operator.UI.WPF.Model
{
    public class ClientConfiguration : System.ComponentModel.INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Supplies the default alarm and event limits and the logger used by LogError and
        /// LogWarning.
        /// </summary>
        private ISym3OperatorClient client;
        private string _Name;
        private bool _UseLocalFile;
        private bool _HasOperatorServer;
        private bool _HasAlarmServer;
        private Color _OptionBackgroundColor;
        private LayoutMode _OptionLayoutMode;
        private int _OptionMaxNumberOfAlarms;
        private int _OptionMaxNumberOfEvents;
        private bool _HasLayoutOverride;
        private string _LayoutMonitor1WindowName;
        private string _LayoutMonitor2WindowName;
        private string _LayoutMonitor3WindowName;
        private string _LayoutMonitor4WindowName;
        /// <summary>
        /// These initialisers are the values kept when the file, or a section of it, does not set
        /// them.
        /// </summary>
        private string _LocalProjectFile = @"C:\ProgramData\Talnedor\Talnedor Operator\Project.s3o";
        private bool _HasDownloadServer = true;
        private string _DownloadServerHost = "localhost";
        private string _OperatorServerHost = "localhost";
        private int _OperatorServerPort = 20000;
        private bool _AutoTimeSynchronization = true;
        private int _OperatorServerTimeoutMilliSeconds = 15000;
        private string _AlarmServerHost = "localhost";
        private int _AlarmServerPort = 20011;
        private string _AuthenticationServerHost = "localhost";
        private int _AuthenticationServerPort = 6051;

        #endregion

        public ClientConfiguration(ISym3OperatorClient client)
        {
            // The default background is opaque dark gray (51,51,51); the alarm and event limits
            // start from the client's own values.
            this.OptionBackgroundColor = Color.FromArgb(255, 51, 51, 51);
            this.OptionLayoutMode = LayoutMode.LocalWindow;
            this.OptionMaxNumberOfAlarms = client.MaxNumberOfAlarms;
            this.OptionMaxNumberOfEvents = client.MaxNumberOfEvents;
            this.client = client;            
            this.Errors = new List<string>();
        }

        /// <summary>
        /// Does not read the file; Load must be called afterwards. If the constructor throws, for
        /// example on a null client because it reads client.MaxNumberOfAlarms, null is returned
        /// instead.
        /// </summary>
        public static ClientConfiguration FromFile(ISym3OperatorClient client, string file)
        {
            ClientConfiguration result = null;

            try
            {
                result = new ClientConfiguration(client);
                result.ConfigFile = file;
                // For a path ending in Main.s3oc the name becomes Main, which Save later compares
                // with the file name to decide whether to rename.
                result.Name = Path.GetFileNameWithoutExtension(file);

            }
            catch (Exception)
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// Filled only through LogError and only when the client has a logger; it is never cleared,
        /// so repeated Load calls add to it.
        /// </summary>
        public List<string> Errors { get; private set; }

        public string ConfigFile { get; set; }

        public string Name
        {
            get { return _Name; }
            set
            {
                _Name = value;
                NPC("Name");
            }
        }

        /// <summary>
        /// Local default Talnedor project file (interim S3O file)
        /// </summary>
        public string LocalProjectFile
        {
            get { return _LocalProjectFile; }
            set
            {
                _LocalProjectFile = value;
                NPC("LocalProjectFile"); ;
            }
        }

        /// <summary>
        /// Whether the local project file is used
        /// </summary>
        public bool UseLocalFile
        {
            get { return _UseLocalFile; }
            set
            {
                _UseLocalFile = value;
                NPC("UseLocalFile"); ;
            }
        }
        
        #region Talnedor Download server - properties
        public bool HasDownloadServer
        {
            get { return _HasDownloadServer; }
            set
            {
                _HasDownloadServer = value;
                NPC("HasDownloadServer");
            }
        }

        public string DownloadServerHost
        {
            get { return _DownloadServerHost; }
            set
            {
                _DownloadServerHost = value;
                NPC("DownloadServerHost");
            }
        }

        public bool HasOperatorServer
        {
            get { return _HasOperatorServer; }
            set
            {
                _HasOperatorServer = value;
                NPC("HasOperatorServer");
            }
        }

        public string OperatorServerHost
        {
            get { return _OperatorServerHost; }
            set
            {
                _OperatorServerHost = value;
                NPC("OperatorServerHost");
            }
        }

        public int OperatorServerPort
        {
            get { return _OperatorServerPort; }
            set
            {
                _OperatorServerPort = value;
                NPC("OperatorServerPort");
            }
        }

        public bool OperatorServerAutoTimeSynchronization
        {
            get { return _AutoTimeSynchronization; }
            set
            {
                _AutoTimeSynchronization = value;
                NPC("AutoTimeSynchronization");
            }
        }

        public int OperatorServerTimeoutMilliSeconds
        {
            get { return _OperatorServerTimeoutMilliSeconds; }
            set
            {
                _OperatorServerTimeoutMilliSeconds = value;
                NPC("OperatorServerTimeoutMilliSeconds");
            }
        }

        #endregion

        #region Alarm server - properties

        public bool HasAlarmServer
        {
            get { return _HasAlarmServer; }
            set
            {
                _HasAlarmServer = value;
                NPC("HasAlarmServer");
            }
        }

        public string AlarmServerHost
        {
            get { return _AlarmServerHost; }
            set
            {
                _AlarmServerHost = value;
                NPC("AlarmServerHost");
            }
        }

        public int AlarmServerPort
        {
            get { return _AlarmServerPort; }
            set
            {
                _AlarmServerPort = value;
                NPC("AlarmServerPort");
            }
        }

        #endregion

        #region Authentication server - properties

        public string AuthenticationServerHost
        {
            get { return _AuthenticationServerHost; }
            set
            {
                _AuthenticationServerHost = value;
                NPC("AuthenticationServerHost");
            }
        }

        public int AuthenticationServerPort
        {
            get { return _AuthenticationServerPort; }
            set
            {
                _AuthenticationServerPort = value;
                NPC("AuthenticationServerPort");
            }
        }

        #endregion

        #region Options - properties

        public Color OptionBackgroundColor
        {
            get { return _OptionBackgroundColor; }
            set
            {
                _OptionBackgroundColor = value;
                NPC("OptionBackgroundColor");
            }
        }

        public LayoutMode OptionLayoutMode
        {
            get { return _OptionLayoutMode; }
            set
            {
                _OptionLayoutMode = value;
                NPC("LayoutMode");
            }
        }

        public int OptionMaxNumberOfAlarms
        {
            get { return _OptionMaxNumberOfAlarms; }
            set
            {
                _OptionMaxNumberOfAlarms = value;
                NPC("MaxNumberOfAlarms");
            }
        }

        public int OptionMaxNumberOfEvents
        {
            get { return _OptionMaxNumberOfEvents; }
            set
            {
                _OptionMaxNumberOfEvents = value;
                NPC("OptionMaxNumberOfEvents");
            }
        }

        #endregion

        #region Layout -- Properties

        public bool HasLayoutOverride
        {
            get { return _HasLayoutOverride; }
            set
            {
                _HasLayoutOverride = value;
                NPC("HasLayoutOverride");
            }
        }

        public string LayoutMonitor1WindowName
        {
            get { return _LayoutMonitor1WindowName; }
            set
            {
                _LayoutMonitor1WindowName = value;
                NPC("LayoutMonitor1WindowName");
            }
        }

        public string LayoutMonitor2WindowName
        {
            get { return _LayoutMonitor2WindowName; }
            set
            {
                _LayoutMonitor2WindowName = value;
                NPC("LayoutMonitor2WindowName");
            }
        }

        public string LayoutMonitor3WindowName
        {
            get { return _LayoutMonitor3WindowName; }
            set
            {
                _LayoutMonitor3WindowName = value;
                NPC("LayoutMonitor3WindowName");
            }
        }

        public string LayoutMonitor4WindowName
        {
            get { return _LayoutMonitor4WindowName; }
            set
            {
                _LayoutMonitor4WindowName = value;
                NPC("LayoutMonitor4WindowName");
            }
        }

        #endregion

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no handler is attached; it is public, so callers can raise
        /// notifications for any name.
        /// </summary>
        public void NPC(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
            }
        }

        #region Load

        /// <summary>
        /// A missing file leaves every value as it is. XElement.Load throws on malformed XML and
        /// the exception is not caught here. ReadProject and ReadDownloadServer first switch their
        /// flags off, so a file without those sections turns them off, while the operator and alarm
        /// server flags keep their earlier values.
        /// </summary>
        public void Load()
        {
            if (!File.Exists(ConfigFile))
                return;

            // Open the file using XElement static function
            var t = XElement.Load(ConfigFile);

            // Project value
            ReadProject(ref t);

            // load Talnedor Server values
            ReadDownloadServer(ref t);
            ReadSym3Servers(ref t);

            // load all configured alarm server values
            ReadAlarmServers(ref t);

            // load all configured authentication server values
            ReadAuthenticationServers(ref t);

            // load all options
            ReadOptions(ref t);

            // load all layout info
            ReadLayout(ref t);

        }

        /// <summary>
        /// Reads add entries at any depth under options. Keys are compared case-sensitively and
        /// unknown keys are ignored. int.Parse, ColorTranslator.FromHtml and Enum.Parse throw on
        /// bad values, and those exceptions leave Load, unlike the TryParse checks in the other
        /// readers.
        /// </summary>
        private void ReadOptions(ref XElement rootElement)
        {
            if (rootElement == null)
                return;

            // check if 'options' nodes exists
            var optionsElement = rootElement.Element("options");
            if (optionsElement == null)
                return;

            // retrieve all option/add nodes
            var optionElements = from c in optionsElement.Descendants("add")
                                 select c;

            foreach (XElement e in optionElements)
            {
                if (e.Attribute("key") == null)
                {
                    LogError("In Configuration/Options/Add section, attribute 'key' is missing");
                    continue;
                }

                if (e.Attribute("value") == null)
                {
                    LogError("In Configuration/Options/Add section, attribute 'value' is missing");
                    continue;
                }

                string k = (string)e.Attribute("key").Value;
                string v = (string)e.Attribute("value").Value;

                // The checks are independent, so a key repeated later in the file overwrites the
                // earlier value; for example a second MaxNumberOfAlarms with value 50 leaves the
                // limit at 50.
                if (k == "BackgroundColor")
                {
                    OptionBackgroundColor = System.Drawing.ColorTranslator.FromHtml(v);
                }

                if (k == "MaxNumberOfAlarms")
                {
                    OptionMaxNumberOfAlarms = int.Parse(v);
                }

                if (k == "MaxNumberOfEvents")
                {
                    OptionMaxNumberOfEvents = int.Parse(v);
                }

                if (k == "LayoutMode")
                {
                    OptionLayoutMode = (LayoutMode)Enum.Parse(typeof(LayoutMode), v);
                }
            }
        }

        /// <summary>
        /// Each frame with both attributes maps its window name to monitor 1 to 4; frames for other
        /// monitors are accepted but store nothing.
        /// </summary>
        private void ReadLayout(ref XElement rootElement)
        {
            if (rootElement == null)
                return;

            // check if 'layout' nodes exists
            var layoutElement = rootElement.Element("layout");
            if (layoutElement == null)
                return;

            // retrieve all layout/frame nodes
            var frameElements = from c in layoutElement.Descendants("frame")
                                select c;

            foreach (XElement e in frameElements)
            {
                if (e.Attribute("monitor") == null)
                {
                    LogError("In Configuration/Layout/Frame section, attribute 'monitor' is missing");
                    continue;
                }

                if (e.Attribute("window") == null)
                {
                    LogError("In Configuration/Layout/Frame section, attribute 'window' is missing");
                    continue;
                }

                int monitor = -1;
                // TryParse sets monitor to 0 when the text is not a number, so such a frame
                // matches no branch below.
                int.TryParse(e.Attribute("monitor").Value, out monitor);

                string windowname = (string)e.Attribute("window").Value;

                if (monitor == 1)
                {
                    LayoutMonitor1WindowName = windowname;
                }
                else if (monitor == 2)
                {
                    LayoutMonitor2WindowName = windowname;
                }
                else if (monitor == 3)
                {
                    LayoutMonitor3WindowName = windowname;
                }
                else if (monitor == 4)
                {
                    LayoutMonitor4WindowName = windowname;
                }

                // Set for every frame that has both attributes, even one whose monitor is 5 or not
                // numeric and so stored no name.
                HasLayoutOverride = true;
            }
        }

        private void ReadProject(ref XElement rootElement)
        {
            if (rootElement == null)
                return;

            // Reset first so UseLocalFile is true only when a project element exists; an empty
            // element still sets it, with an empty path.
            UseLocalFile = false;

            // check if a 'project' node exists
            var projectElement = rootElement.Element("project");
            if (projectElement == null)
                return;

            // get the filename of the project file
            this.LocalProjectFile = projectElement.Value.ToString();
            
            // okay
            UseLocalFile = true;
        }

        private void ReadDownloadServer(ref XElement rootElement)
        {
            if (rootElement == null)
                return;

            // The field starts as true, but once a file is loaded the download server stays on
            // only if the element exists and carries a host.
            HasDownloadServer = false;

            // check if 'downloadserver' node exists
            var downloadElement = rootElement.Element("downloadserver");
            if (downloadElement == null)
                return;

            // host
            if (downloadElement.Attribute("host") == null)
            {
                LogError("In Configuration/sym3server section, attribute 'host' is missing");
                return;
            }

            // continue 
            this.HasDownloadServer = true;
            this.DownloadServerHost = downloadElement.Attribute("host").Value;
        }

        /// <summary>
        /// Requires host and port attributes. The host is assigned before the port is checked, so a
        /// bad port leaves the new host stored but the port and HasOperatorServer unchanged. Port 0
        /// is accepted and negative ports are rejected.
        /// </summary>
        private void ReadSym3Servers(ref XElement rootElement)
        {
            if (rootElement == null)
                return;

            // check if 'sym3server' node exists
            var sym3serverElement = rootElement.Element("sym3server");
            if (sym3serverElement == null)
                return;

            // host
            if (sym3serverElement.Attribute("host") == null)
            {
                LogError("In Configuration/sym3server section, attribute 'host' is missing");
                return;
            }

            // port
            if (sym3serverElement.Attribute("port") == null)
            {
                LogError("In Configuration/sym3server section, attribute 'port' is missing");
                return;
            }


            // host
            this.OperatorServerHost = sym3serverElement.Attribute("host").Value;

            // port
            int port = -1;
            if (!int.TryParse(sym3serverElement.Attribute("port").Value, out port))
            {
                LogError("In Configuration/sym3server section, 'port' value is not a number");
                return;
            }
            if (port < 0)
            {
                LogError("In Configuration/sym3server section, 'port' value is incorrect");
                return;
            }

            // autotimesync
            if (sym3serverElement.Attribute("autotimesynchronization") != null)
            {
                // Any value other than "true" in any letter case gives false, so "True" as written
                // by ToXml reads back as true, while "yes" gives false.
                this.OperatorServerAutoTimeSynchronization = (sym3serverElement.Attribute("autotimesynchronization").Value.ToLower() == "true");
            }
            else
            {
                this.OperatorServerAutoTimeSynchronization = true;
            }

            // time-out
            int timeout;
            // Optional; a missing or non-numeric timeout keeps the earlier value, 15000 ms by
            // default.
            if (sym3serverElement.Attribute("timeout") != null && int.TryParse(sym3serverElement.Attribute("timeout").Value, out timeout))
            {
                this.OperatorServerTimeoutMilliSeconds = timeout;
            }

            // continue 
            this.OperatorServerPort = port;
            // The port and the flag are set only after every required check has passed.
            this.HasOperatorServer = true;
        }

        private void ReadAlarmServers(ref XElement rootElement)
        {
            if (rootElement == null)
                return;

            // check if 'alarmservers' node exists
            var alarmserversElement = rootElement.Element("alarmservers");
            if (alarmserversElement == null)
                return;

            // retrieve all alarmserver nodes; the last valid one wins
            var alarmserverElements = from c in alarmserversElement.Descendants("alarmserver")
                                      select c;

            // The isprimary attribute that ToXml writes is not read here.
            foreach (XElement e in alarmserverElements)
            {
                if (e.Attribute("host") == null)
                {
                    LogError("In configuration/alarmservers/alarmserver section, attribute 'host' is missing");
                    continue;
                }

                if (e.Attribute("port") == null)
                {
                    LogError("In configuration/alarmservers/alarmserver section, attribute 'port' is missing");                                        
                    continue;
                }

                string host = (string)e.Attribute("host").Value;
                int port = -1;

                if (!int.TryParse(e.Attribute("port").Value, out port))
                {
                    LogError("In configuration/alarmservers/alarmserver section, 'port' value is not a number");
                    continue;
                }

                if (port < 0)
                {
                    LogError("In configuration/alarmservers/alarmserver section, 'port' value is incorrect");
                    continue;
                }

                AlarmServerHost = host;
                AlarmServerPort = port;
                // Once one entry is valid the flag stays true; later invalid entries only log and
                // skip.
                HasAlarmServer = true;                

            }
        }

        private void ReadAuthenticationServers(ref XElement rootElement)
        {
            if (rootElement == null)
                return;

            // check if 'authenticationservers' node exists
            var authenticationserversElement = rootElement.Element("authenticationservers");
            if (authenticationserversElement == null)
                return;

            // retrieve all authenticationserver nodes; the last valid one wins
            var authenticationserverElements = from c in authenticationserversElement.Descendants("authenticationserver")
                                      select c;

            foreach (XElement e in authenticationserverElements)
            {
                if (e.Attribute("host") == null)
                {
                    LogError("In configuration/authenticationservers/authenticationserver section, attribute 'host' is missing");
                    continue;
                }

                if (e.Attribute("port") == null)
                {
                    LogError("In configuration/authenticationservers/authenticationserver section, attribute 'port' is missing");
                    continue;
                }

                string host = (string)e.Attribute("host").Value;
                int port = -1;

                if (!int.TryParse(e.Attribute("port").Value, out port))
                {
                    LogError("In configuration/authenticationservers/authenticationserver section, 'port' value is not a number");
                    continue;
                }

                if (port < 0)
                {
                    LogError("In configuration/authenticationservers/authenticationserver section, 'port' value is incorrect");
                    continue;
                }

                // No flag is set for authentication servers; ToXml always writes this section with
                // the current values.
                AuthenticationServerHost = host;
                AuthenticationServerPort = port;                

            }
        }

        #endregion

        #region Save

        public void Save()
        {
            // ToXml concatenates text; parsing it with XDocument re-indents it and throws before
            // anything is written if it is not well-formed. XDocument.ToString leaves out the XML
            // declaration, so one is added back.
            string saveValue = ToXml();
            saveValue = System.Xml.Linq.XDocument.Parse(saveValue).ToString();
            saveValue = "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + Environment.NewLine + saveValue;

            // use a new file name if the config name changed
            string targetFile = this.ConfigFile;
            // Name is compared case-sensitively, so changing only its letter case still builds a
            // new path; the case-insensitive comparison below then keeps that file from being
            // deleted.
            if (this.Name != Path.GetFileNameWithoutExtension(this.ConfigFile))
            {
                // create with new name
                targetFile = Path.Combine(Path.GetDirectoryName(this.ConfigFile), this.Name + ".s3oc");
            }

            // When Name differs from the file name, the target path ends in Name plus ".s3oc"
            // in the same folder. For example, Main.s3oc renamed to Backup writes Backup.s3oc.
            // WriteAllText writes UTF-8, matching the declaration.
            System.IO.File.WriteAllText(targetFile, saveValue);

            // delete the old file once the new one has been written
            if (!string.Equals(targetFile, this.ConfigFile, StringComparison.OrdinalIgnoreCase))
            {
                // Runs only after WriteAllText returned, so a failed write leaves the old file in
                // place.
                File.Delete(this.ConfigFile);
            }
            // Later Save and Load calls use the new path.
            this.ConfigFile = targetFile;
        }

        /// <summary>
        /// Writes the sections in a fixed order. Project, download server, operator server, alarm
        /// server and layout are written only when their flags are set, while authentication and
        /// options are always written. Booleans come out through ToString as "True" or "False".
        /// </summary>
        private string ToXml()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<configuration>");

            if (UseLocalFile)
            {
                // SecurityElement.Escape turns characters such as & and < into entities, so the
                // path survives XDocument.Parse and reads back unchanged.
                sb.AppendLine("<project>" + System.Security.SecurityElement.Escape(LocalProjectFile) + "</project>");
            }

            // talnedor download server
            if (HasDownloadServer)
            {
                sb.AppendLine("<downloadserver host=\"" + DownloadServerHost + "\" />");
            }

            // talnedor server
            if (HasOperatorServer)
            {
                sb.AppendLine("<sym3server host=\"" + OperatorServerHost + "\" port=\"" + OperatorServerPort + "\" autotimesynchronization=\"" + OperatorServerAutoTimeSynchronization + "\" timeout=\"" + OperatorServerTimeoutMilliSeconds + "\" />");
            }

            // alarmserver
            if (HasAlarmServer)
            {
                sb.AppendLine("<alarmservers>");
                sb.AppendLine("<alarmserver host=\"" + AlarmServerHost + "\" port=\"" + AlarmServerPort + "\" isprimary=\"True\" />");
                sb.AppendLine("</alarmservers>");
            }

            // default authentication
            sb.AppendLine("<authenticationservers>");
            sb.AppendLine("<authenticationserver host=\"" + AuthenticationServerHost + "\" port=\"" + AuthenticationServerPort + "\" />");
            sb.AppendLine("</authenticationservers>");

            // layout
            if (HasLayoutOverride)
            {
                sb.AppendLine("<layout>");

                // Blank names are skipped, so an empty layout element can be written; Load then
                // finds no frames and leaves HasLayoutOverride at its earlier value.
                if (!string.IsNullOrWhiteSpace(LayoutMonitor1WindowName))
                {
                    sb.AppendFormat("<frame monitor=\"{0}\" window=\"{1}\" />\n", 1, System.Security.SecurityElement.Escape(LayoutMonitor1WindowName));
                }

                if (!string.IsNullOrWhiteSpace(LayoutMonitor2WindowName))
                {
                    sb.AppendFormat("<frame monitor=\"{0}\" window=\"{1}\" />\n", 2, System.Security.SecurityElement.Escape(LayoutMonitor2WindowName));
                }

                if (!string.IsNullOrWhiteSpace(LayoutMonitor3WindowName))
                {
                    sb.AppendFormat("<frame monitor=\"{0}\" window=\"{1}\" />\n", 3, System.Security.SecurityElement.Escape(LayoutMonitor3WindowName));
                }

                if (!string.IsNullOrWhiteSpace(LayoutMonitor4WindowName))
                {
                    sb.AppendFormat("<frame monitor=\"{0}\" window=\"{1}\" />\n", 4, System.Security.SecurityElement.Escape(LayoutMonitor4WindowName));
                }

                sb.AppendLine("</layout>");
            }

            // options
            sb.AppendLine("<options>");
            sb.AppendFormat("<add key=\"{0}\" value=\"{1}\"/>\n", "LayoutMode",      this.OptionLayoutMode.ToString());
            // ToHtml drops alpha and writes the default (255,51,51,51) as "#333333", which
            // FromHtml in ReadOptions reads back as an opaque color.
            sb.AppendFormat("<add key=\"{0}\" value=\"{1}\"/>\n", "BackgroundColor", System.Drawing.ColorTranslator.ToHtml(this.OptionBackgroundColor));
            sb.AppendFormat("<add key=\"{0}\" value=\"{1}\"/>\n", "MaxNumberOfAlarms", this.OptionMaxNumberOfAlarms);
            sb.AppendFormat("<add key=\"{0}\" value=\"{1}\"/>\n", "MaxNumberOfEvents", this.OptionMaxNumberOfEvents);            
            sb.AppendLine("</options>");

            sb.AppendLine("</configuration>");
            return sb.ToString();
        }

        #endregion

        #region Logging functionality

        /// <summary>
        /// With no client or no logger the message is dropped entirely and is not added to Errors
        /// either.
        /// </summary>
        private void LogError(string message)
        {
            if (client == null)
                return;

            if (client.Logger == null)
                return;

            this.Errors.Add(message);
            client.Logger.Error("Configuration File: " + message);
        }

        /// <summary>
        /// Uses the same guard as LogError but only writes to the logger, without adding to Errors.
        /// </summary>
        private void LogWarning(string message)
        {
            if (client == null)
                return;

            if (client.Logger == null)
                return;

            client.Logger.Warn("Configuration File: " + message);
        }

        #endregion
    }
}
