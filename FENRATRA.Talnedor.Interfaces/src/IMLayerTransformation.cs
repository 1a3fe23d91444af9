namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Per-layer transform. Offsets are added on top of position, and the angle offsets are in
    /// radians, unlike the degree-based setters elsewhere. Rotation uses the given rotation centre.
    /// Scale is applied per axis.
    /// </summary>
    public interface IMLayerTransformation
    {
        /// <summary> The unique integer that identifies this layer.</summary>
        uint LayerId { get; set; }
        /// <summary> Rotation center coordinate (x).</summary>
        double RotationCentreX { get; set; }
        /// <summary> Rotation center coordinate (y).</summary>
        double RotationCentreY { get; set; }
        /// <summary> Rotation center coordinate (z).</summary>
        double RotationCentreZ { get; set; }
        /// <summary> The offset to apply in the X axis.</summary>
        double XOffset { get; set; }
        /// <summary> The offset to apply in the Y axis.</summary>
        double YOffset { get; set; }
        /// <summary> The offset to apply in the Z axis.</summary>
        double ZOffset { get; set; }
        /// <summary> The added rotation in direction in radians.</summary>
        double DirectionOffset { get; set; }
        /// <summary> The added rotation in tilt in radians.</summary>
        double TiltOffset { get; set; }
        /// <summary> The added rotation in roll in radians.</summary>
        double RollOffset { get; set; }
        /// <summary> The scale in X axis.</summary>
        double ScaleX { get; set; }
        /// <summary> The scale in Y axis.</summary>
        double ScaleY { get; set; }
        /// <summary> The scale in Z axis.</summary>
        double ScaleZ { get; set; }
    }
}
