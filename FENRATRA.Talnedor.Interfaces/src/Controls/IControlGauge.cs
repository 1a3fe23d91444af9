/*
 * Declares the settings of a gauge control: IResourceColor colors, int geometry around Center, a
 * Value within MinValue and MaxValue, and the scale's tick lines, numbers and needle. It extends
 * IControlLogic, so a gauge also carries the shared position, anchoring, menu and template
 * members. Only properties are declared, so any clamping of Value to the range is up to the
 * implementer.
 */
using System.Drawing;

namespace FENRATRA.Talnedor.Controls
{
    public interface IControlGauge : IControlLogic
    {
        bool DrawNeedleOnly { get; set; }
        Point Center { get; set; }
        IResourceColor LineColor { get; set; }
        IResourceColor BackColor { get; set; }
        IResourceColor NumberColor { get; set; }
        IResourceColor ScaleColor { get; set; }
        int Radius { get; set; }
        int BaseArcStart { get; set; }
        int BaseArcLength { get; set; }
        int BaseArcWidth { get; set; }
        double Value { get; set; }
        double MinValue { get; set; }
        double MaxValue { get; set; }
        int ScaleLinesInterInnerRadius { get; set; }
        int ScaleLinesInterWidth { get; set; }
        int ScaleLinesMinorTicks { get; set; }
        int ScaleLinesMinorInnerRadius { get; set; }
        int ScaleLinesMinorWidth { get; set; }
        /// <summary>
        /// This step is a double measured like Value, while the other scale members are int.
        /// </summary>
        double ScaleLinesMajorStepValue { get; set; }
        int ScaleLinesMajorInnerRadius { get; set; }
        int ScaleLinesMajorWidth { get; set; }
        int ScaleNumbersRadius { get; set; }
        string ScaleNumbersFormat { get; set; }
        int ScaleNumbersStartScaleLine { get; set; }
        int ScaleNumbersStepScaleLines { get; set; }
        int ScaleNumbersRotation { get; set; }
        IResourceColor NeedleColor { get; set; }
        int NeedleWidth { get; set; }
    }
}
