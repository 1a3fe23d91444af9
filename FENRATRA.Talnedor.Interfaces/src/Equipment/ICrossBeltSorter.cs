using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using FENRATRA.Talnedor.ControlsUI;

namespace FENRATRA.Talnedor.Equipment
{
    public interface ICrossBeltSorter : IBaseEquipment, ISplitableBaseObject, IServerLiveValueUpdate
    {
        #region String CrossBeltSorter Properties        
        /// <summary>
        /// Gets or sets the exit points.
        /// </summary>
        List<ISorterExitPoint> ExitPoints { get; set; }
        #endregion
        #region Action-Methods
        /// <summary>
        /// We need to add exit points.
        /// </summary>
        /// <param name="exit">The exit.</param>
        /// <param name="rule">The rule.</param>
        void AddExitPoint(IBaseEquipment exit, IBaseEquipment rule);
        #endregion
        #region String CrossBeltSorter Properties        
        /// <summary>
        /// Gets or sets the allocation points.
        /// </summary>
        List<ISorterAllocationPoint> AllocationPoints { get; set; }
        #endregion
        #region Action-Methods
        /// <summary>
        /// We need to add allocation point with <paramref name="offset"/> value.
        /// </summary>
        /// <param name="offset">The offset.</param>
        void AddAllocationPoint(double offset);
        #endregion
        #region String CrossBeltSorter Properties        
        /// <summary>
        /// Gets or sets the sections.
        /// </summary>
        ObservableCollection<ISorterSection> Sections { get; set; }
        #endregion
        #region Action-Methods
        /// <summary>
        /// We need to add section of <paramref name="length"/>, <paramref name="arc"/>, <paramref name="direction"/>, <paramref name="tilt"/> values.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <param name="arc">The arc.</param>
        /// <param name="direction">The direction.</param>
        /// <param name="tilt">The tilt.</param>
        void AddSection(double length, double arc, double direction, double tilt);
        #endregion
        #region String CrossBeltSorter Properties        
        /// <summary>
        /// Gets the length.
        /// </summary>
        double Length { get; }
        /// <summary>
        /// Gets or sets the width of the island.
        /// </summary>
        double IslandWidth { get; set; }
        /// <summary>
        /// Gets or sets the height of the island.
        /// </summary>
        double IslandHeight { get; set; }
        /// <summary>
        /// Gets or sets the length of the island.
        /// </summary>
        double IslandLength { get; set; }
        /// <summary>
        /// Gets or sets the size of the island gap.
        /// </summary>
        double IslandGapSize { get; set; }
        /// <summary>
        /// Gets the number islands.
        /// </summary>
        int NumIslands { get; }
        /// <summary>
        /// Gets or sets the width of the belt.
        /// </summary>
        double BeltWidth { get; set; }
        /// <summary>
        /// Gets or sets the number belts per island.
        /// </summary>
        int NumBeltsPerIsland { get; set; }
        /// <summary>
        /// Gets the distance travelled.
        /// </summary>
        uint DistanceTravelled { get; }
        /// <summary>
        /// Gets or sets a value indicating whether [enable encoder].
        /// </summary>
        bool EnableEncoder { get; set; }
        /// <summary>
        /// Gets or sets the maximum distance travelled.
        /// </summary>
        uint MaxDistanceTravelled { get; set; }
        /// <summary>
        /// Gets the state of the start stop.
        /// </summary>
        string StartStopStatus { get; }
        /// <summary>
        /// Gets or sets a value indicating whether [start stop request].
        /// </summary>
        bool StartStopRequest { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ICrossBeltSorter"/> is running.
        /// </summary>
        bool Running { get; set; }
        /// <summary>
        /// Gets or sets the speed.
        /// </summary>
        double Speed { get; set; }
        /// <summary>
        /// Gets or sets the default speed.
        /// </summary>
        double DefaultSpeed { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [acceleration enabled].
        /// </summary>
        bool AccelerationEnabled { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [use acceleration time].
        /// </summary>
        bool UseAccelerationTime { get; set; }
        /// <summary>
        /// Gets or sets the acceleration.
        /// </summary>
        double Acceleration { get; set; }
        /// <summary>
        /// Gets or sets the acceleration time.
        /// </summary>
        double AccelerationTime { get; set; }
        /// <summary>
        /// Gets or sets the deceleration.
        /// </summary>
        double Deceleration { get; set; }
        /// <summary>
        /// Gets or sets the deceleration time.
        /// </summary>
        double DecelerationTime { get; set; }
        /// <summary>
        /// Gets or sets the target speed.
        /// </summary>
        double TargetSpeed { get; set; }
        /// <summary>
        /// Gets or sets the belt speed.
        /// </summary>
        double BeltSpeed { get; set; }
        /// <summary>
        /// Gets the product count.
        /// </summary>
        int ProductCount { get; }
        /// <summary>
        /// Gets the number occupied islands.
        /// </summary>
        int NumOccupiedIslands { get; }
        /// <summary>
        /// Gets the number occupied belts.
        /// </summary>
        int NumOccupiedBelts { get; }
        /// <summary>
        /// Gets or sets the oversize threshold.
        /// </summary>
        double OversizeThreshold { get; set; }
        /// <summary>
        /// Gets or sets the tracking mode.
        /// </summary>
        TrackingMode TrackingMode { get; set; }
        /// <summary>
        /// Gets or sets the reference island.
        /// </summary>
        int ReferenceIsland { get; set; }
        /// <summary>
        /// Gets or sets the reference offset.
        /// </summary>
        double ReferenceOffset { get; set; }
        /// <summary>
        /// Gets or sets the exit window.
        /// </summary>
        double ExitWindow { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [belt label zero based].
        /// </summary>
        bool BeltLabelZeroBased { get; set; }
        /// <summary>
        /// Gets or sets the color of the base.
        /// </summary>
        IResourceColor BaseColor { get; set; }
        /// <summary>
        /// Gets or sets the base visible.
        /// </summary>
        bool BaseVisible { get; set; }
        /// <summary>
        /// Gets or sets the color of the islands.
        /// </summary>
        IResourceColor IslandsColor { get; set; }
        /// <summary>
        /// Gets or sets the islands visible.
        /// </summary>
        bool IslandsVisible { get; set; }
        /// <summary>
        /// Gets or sets the color of the belts.
        /// </summary>
        IResourceColor BeltsColor { get; set; }
        /// <summary>
        /// Gets or sets the belts visible.
        /// </summary>
        bool BeltsVisible { get; set; }
        #endregion
        #region Action-Methods
        /// <summary>
        /// Actions the start.
        /// </summary>
        void ActionStart();
        /// <summary>
        /// Actions the stop.
        /// </summary>
        void ActionStop();
        #endregion
    }
}
