using System;
using System.Collections.Generic;
using FENRATRA.Talnedor.ControlsUI;

namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// EveryX is int, so zero and negative counts fit the type. EveryXType and EveryXApplyMode
    /// decide how the count is used. MaxDischargeRate goes with the ApplyMaxDischarge switch.
    /// Conditions is settable, and NewCondition adds a condition and returns it. CloneCondition
    /// returns a new condition copied from the source passed in.
    /// </summary>
    public interface IDivertRule : IBaseEquipment, ISplitableBaseObject, IServerLiveValueUpdate
    {
        #region String DivertRule Properties        
        /// <summary>
        /// Gets or sets the type of every x.
        /// </summary>
        EveryXType EveryXType { get; set; }
        /// <summary>
        /// Gets or sets every x.
        /// </summary>
        int EveryX { get; set; }
        /// <summary>
        /// Gets or sets the type of apply every x.
        /// </summary>
        EveryXApplyMode EveryXApplyMode { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether to apply maximum discharge.
        /// </summary>
        bool ApplyMaxDischarge { get; set; }
        /// <summary>
        /// Gets or sets the maximum discharge rate.
        /// </summary>
        double MaxDischargeRate { get; set; }
        /// <summary>
        /// Gets the conditions.
        /// </summary>
        List<IDivertRuleCondition> Conditions { get; set; }
        #endregion
        #region CommonMethods

        /// <summary>
        /// Add a new condition and returnes it.
        /// </summary>
        /// <returns>The created condition.</returns>
        IDivertRuleCondition NewCondition();
        /// <summary>
        /// Clones the condition from <paramref name="source"/>.
        /// </summary>
        /// <param name="source">Condition to clone from.</param>
        /// <returns>The new condition.</returns>
        IDivertRuleCondition CloneCondition(IDivertRuleCondition source);
        #endregion
    }
}
