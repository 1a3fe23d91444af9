using System;
using FENRATRA.Talnedor.ControlsUI;

namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// DestinationType, Identified, ScreeningResult and ScheduleType are plain int codes, not
    /// enums. The contract does not define their meaning. ScheduleId is long. ToFileXmlString and
    /// FromFileXmlString(string) form the string pair, so a member added to one belongs in the
    /// other and in the helper overload. Compare reports differences as an ICompareResult.
    /// </summary>
    public interface IDivertRuleCondition : IStorable
    { 
        #region String Condition Properties        
        /// <summary>
        /// Gets or sets the type of destination.
        /// </summary>
        int DestinationType { get; set; }
        /// <summary>
        /// Gets or sets the destination number1.
        /// </summary>
        int DestinationNumber1 { get; set; }
        /// <summary>
        /// Gets or sets the destination number2.
        /// </summary>
        int DestinationNumber2 { get; set; }
        /// <summary>
        /// Gets or sets the identified.
        /// </summary>
        int Identified { get; set; }
        /// <summary>
        /// Gets or sets the screening result.
        /// </summary>
        int ScreeningResult { get; set; }
        /// <summary>
        /// Gets or sets the type of schedule.
        /// </summary>
        int ScheduleType { get; set; }
        /// <summary>
        /// Gets or sets the schedule identifier.
        /// </summary>
        long ScheduleId { get; set; }
        #endregion

        #region FileExchangeMethods

        /// <summary>
        /// Serializes this object from <paramref name="xml"/> string.
        /// </summary>
        /// <param name="xml">XML string.</param>
        void FromFileXmlString(string xml);
        /// <summary>
        /// Serializes this object from XML <paramref name="helper"/> to make values available for direct adoption.
        /// </summary>
        /// <param name="helper">XML Helper with property values from serialized object.</param>
        void FromFileXmlString(IToolXmlToObjectHelper helper);
        /// <summary>
        /// Returns this serialized object as string.
        /// </summary>
        /// <returns>Object as XML string.</returns>
        string ToFileXmlString();
        /// <summary>
        /// Compares this condition data against condition data of <paramref name="rightDivertRuleCondition"/> object.
        /// </summary>
        /// <param name="rightDivertRuleCondition">Right condition object to compare with.</param>
        /// <returns>CompareResult object containing the result list.</returns>
        ICompareResult Compare(IDivertRuleCondition rightDivertRuleCondition);
        #endregion
    }
}
