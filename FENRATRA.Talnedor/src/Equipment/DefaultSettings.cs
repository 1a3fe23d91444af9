namespace FENRATRA.Talnedor.Equipment
{
	/// <summary>
	/// This class contains default settings of the dialogs 
	/// </summary>
    class DefaultSettings
    {
        #region Common Equipment Settings

        /// <summary>
        /// Determines if the common custom shape displays the back face or not
        /// </summary>
        public static bool CommonDisplayBackFace { get { return false; } }

        /// <summary>
        /// Common Layer
        /// </summary>
        public static int CommonLayer { get { return 0; } }

        #endregion Common Equipment Settings

        #region Conveyor

        /// <summary>
        /// Determines if the conveyors should show arrows or not
        /// </summary>
        public static bool ConveyorShowArrows { get { return true; } }        
        
        /// <summary>
        /// GridSpacing
        /// </summary>
        public static float GridSpacing { get { return 10f; } }

        /// <summary>
        /// Width of the Grid Creator preview shape
        /// </summary>
        public static float GridWidth { get { return 100f; } }

        /// <summary>
        /// Length of the Grid Creator preview shape
        /// </summary>
        public static float GridLength { get { return 100f; } }


        #endregion Conveyor

        #region Basic Shape

        /// <summary>
        /// Height of the BasicShape
        /// </summary>
        public static float BasicShapeHeight { get { return 100f; } }

        /// <summary>
        /// Width of the BasicShape
        /// </summary>
        public static float BasicShapeWidth { get { return 100f; } }

        /// <summary>
        /// Length of the BasicShape
        /// </summary>
        public static float BasicShapeLength { get { return 100f; } }


        #endregion Basic Shape

        #region Cross Belt Sorter

        /// <summary>
        /// Width of the Islands
        /// </summary>
        public static float CrossBeltSorterIslandWidth { get { return 0.6f; } }

        /// <summary>
        /// Height of the Islands
        /// </summary>
        public static float CrossBeltSorterIslandHeight { get { return 0.1f; } }

        /// <summary>
        /// Length of the Islands
        /// </summary>
        public static float CrossBeltSorterIslandLength { get { return 1.05f; } }

        /// <summary>
        /// Gap between the Islands
        /// </summary>
        public static float CrossBeltSorterIslandGap { get { return 0.15f; } }

        /// <summary>
        /// Width of the Belts
        /// </summary>
        public static float CrossBeltSorterBeltWidth { get { return 0.45f; } }

        /// <summary>
        /// Number of Belts
        /// </summary>
        public static int CrossBeltSorterBeltCount { get { return 2; } }

        /// <summary>
        /// Speed of the Carrier
        /// </summary>
        public static float CrossBeltSorterSpeed { get { return 1.7f; } }

        /// <summary>
        /// Speed of the Belt
        /// </summary>
        public static float CrossBeltSorterBeltSpeed { get { return 1f; } }


        #endregion Cross Belt Sorter

        #region Diverter Section

        /// <summary>
        /// Rotation Speed of the Diverter Section
        /// </summary>
        public static float DiverterRotationSpeed { get { return 0f; } }

        /// <summary>
        /// Rotation Angle of the Diverter Section (Max/Deploy Angle)
        /// </summary>
        public static float DiverterRotationAngle { get { return 45f; } }

        /// <summary>
        /// Transfer Speed after the Diverter Section is deployed. This should be a multiple of the conveyor's speed
        /// </summary>
        public static float DiverterTransferSpeed { get { return 0f; } }

        /// <summary>
        /// The extra time that the Diverter Section deploys so as to adjust due to timing errors of the sections behind
        /// </summary>
        public static float DiverterTimingTolerance { get { return 0f; } }

        #endregion Diverter Section

        #region EStop

        /// <summary>
        /// Height of the EStop
        /// </summary>
        public static float EStopHeight { get { return 0.5f; } }

        /// <summary>
        /// Width of the EStop
        /// </summary>
        public static float EStopWidth { get { return 0.5f; } }

        /// <summary>
        /// Length of the EStop
        /// </summary>
        public static float EStopLength { get { return 0.5f; } }


        #endregion EStop

        #region Label

        /// <summary>
        /// Height of the Label
        /// </summary>
        public static float LabelCharacterHeight { get { return 10f; } }

        #endregion Label

        #region PESensor

        /// <summary>
        /// Beam Width of the PESensor
        /// </summary>
        public static float PESensorBeamWidth { get { return 1f; } }

        /// <summary>
        /// Head Size of the PESensor
        /// </summary>
        public static float PESensorHeadSize { get { return 1f; } }

        /// <summary>
        /// Length of the parent of the PESensor
        /// </summary>
        public static float PESensorLength { get { return 1f; } }

        /// <summary>
        /// If the PESensor has a free position
        /// </summary>
        public static bool PESensorFreePositioning { get { return false; } }


        #endregion PESensor

        #region Pusher

        /// <summary>
        /// Radius of the Cam
        /// </summary>
        public static float PusherCamRadius { get { return 0.5f; } }
        
        /// <summary>
        /// Width (or height as seen from the side) of the Cam
        /// </summary>
        public static float PusherCamHeight { get { return 0.3f; } }

        /// <summary>
        /// Rotation Speed of the Pusher
        /// </summary>
        public static float PusherRotationSpeed { get { return 0f; } }

        /// <summary>
        /// Transfer Speed of the Pusher
        /// </summary>
        public static float PusherTransferSpeed { get { return 0f; } }

        /// <summary>
        /// Transfer Delay of the Pusher. This is the extra time in milliseconds that the pusher takes to deploy after 
        /// it has rotated out
        /// </summary>
        public static float PusherTransferDelay { get { return 0f; } }

        /// <summary>
        /// Offset of the pusher target. The zero default leaves it to the dialog user.
        /// </summary>
        public static float PusherTargetOffset { get { return 0f; } }

        /// <summary>
        /// Width of the pusher target. The zero default leaves it to the dialog user.
        /// </summary>
        public static float PusherTargetWidth { get { return 0f; } }

        /// <summary>
        /// Rotation Pole of the Pusher
        /// </summary>
        public static RotationPole PusherRotationPole { get { return RotationPole.DirectPusher; } }

        #endregion Pusher

        #region TiltTraySorter

        /// <summary>
        /// Width of the Trays
        /// </summary>
        public static float TiltTraySorterTrayWidth { get { return 0.6f; } }

        /// <summary>
        /// Height of the Trays
        /// </summary>
        public static float TiltTraySorterTrayHeight { get { return 0.1f; } }

        /// <summary>
        /// Length of the Trays
        /// </summary>
        public static float TiltTraySorterTrayLength { get { return 1.1f; } }

        /// <summary>
        /// Gap between the Trays
        /// </summary>
        public static float TiltTraySorterTrayGap { get { return 0.1f; } }

        /// <summary>
        /// Speed of the Carrier
        /// </summary>
        public static float TiltTraySorterSpeed { get { return 1.7f; } }


        #endregion TiltTraySorter

        #region VerticalSorter

        /// <summary>
        /// Rotation Speed of the VerticalSorter Section
        /// </summary>
        public static float VerticalSorterRotationSpeed { get { return 0f; } }

        /// <summary>
        /// Deployment Angle of the VerticalSorter Section (Max/Deploy Angle)
        /// </summary>
        public static float VerticalSorterDeploymentAngle { get { return 0f; } }

        /// <summary>
        /// Arm Position of Vertical Sorter
        /// </summary>
        public static VerticalSorterArmPosition VerticalSorterArmPosition { get { return VerticalSorterArmPosition.Middle; } }

        #endregion VerticalSorter
    }
}
