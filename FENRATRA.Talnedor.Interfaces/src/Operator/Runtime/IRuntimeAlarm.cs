using System;
using System.Collections.Generic;

namespace FENRATRA.Talnedor.Operator.Runtime
{
    /// <summary>
    /// Represents an alarm that is currently active
    /// </summary>
    public interface IRuntimeAlarm
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The id.</value>
        int Id { get; set; }

        /// <summary>
        /// Gets or sets the start time.
        /// </summary>
        /// <value>The start time.</value>
        DateTime StartTime { get; set; }

        /// <summary>
        /// Gets the status.
        /// </summary>
        /// <value>The status.</value>
        string Status { get; }

        /// <summary>
        /// Gets the acknowledged string.
        /// </summary>
        /// <value>The acknowledged.</value>
        string Acknowledged { get; }

        /// <summary>
        /// Gets or sets the acknowledged time.
        /// </summary>
        /// <value>The acknowledged time.</value>
        Nullable<DateTime> AcknowledgedTime { get; set; }

        /// <summary>
        /// Gets or sets the acknowledgement node.
        /// </summary>
        /// <value>The acknowledgement node.</value>
        string AcknowledgementNode { get; set; }

        /// <summary>
        /// Gets or sets the acknowledgement user.
        /// </summary>
        /// <value>The acknowledgement user.</value>
        string AcknowledgementUser { get; set; }

        /// <summary>
        /// Gets or sets the end time.
        /// </summary>
        /// <value>The end time.</value>
        Nullable<DateTime> EndTime { get; set; }

        /// <summary>
        /// Gets the duration.
        /// </summary>
        /// <value>The duration.</value>
        string Duration { get; }

        /// <summary>
        /// Gets the name of the alarm.
        /// </summary>
        /// <value>The name of the alarm.</value>
        string AlarmName { get; }

        /// <summary>
        /// Gets the message.
        /// </summary>
        /// <value>The message.</value>
        string Message { get; }

        /// <summary>
        /// Gets the message translated to the user's current locale.
        /// </summary>
        string TranslatedMessage { get; }

        /// <summary>
        /// Gets the priority.
        /// </summary>
        /// <value>The priority.</value>
        string Priority { get; }

        /// <summary>
        /// Gets the equipment.
        /// </summary>
        /// <value>The equipment.</value>
        string Equipment { get; }

        /// <summary>
        /// Gets the enabled.
        /// </summary>
        /// <value>The enabled.</value>
        string Enabled { get; }

        /// <summary>
        /// Gets the displayed.
        /// </summary>
        /// <value>The displayed.</value>
        string Displayed { get; }

        /// <summary>
        /// Gets the audio.
        /// </summary>
        /// <value>The audio.</value>
        string Audio { get; }

        /// <summary>
        /// Gets the condition.
        /// </summary>
        /// <value>The condition.</value>
        string Condition { get; }

        /// <summary>
        /// The definition behind this active alarm, used for enabling and disabling.
        /// </summary>
        IAlarmDefinition AlarmDefinition { get; }

        /// <summary>
        /// Gets the state.
        /// </summary>
        /// <value>The state.</value>
        AlarmState AlarmState { get; }

        /// <summary>
        /// Gets or sets the <see cref="System.Object"/> with the specified name.
        /// </summary>
        object this[string name] { get; set; }

        /// <summary>
        /// Gets or sets the tag values.
        /// </summary>
        /// <value>The tag values.</value>
        Dictionary<string, string> TagValues { get; set; }
    }
}
