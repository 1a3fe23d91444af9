using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;

namespace FENRATRA.Talnedor.Reports
{
    /// <summary>
    /// An element taking currents values from source(s) and calculating a new result
    /// </summary>
    public interface IReportCounter : IBaseObject
    {
        /// <summary>
        /// Parent report which owns this report couter
        /// </summary>
        IReport ParentReport { get; }

        /// <summary>
        /// Current value of this counter
        /// </summary>
        KeyValuePair<long, double> CurrentValue { get; }

        /// <summary>
        /// Value stack.
        /// </summary>
        List<KeyValuePair<long, double>> Values { get; }

        /// <summary>
        /// Gets or sets the System.Drawing.Color structure that is the line color of this counter in the report graph
        /// </summary>
        Color StrokeColor { get; set; }

        /// <summary>
        /// Gets or sets the thickness of this counter in the report graph
        /// </summary>
        int StrokeThickness { get; set; }

        /// <summary>
        /// Start Recording report to file
        /// This stops any currently recording file and start new one
        /// </summary>
        /// <param name="time"></param>
        void StartRecording(DateTime time);

        /// <summary>
        /// Stop Recording report to file
        /// </summary>
        void StopRecording();

        /// <summary>
        /// Set if report is recording data to file or not
        /// </summary>
        bool IsRecording { get; }

        /// <summary>
        /// Pause recoding data to file
        /// </summary>
        void PauseRecording();

        /// <summary>
        /// UnPause recoding data to file
        /// </summary>
        void UnPauseRecording();

        /// <summary>
        /// Return a readble name for this report counter
        /// </summary>
        /// <returns>Readble name for this report counter</returns>
        String ToDisplayString();

        /// <summary>
        /// Sources this counter reads from; change them with the methods below.
        /// </summary>
        ReadOnlyCollection<IWatchableData> WatchedDataList { get; }

        /// <summary>
        /// Adds one source to the counter.
        /// </summary>
        void AddWatchedDataObject(IWatchableData data);
        void RemoveWatchedDataObject(IWatchableData data);
        /// <summary>
        /// Clears every source, leaving the counter with no input.
        /// </summary>
        void RemoveAllWatchedDataObjects();

        /// <summary>
        /// Register with the same frequency that will be passed on removal.
        /// </summary>
        void AddSubscriber(CounterValueChange callback, UpdateFrequency frequency);
        /// <summary>
        /// Must match the callback and frequency given to AddSubscriber.
        /// </summary>
        void RemoveSubscriber(CounterValueChange callback, UpdateFrequency frequency);

        /// <summary>
        /// If this is true, counter will get the latest value again, for simulations
        /// NOTE: Only ISTCounters support this for now.
        /// </summary>
        bool DuplicateLastValue { get; }
    }
}
