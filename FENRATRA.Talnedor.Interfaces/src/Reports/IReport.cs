using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace FENRATRA.Talnedor.Reports
{
    /// <summary>
    /// A container containing counters (at most 3) and generating a single result value for each performed time calculation
    /// </summary>
    /// <status>Reviewed 28/11/17</status>
    public interface IReport : Talnedor.Controls.IControlLogic, IApplicationTab
    {
        #region Fields (3) 

        #region Appearance 

        /// <summary>
        /// The background colour of the graph
        /// </summary>
        IResourceColor BackColor { get; set; }

        /// <summary>
        /// Line colored for background axis
        /// </summary>
        IResourceColor ChartBackColor { get; set; }

        /// <summary>
        /// Dash line colored for vertical background axis
        /// </summary>
        IResourceColor ChartLineColor { get; set; }

        /// <summary>
        /// Text color of the serie name when displayed on the report
        /// </summary>
        IResourceColor TitleColor { get; set; }

        /// <summary>
        /// Thickness of the report line
        /// </summary>
        int StrokeWidth { get; set; }

        /// <summary>
        /// The outline color
        /// </summary>
        IResourceColor StrokeColor { get; set; }

        #endregion Appearance 

        #region Behaviour 
        /// <summary>
        /// Determine if we display the report Title or not
        /// </summary>
        bool IsTitleVisible { get; set; }

        #endregion Behaviour 
        #region Configuration 
        #endregion Configuration 

        #region Content 
        /// <summary>
        /// Title of the report
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// Value from last calculation
        /// </summary>
        double Value { get; set; }
        #endregion Content 

        #region I/O 
        /// <summary>
        /// Set / Get flag to indicate if recording data to appended file or not
        /// </summary>
        bool Recording { get; set; }

        /// <summary>
        /// true if counters monitor live on stand alone report window
        /// </summary>
        bool IsStandAloneReport { get; }

        /// <summary>
        /// Set / Get rate report is calculated and recorded
        /// </summary>
        int SampleRate { get; set; }

        /// <summary>
        /// Path to the log file
        /// This is a config folder if report is floating
        /// </summary>
        string FilePath { get; set; }

        /// <summary>
        /// Date format of the report when recorded
        /// </summary>
        ReportLogType LogFormat { get; set; }

        /// <summary>
        /// How to display recorded data (Line = Regular graph line, Column = Vertical bars)
        /// </summary>
        ReportGraphType GraphType { get; set; }
        #endregion I/O 

        #region Layout 

        /// <summary>
        /// True when the report is shown in its own window; FilePath then points to a config
        /// folder.
        /// </summary>
        bool Floating { get; set; }

        #endregion Layout 
        #endregion Fields 

        #region Methods (2) 

        #region Counters (0) 

        /// <summary>
        /// list of report counters used to calculate the report result
        /// </summary>
        List<IReportCounter> Counters { get; }

        /// <summary>
        /// add a counter to this report 
        /// </summary>
        /// <param name="counter">Counter to add to report</param>
        bool AddCounter(IReportCounter counter);

        /// <summary>
        /// add a list of counters to this report 
        /// </summary>
        /// <param name="counters">List of counters to add to report</param>
        bool AddCounters(List<IReportCounter> counters);

        /// <summary>
        /// Remove a counter to this report 
        /// </summary>
        /// <param name="value">Counter to remove from report report</param>
        bool RemoveCounter(IReportCounter value);

        /// <summary>
        /// Create a new report counter based on counterType
        /// Will also add it to the list of "Member" so that side panel for pause / unpuase treat this counter correctly
        /// i.e add them to the running report pareter and they are paused at the same time
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        IReportCounter NewCounter(ICounterType type);

        /// <summary>
        /// Create a new last value report counter based on countType
        /// Will also add it to the list of "Member" so that side panel for pause / unpuase treat this counter correctly
        /// i.e add them to the running report pareter and they are paused at the same time
        /// </summary>
        /// <returns></returns>
        ILastValueCounter NewLastValueCounter();

        /// <summary>
        /// Create a new peak value report counter based on countType
        /// Will also add it to the list of "Member" so that side panel for pause / unpuase treat this counter correctly
        /// i.e add them to the running report pareter and they are paused at the same time
        /// </summary>
        /// <returns></returns>
        IPeakValueCounter NewPeakValueCounter();

        /// <summary>
        /// Create a new peak value report counter based on countType
        /// Will also add it to the list of "Member" so that side panel for pause / unpuase treat this counter correctly
        /// i.e add them to the running report pareter and they are paused at the same time
        /// </summary>
        /// <returns></returns>
        IPeakInLastXCounter NewPeakInLastXCounter();

        /// <summary>
        /// Create a new counter for counting value change based on countType
        /// Will also add it to the list of "Member" so that side panel for pause / unpuase treat this counter correctly
        /// i.e add them to the running report pareter and they are paused at the same time
        /// </summary>
        /// <returns></returns>
        IValueChangeCounter NewValueChangeCounter();
        /// <summary>
        /// Counts value changes within the last Span interval.
        /// </summary>
        IValueChangeInLastXCounter NewValueChangeInLastXCounter();

        /// <summary>
        /// Average of all values taken by the counter.
        /// </summary>
        IAverageValueCounter NewAverageCounter();

        /// <summary>
        /// Create a new counter which returns the average count of the value in the given interval
        /// </summary>
        /// <returns></returns>
        IAverageInLastXCounter NewAverageInLastXCounter();

        /// <summary>
        /// Create a new counter which sums all values since the start
        /// </summary>
        /// <returns></returns>
        ISumAllValues NewSumAllValues();

        /// <summary>
        /// Create a new counter which calculates the last value - value since x counter
        /// </summary>
        /// <returns></returns>
        IDifferenceSinceX NewDifferenceSinceX();
        #endregion Counters (0) 

        /// <summary>
        /// Update the file anme that the output of this report will be saved to
        /// </summary>
        void UpdateOutputFile();

        /// <summary>
        /// Start Recording report to file
        /// This stops any currently recording file and start new one
        /// </summary>
        /// <param name="time"></param>
        void StartRecording(System.DateTime time);

        /// <summary>
        /// Stop Recording report to file
        /// </summary>
        void StopRecording();

        /// <summary>
        /// Change the type of the counter provided while keeping its other properties
        /// This action may be rejected if report is currently recording
        /// </summary>
        /// <param name="counter">Counter to be changed</param>
        /// <param name="newCountertype">New type of this counter</param>
        /// <returns>New report couter object based on newCountertype type or existing one if newCountertype is not valid</returns>
        IReportCounter ChangeCounterType(IReportCounter counter, ICounterType newCountertype);
        #endregion Methods 

        #region Maintenance

        /// <summary>
        /// The current simulation time if in simulation or -1 if live
        /// </summary>
        long CurrentSimulationTime { get; }

        /// <summary>
        /// Returns a name based on baseName that is not already used in this report.
        /// </summary>
        string GenerateNewName(string baseName);

        /// <summary>
        /// Called by a counter when its value changes, so the report can update its views.
        /// </summary>
        void OnCounterValueChange(IReportCounter counter);

        #endregion

        #region observers

        /// <summary>
        /// Notify view observers when needed so that they can update the view
        /// </summary>
        void NotifyViewObservers();

        /// <summary>
        /// Add a view observer to this report
        /// </summary>
        void AddViewObserver(IReportViewObserver observer);

        /// <summary>
        /// Remove a view observer for report
        /// </summary>
        void RemoveViewObserver(IReportViewObserver observer);

        #endregion

        #region events

        /// <summary>
        /// Event triggered each time a new performance counter is added to the performance
        /// </summary>
        event BaseObjectsEventHandler CounterAdded;

        /// <summary>
        /// Event triggered each time a performance counter is removed from the list of counters
        /// </summary>
        event BaseObjectsEventHandler CounterRemoved;
        #endregion events
    }
}
