using System.ComponentModel;

namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// Specifies the rotation pole of rotating equipment
    /// </summary>
    public enum RotationPole
    {
        /// <summary>
        /// North Pole
        /// </summary>
        [Description("North Pole")]
        NorthPole,
        
        /// <summary>
        /// South Pole
        /// </summary>
        [Description("South Pole")]
        SouthPole
    }
}
