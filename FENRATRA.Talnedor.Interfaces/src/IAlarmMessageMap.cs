using System.Collections.Generic;

namespace FENRATRA.Talnedor
{
    // The AlarmMessageMap provides mapping from a Primary Tag into an Alarm Message Type of AlarmMessageMap
    // The mapping list must be in the order of the following:
    // Tag = Primary Tag; Type of AlarmMessageMapCompare determines how to use the Value; Values
    //
    // For example, a motor controller can represent motor running state through
    // a multi-word numeric value. The Primary Tag is the tag that gets the value
    // that represents the running state of an equipment motor.
    //
    // Sample                                                                   Type of AlarmMessageMapCompare          Actual Sample of Data in XML
    //=======                                                                   ===================================     ===================================================
    // Equals/struct (From Motor Controller, actual mapping: 0 = Stop;  1, 101, 201 = Jog; 2, 102, 202 = Left; 3, 103, 203 = Right; 4, 104, 204 = Error   AlarmMessageMapCompare="Equals">Stop;Jog;Left;Right;Error;</AlarmMessageMapCompare>
    //
    // Next IO      It is best to configure an AlarmMessageMap for the next io of Motor_Speed (or whatever tag used to get the actual motor speed)
    //
    // IO           Value mapped to :                       Type of AlarmMessageMapCompare          Actual Sample of Data in XML
    // ==========   ====================================    ===================================     ===================================================
    // Motor_Speed  < 100 LineStop, >=100 < 200 Slow,       Threshold/struct                        AlarmMessageMapCompare="Threshold">LineStop;Slow;Fast;Error;</AlarmMessageMapCompare>
    // Motor_Speed                 >= 200 Fast,             Threshold/struct                        <AlarmMessageMapItem Tag="Motor_Speed" Value="0-99:LineStop;100-199:Slow;200-1000:Fast;Error" AlarmMessageMapCompare="Threshold" />
    //
    // Next IO:     It is best to configure an AlarmMessageMap for the next io of Motor_AMP_Amount (or whatever tag used to get the actual motor speed)
    //
    // IO           Value mapped to :                       Type of AlarmMessageMapCompare          Actual Sample of Data in XML
    // ==========   ====================================    ===================================     ===================================================
    // Motor_AMP    < 10 Low , >= 10 < 100  Normal,         Threshold/struct                        <AlarmMessageMapItem Tag="Motor_AMP" Value="0-9:Low;10-99:Normal;100-1000:High;Error" AlarmMessageMapCompare="Threshold" />
    // Motor_AMP                   >= 100 High,             Threshold/struct                        <AlarmMessageMapItem Tag="Motor_AMP" Value="0-9:Low;10-99:Normal;100-1000:High;Error" AlarmMessageMapCompare="Threshold" />
    public interface IAlarmMessageMap
    {
        /// <summary>
        /// Entries are kept in the order described above: tag, compare type, then values.
        /// </summary>
        List<IAlarmMessageMapItem> Mapping { get; set; }
        /// <summary>
        /// No mapping is applied while this is false.
        /// </summary>
        bool Enabled { get; set; }
    }
}
