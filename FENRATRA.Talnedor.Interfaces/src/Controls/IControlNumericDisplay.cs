/*
 * Adds a numeric value, a lower and an upper limit each paired with an on/off flag, a precision,
 * and prefix and suffix text to the shared display members.
 */
namespace FENRATRA.Talnedor.Controls
{
    public interface IControlNumericDisplay : IControlTextDisplayBase, ISingleStateControlLogic
    {
        #region Properties        
        double Value { get; set; }
        bool HasMaximum { get; set; }
        bool HasMinimum { get; set; }
        double Maximum { get; set; }
        double Minimum { get; set; }
        int Precision { get; set; }
        string Prefix { get; set; }
        string Suffix { get; set; }
        #endregion
    }
}
