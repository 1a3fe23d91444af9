/*
 * Holds a list of counters for a chart or report, saves itself and them to XML, and logs counter
 * values to a comma- or tab-separated file while a simulation runs. The project's simulation-state
 * event drives recording. A fresh run starts a 100 ms timer whose tick opens the output file,
 * writes a header and subscribes to every counter, and each counter value change then writes a
 * row. Pause and resume are passed on to the counters, and a stop unsubscribes them and closes the
 * file. A report created without a window is stand-alone. One created with a window also carries
 * colors and a stroke width, saves them to XML, and on each fresh run builds a counter that
 * watches its own Value property.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Timers;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Forms;
using System.Data;
using System.Drawing;
using FENRATRA;
using FENRATRA.Attributes;
using FENRATRA.Resources;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Attributes;
using FENRATRA.Talnedor.Controls;
using FENRATRA.Talnedor.Reports;

namespace FENRATRA.Talnedor
{
    [Sym3Control(TYPE_NAME, DISPLAY_NAME, "ImageComponentChart16", "ImageComponentChart32")]
    [Sym3Templatable]
    [Sym3Toolbox]
    [Sym3EditableObject(EditableObjectStatus.Production)]
    public class Report : ControlLogic, IReport
    {
        /// <summary>
        /// TypeName returns REPORT_TYPE_NAME for a stand-alone report and TYPE_NAME for a
        /// window-embedded one, and ToXmlString uses that name as its root element.
        /// </summary>
        public new const string TYPE_NAME = "ControlChart";
        public const string REPORT_TYPE_NAME = "Report";
        public new const string DISPLAY_NAME = "Chart";
        /// <summary>
        /// Initial value of SampleRate, which the property grid labels in seconds; it is saved to
        /// XML and read back from it.
        /// </summary>
        protected const int DEFAULT_SAMPLE_RATE = 5;
        protected string m_title;
        protected int m_SampleRate = DEFAULT_SAMPLE_RATE;
        protected bool m_isOpened = false;
        protected bool m_floating = true;
        protected bool m_RecordingToFile = false;
        protected string m_filePath;
        protected ReportLogType m_logFormat = ReportLogType.Comma_Separated_Values;
        protected ReportGraphType m_graphType = ReportGraphType.XY_Scatter;
        /// <summary>
        /// Counts counter value-change callbacks since the file was last closed; writeToFile holds
        /// rows back until this reaches the number of counters.
        /// </summary>
        protected uint m_FileUpdates = 0;
        /// <summary>
        /// The open output file, or null when no file is open; UpdateOutputFile opens it, and
        /// CloseOutputFile and ReleaseManagedResources close it.
        /// </summary>
        private FileStream fsRecorder;
        /// <summary>
        /// Time of the last state change that carried a time, passed to StartRecording when the
        /// delayed start fires.
        /// </summary>
        private DateTime m_simulationStateChangeTime;
        /// <summary>
        /// Pending delayed start, non-null only between a fresh Running state and the timer's tick;
        /// the Stopped case checks it to tell whether counters were started at all.
        /// </summary>
        private System.Windows.Forms.Timer m_delayTimer;
        private double m_Value;
        private IResourceColor m_StrokeColor;
        private IResourceColor m_BackColor;
        private IResourceColor m_ChartBackColor;
        private IResourceColor m_ChartLineColor;
        private IResourceColor m_TitleColor;

        /// <summary>
        /// Views notified by NotifyViewObservers, kept in the order they were added.
        /// </summary>
        private List<IReportViewObserver> observers;
        /// <summary>
        /// Owned by this report; its order is the column order of the header and of every logged
        /// row, and Clone replaces it with a fresh list.
        /// </summary>
        private List<IReportCounter> counters = new List<IReportCounter>();
        private System.Windows.Forms.Timer samplingTimer = new System.Windows.Forms.Timer();
        private Object m_SyncObject = new Object();
        /// <summary>
        /// Text of the last row written, compared with each new row so that an identical row is not
        /// written twice.
        /// </summary>
        private string m_lastData = "";
        private int m_StrokeWidth = 2;

        
        /// <summary>
        /// Fixed at construction from whether a window was passed; it decides the type name, the
        /// default layout, which settings go to XML, and whether a window counter is built on each
        /// run.
        /// </summary>
        private bool m_IsStandAloneReport = true;
        private bool m_IsTitleVisible = true;

        public Report(IBaseProject project, IWindow window = null)
            : base(project,window)
        {
            observers = new List<IReportViewObserver>();
            // The flag must be set before SetDefaultReportSetting, which branches on it.
            m_IsStandAloneReport = (window == null);
            SetDefaultReportSetting();
        }

        //Constructor
        public Report(IBaseProject project, String xml, IWindow window = null)
            : base(project, xml, window)
        {
            observers = new List<IReportViewObserver>();
            m_IsStandAloneReport = (window == null);
            SetDefaultReportSetting();
        }

        #region Properties

        [Browsable(true), Category("General"), DisplayName("Name")]
        public override string Name
        {
            get { return base.Name; }
            set { base.Name = value; }
        }

        [Browsable(true), Category("General"), DisplayName("Title"), Sym3TemplatableAttribute(true)]
        public string Title
        {
            get { return m_title; }
            set 
            {
                m_title = value;
                NotifyPropertyChanged("Title");
            }
        }

        /// <summary>
        /// Only a real change raises the notification and refreshes the preview; the window counter
        /// built in InitializeWindowControlCounter watches this property by the name Value.
        /// </summary>
        [Browsable(true), Category("General"), System.ComponentModel.Description("Stroke Value"), DisplayName("Value"), Sym3WatchableAttribute(true, Sym3WatchableType.Double)]
        [Sym3Bindable(true)]
        public double Value
        {
            get { return m_Value; }
            set
            {
                if (m_Value != value)
                {
                    m_Value = value;
                    NotifyPropertyChanged("Value");
                    UpdatePreviewWindow();
                }
            }
        }

        /// <summary>
        /// Copied onto the window counter's StrokeThickness only when that counter is built, so a
        /// change takes effect on the next fresh run; saved to XML only for embedded reports.
        /// </summary>
        [Browsable(true), Category("Visual"), System.ComponentModel.Description("Stroke Width."), DisplayName("StrokeWidth")]
        public int StrokeWidth
        {
            get { return m_StrokeWidth; }
            set
            {
                if (m_StrokeWidth != value)
                {
                    m_StrokeWidth = value;
                    NotifyPropertyChanged("StrokeWidth");
                    UpdatePreviewWindow();
                }
            }
        }

        [Browsable(true), Category("Visual"), System.ComponentModel.Description("Stroke Color."), DisplayName("StrokeColor")]
        public IResourceColor StrokeColor
        {
            get { return m_StrokeColor; }
            set
            {
                // The handler is detached from the old color first and attached to whatever color
                // is held at the end, so reassigning the same color still leaves a single
                // subscription.
                if (m_StrokeColor != null)
                {
                    m_StrokeColor.PropertyChanged -= StrokeColor_PropertyChanged;
                }
                if (m_StrokeColor != value)
                {
                    // Null is replaced with the project's named red color, so the getter yields
                    // null only if that lookup or cast fails.
                    m_StrokeColor = value ?? Sym3Project.Colors.Get("Talnedor Red") as IResourceColor;
                    NotifyPropertyChanged("StrokeColor");
                    UpdatePreviewWindow();
                }
                if (m_StrokeColor != null)
                {
                    m_StrokeColor.PropertyChanged += StrokeColor_PropertyChanged;
                }
            }
        }

        [Browsable(true), Category("Visual"), System.ComponentModel.Description("Back Color."), DisplayName("BackColor")]
        public IResourceColor BackColor
        {
            get { return m_BackColor; }
            set
            {
                // Follows the same detach, replace-null and reattach order as StrokeColor.
                if (m_BackColor != null)
                {
                    m_BackColor.PropertyChanged -= BackColor_PropertyChanged;
                }
                if (m_BackColor != value)
                {
                    // Null falls back to the same named gray color that Initialize assigns.
                    m_BackColor = value ?? Sym3Project.Colors.Get("Talnedor Gray") as IResourceColor;
                    NotifyPropertyChanged("BackColor");
                    UpdatePreviewWindow();
                }
                if (m_BackColor != null)
                {
                    m_BackColor.PropertyChanged += BackColor_PropertyChanged;
                }
            }
        }

        [Browsable(true), Category("Visual"), System.ComponentModel.Description("Chart Back Color."), DisplayName("ChartBackColor")]
        public IResourceColor ChartBackColor
        {
            get { return m_ChartBackColor; }
            set
            {
                if (m_ChartBackColor != null)
                {
                    m_ChartBackColor.PropertyChanged -= ChartBackColor_PropertyChanged;
                }
                if (m_ChartBackColor != value)
                {
                    // As with BackColor, null falls back to the named gray project color.
                    m_ChartBackColor = value ?? Sym3Project.Colors.Get("Talnedor Gray") as IResourceColor;
                    NotifyPropertyChanged("ChartBackColor");
                    UpdatePreviewWindow();
                }
                if (m_ChartBackColor != null)
                {
                    m_ChartBackColor.PropertyChanged += ChartBackColor_PropertyChanged;
                }
            }
        }

        [Browsable(true), Category("Visual"), System.ComponentModel.Description("Chart Line Color."), DisplayName("ChartLineColor")]
        public IResourceColor ChartLineColor
        {
            get { return m_ChartLineColor; }
            set
            {
                if (m_ChartLineColor != null)
                {
                    m_ChartLineColor.PropertyChanged -= ChartLineColor_PropertyChanged;
                }
                if (m_ChartLineColor != value)
                {
                    // Null falls back to the named white project color, the same one Initialize
                    // uses.
                    m_ChartLineColor = value ?? Sym3Project.Colors.Get("Talnedor White") as IResourceColor;
                    NotifyPropertyChanged("ChartLineColor");
                    UpdatePreviewWindow();
                }
                if (m_ChartLineColor != null)
                {
                    m_ChartLineColor.PropertyChanged += ChartLineColor_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Title Color
        /// </summary>
        [Browsable(true), Category("Visual"), System.ComponentModel.Description("Title Color."), DisplayName("TitleColor")]
        public IResourceColor TitleColor
        {
            get { return m_TitleColor; }
            set
            {
                if (m_TitleColor != null)
                {
                    m_TitleColor.PropertyChanged -= TitleColor_PropertyChanged;
                }
                if (m_TitleColor != value)
                {
                    // Null falls back to the named white project color, as in Initialize.
                    m_TitleColor = value ?? Sym3Project.Colors.Get("Talnedor White") as IResourceColor;
                    NotifyPropertyChanged("TitleColor");
                    UpdatePreviewWindow();
                }
                if (m_TitleColor != null)
                {
                    m_TitleColor.PropertyChanged += TitleColor_PropertyChanged;
                }
            }
        }

        [Browsable(true), Category("Visual"), System.ComponentModel.Description("Is Stand Alone Report."), DisplayName("IsStandAloneReport")]
        public bool IsStandAloneReport
        {
            get { return m_IsStandAloneReport; }
        }

        [Browsable(true), Category("Visual"), System.ComponentModel.Description("Is Title Visible."), DisplayName("IsTitleVisible")]
        public bool IsTitleVisible
        {
            get { return m_IsTitleVisible; }
            set 
            { 
                // Unlike the color and width setters, this one raises the notification but does
                // not refresh the preview window.
                if(m_IsTitleVisible!=value)
                {
                    m_IsTitleVisible = value;
                    NotifyPropertyChanged("IsTitleVisible");
                }
            }
        }

        [Browsable(true), Category("General"), DisplayName("Recording")]
        public bool Recording
        {
            get { return m_RecordingToFile; }
            set
            {
                m_RecordingToFile = value;
                // Turning recording off closes the file at once. Turning it on opens nothing here,
                // because the file is opened only when recording starts, through UpdateOutputFile.
                // The notification fires even when the value did not change.
                if (!m_RecordingToFile)
                {
                    CloseOutputFile();
                }
                NotifyPropertyChanged("Recording");
            }
        }

        [Browsable(false), Category("General"), DisplayName("Sample Rate (seconds)")]
        public int SampleRate
        {
            get { return m_SampleRate; }
            set
            {
                m_SampleRate = value;
                NotifyPropertyChanged("SampleRate");
            }
        }

        [Browsable(true), Category("General"), DisplayName("File Path")]
        public string FilePath
        {
            get { return m_filePath; }
            set
            {
                // Read only when the file is opened, so a change during a run does not affect a
                // file that is already open.
                m_filePath = value;
                NotifyPropertyChanged("FilePath");
            }
        }

        [Browsable(true), Category("General"), DisplayName("Log Format")]
        public ReportLogType LogFormat
        {
            get { return m_logFormat; }
            set
            {
                // writeHeader and writeToFile read this on each write, so a change during a run
                // alters the separator of later rows only.
                m_logFormat = value;
                NotifyPropertyChanged("LogFormat");
            }
        }

        /// <summary>
        /// Raised when the color resource itself changes, not the reference, so listeners see it as
        /// a change of this report's StrokeColor.
        /// </summary>
        private void StrokeColor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("StrokeColor");
        }

        private void BackColor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("BackColor");
        }
      
        private void ChartBackColor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("ChartBackColor");
        }

        private void ChartLineColor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("ChartLineColor");
        }

        private void TitleColor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("TitleColor");
        }

        [Browsable(true), Category("General"), DisplayName("Graph Type"), Sym3TemplatableAttribute(true)]
        public ReportGraphType GraphType
        {
            get { return m_graphType; }
            set
            {
                m_graphType = value;
                NotifyPropertyChanged("GraphType");
            }
        }

        public bool Floating
        {
            get { return m_floating; }
            set
            {
                m_floating = value;
                NotifyPropertyChanged("Floating");
            }
        }

        [Browsable(false)]
        public override bool IsCopyable
        {
            get { return true; }
        }

        [Browsable(false)]
        public override bool IsCutable
        {
            get { return false; }
        }

        [Browsable(false)]
        public override bool IsDeletable
        {
            get { return true; }
        }


        #endregion

        //Override TypeName to provide the Report type name to the reports panel
        public override string TypeName
        {
            // Stand-alone reports and window charts report different type names, so ToXmlString
            // writes them under different root elements.
            get
            {
                if(m_IsStandAloneReport)
                {
                    return REPORT_TYPE_NAME;
                }
                else
                {
                    return TYPE_NAME;
                }
            }
        }

        //Override DisplayTypeName to provide the Report type name to the reports panel
        public override string DisplayTypeName { get { return DISPLAY_NAME; } }

        //Override image index to provide the Report image to the reports panel
        public override int ImageOpenedIndex { get { return 19; } }
        public override int ImageClosedIndex { get { return 19; } }

        public override object Image16 { get { return SharedResources.Talnedor_Report_16; } }
        public override object Image32 { get { return SharedResources.Talnedor_Report_32; } }



        /// <summary>
        /// Copies the base state first, then, only when the source is an IReport, its general
        /// settings and its counters.
        /// </summary>
        protected override void Clone(FENRATRA.Talnedor.Controls.IControlLogic sourceComponent)
        {
            base.Clone(sourceComponent);

            IReport source = sourceComponent as IReport;
            if (source == null)
                return;

            this.Title = source.Title;
            // Assigning through the setter closes this report's own output file when the source is
            // not recording.
            this.Recording = source.Recording;
            this.SampleRate = source.SampleRate;
            this.FilePath = source.FilePath;
            this.LogFormat = source.LogFormat;
            this.GraphType = source.GraphType;
            // The copy gets a list of its own holding copies of the source's counters, in place of
            // any it had, so adding or removing counters on either report leaves the other as it is.
            this.counters = new List<IReportCounter>();
            this.AddCounters(source.Counters);
        }

        #region XML

        //XML Header
        public override string ToXmlString()
        {
            // Visual settings are appended below the common ones only for embedded reports, and
            // the counters always come last.
            var output = new ToolXmlFormatterHelper(this.TypeName);
            output.AddString(base.ToXmlString());
            output.AddElement("Title", m_title);
            output.AddElement("X", X);
            output.AddElement("Y", Y);
            output.AddElement("Width", Width);
            output.AddElement("Height", Height);
            output.AddElement("Floating", m_floating);
            output.AddElement("Recording", m_RecordingToFile);
            output.AddElement("SampleRate", m_SampleRate);
            output.AddElement("LogFormat", (int)m_logFormat);
            output.AddElement("GraphType", (int)m_graphType);
            // Each color is written only when set, and as its resource Id rather than a color
            // value; FromXmlString looks it up again by Id under the same embedded-only condition.
            if (!m_IsStandAloneReport)
            {
                if (m_StrokeColor != null)
                {
                    output.AddElement("StrokeColor", m_StrokeColor.Id);
                }
                output.AddElement("StrokeWidth", m_StrokeWidth);
                if (m_BackColor != null)
                {
                    output.AddElement("BackColor", m_BackColor.Id);
                }
                if (m_ChartBackColor != null)
                {
                    output.AddElement("ChartBackColor", m_ChartBackColor.Id);
                }
                if (m_ChartLineColor != null)
                {
                    output.AddElement("ChartLineColor", m_ChartLineColor.Id);
                }
                if (m_TitleColor != null)
                {
                    output.AddElement("TitleColor", m_TitleColor.Id);
                }
                output.AddElement("IsTitleVisible", m_IsTitleVisible);
            }
            // Each counter's XML is wrapped in a Counter element whose type attribute is the
            // counter's TypeName. FromXmlString switches on that attribute, so a counter with
            // TypeName AverageCounter is written as <Counter type="AverageCounter"> and read back
            // through NewAverageCounter.
            output.AddString("<Counters>");
            foreach (IReportCounter counter in counters)
            {
                string counterXML = counter.ToXmlString();
                string counterWrappedXML = "<Counter type=\"" + counter.TypeName + "\">\r\n" + counterXML + "</Counter>\r\n";
                output.AddString(counterWrappedXML);
            }
            output.AddString("</Counters>");
            return output.ToString();
        }

        //Read XML text
        public override void FromXmlString(String xmlText)
        {
            // Both the string overload and the XElement overload wrap their input in a helper and
            // defer to the helper overload below.
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            this.FromXmlString(helper);
        }

        public override void FromXmlString(System.Xml.Linq.XElement rootElement)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);
            this.FromXmlString(helper);
        }

        /// <summary>
        /// Fields are assigned directly, not through the property setters. Loading therefore raises
        /// no property notifications, does not refresh the preview and attaches no color change
        /// handlers.
        /// </summary>
        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            m_title = helper.GetString("Title");

            // Read only for embedded reports, matching what ToXmlString writes. Each value is
            // optional, and the current value stays when its element is absent.
            if (!m_IsStandAloneReport)
            {
                if (helper.Exists("StrokeColor"))
                {
                    m_StrokeColor = Sym3Project.Colors.GetById(helper.GetGuid("StrokeColor").Value) as IResourceColor;
                }

                if (helper.Exists("StrokeWidth"))
                {
                    m_StrokeWidth = helper.GetInteger("StrokeWidth");
                }

                if (helper.Exists("BackColor"))
                {
                    m_BackColor = Sym3Project.Colors.GetById(helper.GetGuid("BackColor").Value) as IResourceColor;
                }

                if (helper.Exists("ChartBackColor"))
                {
                    m_ChartBackColor = Sym3Project.Colors.GetById(helper.GetGuid("ChartBackColor").Value) as IResourceColor;
                }

                if (helper.Exists("ChartLineColor"))
                {
                    m_ChartLineColor = Sym3Project.Colors.GetById(helper.GetGuid("ChartLineColor").Value) as IResourceColor;
                }

                if (helper.Exists("IsTitleVisible"))
                {
                    helper.GetBoolean("IsTitleVisible",ref m_IsTitleVisible);
                }

                if (helper.Exists("TitleColor"))
                {
                    m_TitleColor = Sym3Project.Colors.GetById(helper.GetGuid("TitleColor").Value) as IResourceColor;
                }
            }
            // Position and size are read without an Exists check, unlike the optional settings
            // around them.
            X = helper.GetInteger("X");
            Y = helper.GetInteger("Y");
            Width = helper.GetInteger("Width");
            Height = helper.GetInteger("Height");

            helper.GetBoolean("Floating", ref m_floating);
            helper.GetBoolean("Recording", ref m_RecordingToFile);
            helper.GetInteger("SampleRate", ref m_SampleRate);

            // Both enums are stored as integers and cast back; when the element is absent the
            // current value stays.
            if (helper.Exists("LogFormat"))
            {
                m_logFormat = (ReportLogType)helper.GetInteger("LogFormat");
            }

            if (helper.Exists("GraphType"))
            {
                m_graphType = (ReportGraphType)helper.GetInteger("GraphType");
            }

            // This local counters is the XML element, not the field. Each recognised child creates
            // a counter through its New method, which appends it to the list and raises
            // CounterAdded, and then loads that counter's settings. Loading therefore adds to any
            // counters already present, and a child with no type attribute or an unknown type is
            // skipped.
            var counters = helper.GetXElement("Counters");
            if (counters != null)
            {
                var counterXmlElements = from c in counters.Elements()
                                         select c;

                foreach (var element in counterXmlElements)
                {
                    if (element.Attribute("type") != null)
                    {
                        string counterType = element.Attribute("type").Value;
                        switch (counterType)
                        {
                            case "LastValueCounter":
                                this.NewLastValueCounter().FromXmlString(element);
                                break;
                            case "AverageCounter":
                                this.NewAverageCounter().FromXmlString(element);
                                break;
                            case "AverageInLastXCounter":
                                this.NewAverageInLastXCounter().FromXmlString(element);
                                break;
                            case "PeakValueCounter":
                                this.NewPeakValueCounter().FromXmlString(element);
                                break;
                            case "PeakInLastXCounter":
                                this.NewPeakInLastXCounter().FromXmlString(element);
                                break;
                            case "ValueChangeCounter":
                                this.NewValueChangeCounter().FromXmlString(element);
                                break;
                            case "ValueChangeInLastXCounter":
                                this.NewValueChangeInLastXCounter().FromXmlString(element);
                                break;
                            case "SumAllValues":
                                this.NewSumAllValues().FromXmlString(element);
                                break;
                            case "DifferenceSinceX":
                                this.NewDifferenceSinceX().FromXmlString(element);
                                break;
                            default:
                                break;
                        }

                    }
                }
            }
            // The base class reads its own part only after this class's fields and counters are
            // loaded.
            base.FromXmlString(helper);
        }
        #endregion

        /// <summary>
        /// Gets the counters.
        /// </summary>
        /// <value>The counters.</value>
        [Browsable(true)]
        public List<IReportCounter> Counters
        {
            // Returns the live list, so changes made through it bypass naming and the CounterAdded
            // and CounterRemoved events.
            get { return this.counters; }
        }

        /// <summary>
        /// Each event is raised with a one-element collection holding the affected counter.
        /// </summary>
        public event BaseObjectsEventHandler CounterAdded;
        public event BaseObjectsEventHandler CounterRemoved;

        /// <summary>
        /// The factory builds a counter of the requested type for this report, and the private
        /// overload names it, appends it and raises CounterAdded.
        /// </summary>
        public IReportCounter NewCounter(ICounterType type)
        {
            IReportCounter counter = Factory.CreateCounter(this.Sym3Project, type, this as IReport);
            this.NewCounter(counter);
            return counter;
        }

        /// <summary>
        /// Each typed New method works the same way: the factory builds the counter, and the
        /// private NewCounter gives it a unique name, appends it and announces it.
        /// </summary>
        public ILastValueCounter NewLastValueCounter()
        {
            ILastValueCounter counter = Factory.CreateLastValueCounter(base.Sym3Project, this);
            this.NewCounter(counter);
            return counter;
        }

        public IPeakValueCounter NewPeakValueCounter()
        {
            IPeakValueCounter counter = Factory.CreatePeakValueCounter(base.Sym3Project, this);
            this.NewCounter(counter);
            return counter;
        }
       
        public IPeakInLastXCounter NewPeakInLastXCounter()
        {
            IPeakInLastXCounter counter = Factory.CreatePeakInLastXCounter(base.Sym3Project, this);
            this.NewCounter(counter);
            return counter;
        }
       
        public IValueChangeCounter NewValueChangeCounter()
        {
            IValueChangeCounter counter = Factory.CreateValueChangeCounter(base.Sym3Project, this);
            this.NewCounter(counter);
            return counter;
        }
       
        public IValueChangeInLastXCounter NewValueChangeInLastXCounter()
        {
            IValueChangeInLastXCounter counter = Factory.CreateValueChangeInLastXCounter(base.Sym3Project, this);
            this.NewCounter(counter);
            return counter;
        }
       
        public IAverageValueCounter NewAverageCounter()
        {
            IAverageValueCounter counter = Factory.CreateAverageValueCounter(base.Sym3Project, this);
            this.NewCounter(counter);
            return counter;
        }

        public IAverageInLastXCounter NewAverageInLastXCounter()
        {
            IAverageInLastXCounter counter = Factory.CreateAverageInLastXValueCounter(base.Sym3Project, this);
            this.NewCounter(counter);
            return counter;
        }

        public ISumAllValues NewSumAllValues()
        {
            ISumAllValues counter = Factory.CreateSumAllValuesCounter(base.Sym3Project, this);
            this.NewCounter(counter);
            return counter;
        }

        public IDifferenceSinceX NewDifferenceSinceX()
        {
            IDifferenceSinceX counter = Factory.CreateDifferenceSinceXCounter(base.Sym3Project, this);
            this.NewCounter(counter);
            return counter;
        }

        /// <summary>
        /// Returns null when either argument is null or the factory cannot build the type.
        /// Otherwise the old counter's saved XML is loaded into a new counter that takes its place
        /// in the list.
        /// </summary>
        public IReportCounter ChangeCounterType(IReportCounter counter, ICounterType newCounterType)
        {
            if (counter == null)
            {
                return null;
            }
            if (newCounterType == null)
            {
                return null;
            }
            //check if the same type of counter - if so return same counter
            if (newCounterType.Type == counter.GetType())
            {
                return counter;
            }
           
            IReportCounter newCounter = Factory.CreateCounter(this.Sym3Project, newCounterType,this as IReport);
            if (newCounter == null)
            {
                return null;
            }
            //Retrieve old settings and reapply to new counter
            string xmlString = counter.ToXmlString();
      
            //add the xml root element node
            xmlString = "<counter>" + xmlString + "</counter>";
            //set the xml of new counter - XElement can get both new and old xml counter xml
            newCounter.FromXmlString(xmlString);
            //remove and replace
            counters.Remove(counter);
            // The replacement goes to the end of the list, not the old position, so its log column
            // moves. Neither CounterAdded nor CounterRemoved is raised.
            counters.Add(newCounter);
            //return the new counter
            return newCounter;
        }




        #region Private methods

        /// <summary>
        /// Stand-alone reports get a 640 by 480 window at (100, 100). Embedded ones run Initialize
        /// instead, which assigns the default colors and subscribes to simulation state changes.
        /// </summary>
        private void SetDefaultReportSetting()
        {
            if (m_IsStandAloneReport)
            {
                X = 100;
                Y = 100;
                Height = 480;
                Width = 640;
            }
            else
            {
                Initialize();
            }
        }

        /// <summary>
        /// Runs on each fresh start of a run. It builds one counter named after the report, drawn
        /// in its stroke color and width, that watches this report's Value as a double. The stop
        /// handler clears the list again, so repeated runs do not pile up counters.
        /// </summary>
        private void InitializeWindowControlCounter()
        {
            if (!m_IsStandAloneReport)
            {
                //Set up default counter 
                IReportCounter counter = NewCounter(new CounterType { Type = typeof(IDifferenceSinceX) });
                counter.Name = Name;
                // The color resource is reduced to a single color, with red passed as the
                // fallback.
                counter.StrokeColor = GetPrimaryColorFromResourceColor(StrokeColor, Color.Red);
                counter.StrokeThickness = StrokeWidth;
                IWatchableData watched = Factory.CreateWatchableDataObject(this.BaseProject);
                // Both names are set to Value, which ties the counter to the Value property of the
                // object set as WatchedObject just below.
                watched.UnmanagedName = watched.WatchedPropertyName = "Value";
                watched.WatchedObject = this;
                watched.WatchedType = Sym3WatchableType.Double;
                counter.AddWatchedDataObject(watched);
            }
        }
        
        /// <summary>
        /// Empties the whole list, not just the window counter, and raises no CounterRemoved.
        /// Stand-alone reports skip this and keep their counters across runs.
        /// </summary>
        private void ClearWindowControlCounter()
        {
            if (!m_IsStandAloneReport)
            {
                counters.Clear();
            }
        }

        /// <summary>
        /// Inserts a new counter into the Counters collection
        /// </summary>
        /// <param name="counter"></param>
        private void NewCounter(IReportCounter counter)
        {
            // The name is generated before the counter is appended, so the counter's own name is
            // not among the taken names.
            counter.Name = this.GenerateNewName(counter.TypeName);
            this.counters.Add(counter);
            if (this.CounterAdded != null)
            {
                this.CounterAdded(new IReportCounter[] { counter } as System.Collections.ICollection);
            }
        }

        /// <summary>
        /// Wraps a single counter in a list so it is copied like any other; returns false for null.
        /// </summary>
        public bool AddCounter(IReportCounter counter)

        {
            if (counter == null)
            {
                return false;
            }
            return AddCounters(new List<IReportCounter> { counter });
        }


        /// <summary>
        /// The given instances are never added. For each counter of a known kind, a fresh counter
        /// of that kind is created through the matching New method, and the original's watched data
        /// objects, stroke color and thickness are applied to it. The watched data objects are
        /// added as the same instances, not copies. Returns true once at least one copy was made,
        /// and false for null or an empty list.
        /// </summary>
        public bool AddCounters(List<IReportCounter> counters)
        {
            if (counters == null)
            {
                return false;
            }
            bool allDeepCopiesCreated = false;
            foreach (IReportCounter counter in counters)
            {
                IReportCounter deepCopy = null;
                //Can't do switch statement based on type
                if (counter is ILastValueCounter)
                {
                    deepCopy = this.NewLastValueCounter();
                }
                if (counter is IAverageValueCounter)
                {
                    deepCopy = this.NewAverageCounter();
                }
                if (counter is IAverageInLastXCounter)
                {
                    deepCopy = this.NewAverageInLastXCounter();
                }
                if (counter is IPeakValueCounter)
                {
                    deepCopy = this.NewPeakValueCounter();
                }
                if (counter is IPeakInLastXCounter)
                {
                    deepCopy = this.NewPeakInLastXCounter();
                }
                if (counter is IValueChangeCounter)
                {
                    deepCopy = this.NewValueChangeCounter();
                }
                if (counter is IValueChangeInLastXCounter)
                {
                    deepCopy = this.NewValueChangeInLastXCounter();
                }
                if (counter is ISumAllValues)
                {
                    deepCopy = this.NewSumAllValues();
                }
                if (counter is IDifferenceSinceX)
                {
                    deepCopy = this.NewDifferenceSinceX();
                }
                if (!allDeepCopiesCreated && deepCopy != null)
                {
                    allDeepCopiesCreated = true;
                }
                foreach (IWatchableData watcher in counter.WatchedDataList)
                {
                    deepCopy.AddWatchedDataObject(watcher);
                }
                deepCopy.StrokeColor = counter.StrokeColor;
                deepCopy.StrokeThickness = counter.StrokeThickness;
            }
            return allDeepCopiesCreated;
        }

        /// <summary>
        /// Returns false and raises nothing when the counter is not in the list; otherwise it
        /// removes the counter and raises CounterRemoved.
        /// </summary>
        public bool RemoveCounter(IReportCounter value)
        {
            if (!this.counters.Contains(value))
            {
                return false;
            }
            this.counters.Remove(value);
            if (this.CounterRemoved != null)
            {
                this.CounterRemoved(new IReportCounter[] { value } as System.Collections.ICollection);
            }
            return true;
        }

        /// <summary>
        /// Calls UpdateView on every registered observer in the order they were added; an observer
        /// added twice is called twice.
        /// </summary>
        public void NotifyViewObservers()
        {
            foreach (IReportViewObserver observer in observers)
            {
                observer.UpdateView();
            }
        }

        public void AddViewObserver(IReportViewObserver observer)
        {
            this.observers.Add(observer);
        }

        public void RemoveViewObserver(IReportViewObserver observer)
        {
            // List.Remove drops only the first matching entry, so one call undoes one
            // AddViewObserver.
            this.observers.Remove(observer);
        }


        public string GenerateNewName(string baseName)
        {
            // Collects the names of all non-null counters and hands them, with the base name, to
            // Naming.GenerateName, whose result is returned.
            StringCollection takenNames = new StringCollection();
            foreach (IBaseObject counter in this.counters)
            {
                if(counter != null)
                {
                    takenNames.Add(counter.Name);
                }
            }
            return Naming.GenerateName(baseName, ref takenNames);
        }

        private void writeHeader()
        {
            // Writes one row made of Simulation Time followed by each counter's display string,
            // joined with the chosen separator and ended with CRLF. It does nothing when no file
            // is open or there are no counters.
            if (fsRecorder == null)
            {
                return;
            }
            if (counters.Count == 0)
            {
                return;
            }
            List<String> headerColumns = new List<string>();
            headerColumns.Add("Simulation Time");
            foreach (IReportCounter counter in counters)
            {
                headerColumns.Add(counter.ToDisplayString());
            }
            String data = "";
            if (m_logFormat == ReportLogType.Comma_Separated_Values)
            {
                data = headerColumns.ToCommaSeparatedValues<string>();
            }
            else
            {
                data = headerColumns.ToTabSeparatedValues<string>();
            }
            data += "\r\n";
            // GetBytes emits no byte-order mark whatever the constructor flag, so the file begins
            // directly with the header text.
            UTF8Encoding encoder = new UTF8Encoding(true);
            // The stream is passed as the async state so that EndWriteCallback can complete and
            // flush this write; the rows written later by writeToFile use synchronous Write
            // instead.
            Byte[] bytes = encoder.GetBytes(data);

            //Asynchronous call to write to file
            fsRecorder.BeginWrite(bytes, 0, bytes.Length, new AsyncCallback(EndWriteCallback), fsRecorder);
        }

        /// <summary>
        /// Called on each counter value change with that counter's time stamp. Nothing is written
        /// until the number of calls since the file was opened reaches the number of counters. With
        /// three counters, the first two changes are skipped, and every change from the third on
        /// can produce a row.
        /// </summary>
        private void writeToFile(long time)
        {
            if (fsRecorder == null)
            {
                return;
            }
            if (counters.Count == 0)
            {
                return;
            }
            m_FileUpdates++;
            if (m_FileUpdates<counters.Count)
            {
                return;
            }

            //check if value changed - no point updating unless it's changed!
            List<double> valueColumns = new List<double>();
            foreach (IReportCounter counter in counters)
            {
                // Every counter's current value goes into the row, not only the one that changed,
                // in the same order as the header columns.
                valueColumns.Add(counter.CurrentValue.Value);
            }
            String data = "";
             //Convert Time
            DateTime logTime = DateTime.FromFileTime(time);
            string sDateTime = string.Format("{0} {1}", logTime.Date.ToShortDateString(), logTime.TimeOfDay.ToString());

            if (m_logFormat == ReportLogType.Comma_Separated_Values)
            {
                data = sDateTime + "," + valueColumns.ToCommaSeparatedValues<double>() + "\r\n";
            }
            else
            {
                data = sDateTime + "\t" + valueColumns.ToTabSeparatedValues<double>() + "\r\n";
            }
            // A row identical to the last one written, time stamp included, is skipped, so two
            // changes with the same time and values give one row. Each written row is flushed at
            // once.
            if (m_lastData != data)
            {
                UTF8Encoding encoder = new UTF8Encoding(true);
                Byte[] bytes = encoder.GetBytes(data);
                m_lastData = data;
                fsRecorder.Write(bytes, 0, bytes.Length);
                fsRecorder.Flush();
            }
        }

        /// <summary>
        /// Runs when the header write completes; the stream comes back as AsyncState, and EndWrite
        /// rethrows any error from that write.
        /// </summary>
        private void EndWriteCallback(IAsyncResult asyncResult)
        {
            if (asyncResult.AsyncState != null)
            {
                FileStream fs = (FileStream)asyncResult.AsyncState;
                fs.EndWrite(asyncResult);
                fs.Flush();
            }
        }

        #endregion

        #region ILogicComponent

        public override void Initialize()
        {
            // Default colors are assigned straight to the fields, with no notifications or change
            // handlers, before the base initialization runs.
            m_BackColor = Sym3Project.Colors.Get("Talnedor Gray") as IResourceColor;
            m_ChartLineColor = Sym3Project.Colors.Get("Talnedor White") as IResourceColor;
            m_ChartBackColor = Sym3Project.Colors.Get("Talnedor Gray") as IResourceColor;
            m_StrokeColor = Sym3Project.Colors.Get("Talnedor Red") as IResourceColor;
            m_TitleColor = Sym3Project.Colors.Get("Talnedor White") as IResourceColor;
            base.Initialize();
            if (Sym3Project != null)
            {
                // This subscription is what drives recording: every start, pause, resume and stop
                // of the simulation reaches project_OnSimulationStateChanged.
                Sym3Project.OnSimulationStateChanged += project_OnSimulationStateChanged;
            }
        }

        protected override void ReleaseManagedResources()
        {
            // Undoes the subscription made in Initialize and closes any open file before the base
            // releases its own resources; counters are not stopped here.
            if (Sym3Project != null)
            {
                Sym3Project.OnSimulationStateChanged -= project_OnSimulationStateChanged;
            }
            if (fsRecorder != null)
            {
                fsRecorder.Close();
                fsRecorder = null;
            }
            base.ReleaseManagedResources();
        }

        public virtual void UpdateOutputFile()
        {
            // Does nothing unless recording is on. Any open file is closed first, which also
            // resets the row gate in m_FileUpdates. An existing file is then truncated; otherwise
            // its folder is created if needed and the file is created new. The header is written
            // straight after.
            if (m_RecordingToFile)
            {
                CloseOutputFile();
                if (fsRecorder == null)
                {
                    if(File.Exists(m_filePath))
                    {
                        fsRecorder = new FileStream(m_filePath, FileMode.Create);
                    }
                    else
                    {
                        string folderPath = Path.GetDirectoryName(m_filePath);
                        if (!string.IsNullOrEmpty(folderPath) && !Directory.Exists(folderPath))
                        {
                            Directory.CreateDirectory(folderPath);
                        }
                        // The new file allows others to read while rows are written and is opened
                        // for asynchronous use with a 2048-byte buffer.
                        fsRecorder = new FileStream(m_filePath, FileMode.CreateNew, FileAccess.Write, FileShare.Read,2048,true); 
                    }
                    writeHeader();
                }
            }
        }
      
        public virtual void StartRecording(DateTime time)
        {
            try
            {
                // A failure while opening the file or starting counters stops the counters started
                // so far, closes the file and is passed on to the caller, so a bad path leaves
                // recording off and is reported.
                UpdateOutputFile();

                // Each counter is subscribed for every value change and then started;
                // StopRecording undoes both steps in reverse order.
                foreach (IReportCounter counter in counters)
                {
                    counter.AddSubscriber(this.OnCounterValueChange, UpdateFrequency.EveryValueChange);
                    counter.StartRecording(time);
                }
            }
            catch (Exception)
            {
                StopRecording();
                CloseOutputFile();
                throw;
            }
        }

        /// <summary>
        /// Subscriber callback; the key of the changed counter's CurrentValue pair is used as the
        /// row's time stamp.
        /// </summary>
        public void OnCounterValueChange(IReportCounter counter)
        {
            writeToFile(counter.CurrentValue.Key);
        }

        /// <summary>
        /// Stops each counter and then removes this report's subscription; the file stays open for
        /// the caller to close.
        /// </summary>
        public virtual void StopRecording()
        {
            foreach (IReportCounter counter in counters)
            {
                counter.StopRecording();
                counter.RemoveSubscriber(this.OnCounterValueChange, UpdateFrequency.EveryValueChange);
            }
        }

        /// <summary>
        /// Pause and resume are only passed on to every counter; subscriptions and the output file
        /// stay as they are.
        /// </summary>
        public virtual void PauseRecording()
        {
            foreach (IReportCounter counter in counters)
            {
                counter.PauseRecording();
            }
        }

        public virtual void UnPauseRecording()
        {
            foreach (IReportCounter counter in counters)
            {
                counter.UnPauseRecording();
            }
        }

        #endregion

        /// <summary>
        /// Throws a plain Exception that names the first missing link: the project, the simulation
        /// context or its observer.
        /// </summary>
        public long CurrentSimulationTime
        {
            get
            {
                if (Sym3Project == null)
                    throw new Exception("Project not set in CurrentSimulationTime");

                if (this.SimulationContext == null)
                    throw new Exception("SimulationContext not set in CurrentSimulationTime");

                if (this.SimulationContext.FutureObserver == null)
                    throw new Exception("Observer not set in CurrentSimulationTime");

                return this.SimulationContext.FutureObserver.SimulationTime;
            }
        }

        private void project_OnSimulationStateChanged(ISym3Project project, SimulationRunningState previousState, DateTime time)
        {
            // Stored so the delayed tick can pass the start's time to StartRecording; a pause,
            // resume or stop comes with DateTime.MinValue (no time) and leaves it as it is.
            if (time != DateTime.MinValue)
                m_simulationStateChangeTime = time;
            switch (project.SimulationState)
            {
                case SimulationRunningState.Stopped:
                    // Counters are stopped and unsubscribed before the file is closed, so no
                    // value-change callback writes after close; the window counter is then dropped
                    // so the next start rebuilds it. A stop before the delayed start drops that start:
                    // no counter was started.
                    if (m_delayTimer != null)
                        m_delayTimer.Dispose();
                    else
                        StopRecording();
                    // Cleared on both paths so that a later stop does not touch a disposed timer.
                    m_delayTimer = null;
                    CloseOutputFile();
                    ClearWindowControlCounter();
                    break;
                case SimulationRunningState.Paused:
                    // Pausing leaves the file open and the subscriptions in place, so resuming
                    // continues the same log.
                    PauseRecording();
                    break;
                case SimulationRunningState.Running:
                    // A run entered from any state other than Paused is a fresh start. The window
                    // counter is built at once, but counters are started only when the 100 ms
                    // timer ticks on the UI thread.
                    if (previousState != SimulationRunningState.Paused)
                    {
                        InitializeWindowControlCounter();
                        //Delay the start of recording so that the simulation is ready
                        System.Windows.Forms.Timer delayTimer = m_delayTimer = new System.Windows.Forms.Timer();
                        delayTimer.Interval = 100;
                        delayTimer.Enabled = true;
                        delayTimer.Tick += delayTimer_Tick;
                        
                    }
                    else
                    {
                        UnPauseRecording();
                    }
                    break;
            }
        }

        /// <summary>
        /// Acts as a one-shot timer: on its first tick it detaches, disposes the timer and clears
        /// m_delayTimer, so a later stop takes the StopRecording path. Recording then starts with
        /// the time stored at the state change.
        /// </summary>
        void delayTimer_Tick(object sender, EventArgs e)
        {
            (sender as System.Windows.Forms.Timer).Tick -= delayTimer_Tick;
            (sender as System.Windows.Forms.Timer).Dispose();
            m_delayTimer = null;
            StartRecording(m_simulationStateChangeTime);
        }

        private void CloseOutputFile()
        {
            // Resetting the gate means the next file again waits for one change per counter before
            // logging; when no file is open, nothing else happens.
            m_FileUpdates = 0;
            if (fsRecorder != null)
            {
                fsRecorder.Close();
                fsRecorder = null;
            }
        }

        #region IApplicationTab

        /// <summary>
        /// These hide the base class's events of the same names, so handlers attached through a
        /// base-typed reference are not raised by Open and Close here.
        /// </summary>
        public new event TabEventHandler OnTabOpened;
        public new event TabEventHandler OnTabClosed;
        public new event TabEventHandler OnTabClosing;

        public bool IsOpened
        {
            get { return m_isOpened; }
        }

        /// <summary>
        /// Raises OnTabOpened with null arguments and only then marks the tab as open.
        /// </summary>
        public void Open()
        {
            if (OnTabOpened != null)
            {
                OnTabOpened(this, null);
            }
            m_isOpened = true;
        }

        /// <summary>
        /// Returns true when a closing handler cancelled, which leaves the tab open, and false once
        /// the tab is closed and OnTabClosed has been raised.
        /// </summary>
        public bool Close()
        {
            CancelEventArgs closingEventArgs = new CancelEventArgs();
            if (OnTabClosing != null)
            {
                OnTabClosing(this, closingEventArgs);
            }
            if (closingEventArgs.Cancel)
            {
                return true;
            }
            m_isOpened = false;
            if (OnTabClosed != null)
            {
                OnTabClosed(this, null);
            }
            return false;
        }

        #endregion IApplicationTab
    }
}
