using System;

namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// The controllers a conveyor can be operated by
    /// </summary>
    [Flags]
    public enum ConveyorOperatingMode
    {
        CascadeController = 1,
        ScreeningStationController = 2,
        MergeSourceController = 4,
        InductorController = 8,
        ExternalController = 16,
    }
}
