using System.Collections.Generic;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// How an alarm message map item compares the primary tag's value with its own value; Default
    /// is the fallback item that applies when no other item matches.
    /// </summary>
    public enum AlarmMessageMapComparer
    {
        Default,
        Equal,
        LessThan,
        GreaterThan,
    }

    /// <summary>The messages an alarm shows for values of its primary tag.</summary>
    public class AlarmMessageMap : IAlarmMessageMap
    {
        public List<IAlarmMessageMapItem> Mapping { get; set; } = new List<IAlarmMessageMapItem>();

        public bool Enabled { get; set; }
    }

    /// <summary>One entry of an alarm message map: a comparison with a value, and the message it gives.</summary>
    public class AlarmMessageMapItem : IAlarmMessageMapItem
    {
        public string AlarmMessageMapComparer { get; set; }

        public string PrimaryTagValue { get; set; }

        public string Message { get; set; }
    }
}
