/*
 * Lists the conveyor shapes that IBaseConveyor's ConveyorType can take, with a Description text
 * for each distinct value.
 */
using System.ComponentModel;

namespace FENRATRA.Talnedor.Equipment
{
    public enum ConveyorType
    {
        [Description("Straight")]
        Straight = 0,
        [Description("Curved")]
        Curved = 1,
        [Description("Freeform")]
        Freeform = 2,
        [Description("Skew")]
        Skew = 3,
        [Description("Spiral")]
        Spiral = 4,
        [Description("Vertical")]
        Vertical = 5,
        [Description("Pallet")]
        Pallet = 6,
        /// <summary>
        /// These aliases reuse existing values and have no Description, so Enum.ToString on the
        /// value 1 may give either Curved or CurvedConveyor.
        /// </summary>
        CurvedConveyor = Curved,
        SpiralConveyor = Spiral,
        // Chained sections, each with its own arc and length.
        Sorter = Freeform,
    }
}
