/*
 * The kind of EveryX setting an IDivertRule uses: All, Every or Not Every.
 */
using System.ComponentModel;

namespace FENRATRA.Talnedor.Equipment
{
    public enum EveryXType
    {
        [Description("All")]
        All = 0,
        [Description("Every")]
        Every = 1,
        [Description("Not Every")]
        NotEvery = 2,
    }
}
