using System.ComponentModel;

namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// Paired with IDivertRule.EveryX and EveryXType; values are fixed explicitly.
    /// </summary>
    public enum EveryXApplyMode
    {
        [Description("Exam Before Condition")]
        ExamBeforeCondition = 0,
        [Description("Exam After Condition")]
        ExamAfterCondition = 1,
        // The divert rule editor's names: every X products counted before the conditions, or the
        // X counted last (only those that met them).
        ApplyEvery = ExamBeforeCondition,
        ApplyLast = ExamAfterCondition,
    }
}
