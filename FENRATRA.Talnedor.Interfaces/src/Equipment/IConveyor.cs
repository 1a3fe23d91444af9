using System;
using System.Collections.Generic;
using FENRATRA.Talnedor.ControlsUI;

namespace FENRATRA.Talnedor.Equipment
{

    public interface IConveyor: IBaseConveyor
    {
        #region Properties        
        /// <summary>
        /// Gets or sets a value indicating whether the product is running from the downstream conveyor to the upstream conveyor.
        /// </summary>
        bool Reversed { get; set; }
        /// <summary>
        /// Gets or sets the default speed.
        /// </summary>
        double DefaultSpeed { get; set; }
        /// <summary>
        /// Gets or sets the target speed.
        /// </summary>
        double TargetSpeed { get; set; }
        /// <summary>
        /// Gets or sets the current speed.
        /// </summary>
        double CurrentSpeed { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether gradual acceleration or deceleration is enabled.
        /// </summary>
        bool AccelerationEnabled { get; set; }

        /// <summary>
        /// Gets the start stop request status.
        /// </summary>
        string StartStopStatus { get; }

        /// <summary>
        /// Gets or sets the acceleration rate.
        /// </summary>
        double Acceleration { get; set; }
        /// <summary>
        /// Gets or sets the deceleration rate.
        /// </summary>
        double Deceleration { get; set; }
        /// <summary>
        /// Gets or sets the time to change from start to target speed.
        /// </summary>
        double AccelerationTime { get; set; }
        /// <summary>
        /// Gets or sets the time to change from target to stop speed.
        /// </summary>
        double DecelerationTime { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether the acceleration rate should be calculated via the acceleration time instead and vice versa.
        /// </summary>
        bool UseAccelerationTime { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the product should always leave the belt in its original orientation.
        /// </summary>
        bool KeepProductOrientation { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether accumulation within the belt is allowed.
        /// </summary>
        bool AccumulationEnabled { get; set; }

        /// <summary>
        /// Gets the quantity of products on the belt.
        /// </summary>
        int ProductCount { get; }

        /// <summary>
        /// Gets or sets the type of tracking.
        /// </summary>
        TrackingMode TrackingMode { get; set; }

        /// <summary>
        /// Gets or sets the pe sensor tracking exclusions.
        /// </summary>
        ExclusionNodeList PESensorTrackingExclusions { get; }
        /// <summary>
        /// Gets or sets the tracking window.
        /// </summary>
        double TrackingWindow { get; set; }

        /// <summary>
        /// Gets or sets the adjustment value.
        /// </summary>
        double AdjustmentValue { get; set; }

        /// <summary>
        /// Gets or sets the tuning sample count.
        /// </summary>
        int TuningSampleCount { get; set; }

        /// <summary>
        /// Gets or sets the forward speed adjustment PE, which adjusts the belt's speed while the product travels from upstream to downstream.
        /// </summary>
        IBaseEquipment ForwardSpeedAdjustmentPE { get; set; }
        /// <summary>
        /// Gets or sets the reverse speed adjustment PE, which adjusts the belt's speed while the product travels from downstream back to upstream cross-belt.
        /// </summary>
        IBaseEquipment ReverseSpeedAdjustmentPE { get; set; }

        /// <summary>
        /// Gets the PESensors.
        /// </summary>
        IList<IBaseEquipment> PESensors { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the speed should be automatically adjusted.
        /// </summary>
        bool AutoTuning { get; set; }


        /// <summary>
        /// Gets or sets the direction of the belt.
        /// </summary>
        double BeltDirectionAngle { get; set; }

        /// <summary>
        /// Gets or sets the clear delay.
        /// </summary>
        double ClearanceTime { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to generate products in indexing sections.
        /// </summary>
        bool Indexing { get; set; }

        /// <summary>
        /// Gets or sets the indexing gap.
        /// </summary>
        double IndexingGap { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to generate products in metering sections.
        /// </summary>
        bool Metering { get; set; }

        /// <summary>
        /// Gets or sets the start delay.
        /// </summary>
        ushort StartDelay { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the conveyor should apply sorter rules.
        /// </summary>
        bool ApplyRules { get; set; }
        /// <summary>
        /// Gets or sets the small min.
        /// </summary>
        double SmallMin { get; set; }

        /// <summary>
        /// Gets or sets the medium min.
        /// </summary>
        double MediumMin { get; set; }

        /// <summary>
        /// Gets or sets the large min.
        /// </summary>
        double LargeMin { get; set; }

        /// <summary>
        /// Gets or sets the large max.
        /// </summary>
        double LargeMax { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to enable head to head spacing.
        /// </summary>
        bool UseHeadToHead { get; set; }

        /// <summary>
        /// Gets or sets the head to head spacing length.
        /// </summary>
        double HeadToHead { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to enable head to tail spacing.
        /// </summary>
        bool UseHeadToTail { get; set; }

        /// <summary>
        /// Gets or sets the head to tail spacing length.
        /// </summary>
        double HeadToTail { get; set; }

        /// <summary>
        /// Gets or sets the priority on cross belt arrangement (lower value = first place).
        /// </summary>
        ushort Priority { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the metering window is fixed.
        /// </summary>
        bool IsFixedWindow { get; set; }

        /// <summary>
        /// Gets or sets the fixed window length.
        /// </summary>
        double FixedWindowLength { get; set; }

        /// <summary>
        /// Gets or sets the height of the side panel.
        /// </summary>
        double SidePanelHeight { get; set; }
        /// <summary>
        /// Gets or sets the width of the side panel.
        /// </summary>
        double SidePanelWidth { get; set; }
        /// <summary>
        /// Gets or sets the height of the spiral, if this is a spiral conveyor.
        /// </summary>
        double SpiralHeight { get; set; }
        #endregion

        #region Action-Methods
        /// <summary>
        /// Starts this instance.
        /// </summary>
        void ActionStart();
        /// <summary>
        /// Stops this instance.
        /// </summary>
        void ActionStop();
        /// <summary>
        /// Manually generates a product.
        /// </summary>
        void ActionGenerateProduct();
        /// <summary>
        /// Randomly generates a product.
        /// </summary>
        void ActionGenerateProductRandom();
        /// <summary>
        /// Creates a product schedule.
        /// </summary>
        void ActionCreateProductSchedule();
        /// <summary>
        /// Creates a handler group.
        /// </summary>
        void ActionCreateHandlerGroup();
        /// <summary>
        /// Creates an empty operator group.
        /// </summary>
        void ActionCreateOperatorGroup();        
        #endregion
    }

}
