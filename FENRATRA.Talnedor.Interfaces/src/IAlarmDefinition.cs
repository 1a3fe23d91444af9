/*
 * Defines an alarm as a condition on a primary tag, tested by an operator against a threshold
 * string or a secondary tag, with a priority, an enabled and a displayed flag, a message, optional
 * audio and an optional message map. It is a base object that can be cloned, disposed and stored,
 * and it raises property-change notifications. Property edits can be wrapped as undoable edits
 * through MakeUndoableEdit. Message tag values are read through a resource text manager that the
 * caller supplies.
 */
using System;
using System.Collections.Generic;

namespace FENRATRA.Talnedor
{
    public interface IAlarmDefinition : FENRATRA.IBaseObject , ICloneable, IDisposable, System.ComponentModel.INotifyPropertyChanged, FENRATRA.IStorable
    {
        string PrimaryTag { get; set; }

        AlarmCompareMode CompareWith { get; set; }

        AlarmOperator Operator { get; set; }

        string Threshold { get; set; }

        string SecondaryTag { get; set; }

        IAlarmPriority Priority { get; set; }

        bool Enabled { get; set; }

        bool Displayed { get; set; }

        string Message { get; set; }

        // Internal use only
        IBaseEquipment Equipment { get; }

        /// <summary>
        /// The Equipment name for the Alarm
        /// Used for import/export
        /// </summary>
        string EquipmentName { get; set; }

        // Internal use only
        IAlarmMessageMap AlarmMessageMap { get; set; }

        bool EnableAlarmMessageMap { get; set; }

        string EquipmentType { get; set; }

        IResourceAudio Audio { get; set; }

        // Used by Alarm Definition Editor only
        string ConditionToString();

        bool IsCompareWithOtherTag { get; set; }

        bool IsCompareWithThreshold { get; set; }

        IUndoableEdit MakeUndoableEdit(string propertyName, object newValue);

        IEnumerable<string> GetMessageTagValues(IResourceTextManager textManager);
    }
}
