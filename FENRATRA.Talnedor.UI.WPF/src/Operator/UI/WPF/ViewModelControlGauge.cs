/*
 * Holds the gauge editor's settings as dependency properties for arc geometry, value range, scale
 * step and colours. Each one is registered with OnPropertyValueChanged as its change callback. On
 * a selection change the base class reacts first, then each property is passed, in the order
 * listed, to the base's one-argument SetValue helper.
 */
using System.Windows;
using Component = System.ComponentModel.Component;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    public class ViewModelControlGauge : ViewModelSingleStateControl
    {
        public ViewModelControlGauge(ISym3BaseEditor editor) : base(editor)
        {
        }


        /// <summary>
        /// A property added below needs a matching SetValue call here to take part in this step
        /// like the others.
        /// </summary>
        protected override void OnSelectedObjectsChanged()
        {
            base.OnSelectedObjectsChanged();


            SetValue(BaseArcStartProperty);
            SetValue(BaseArcLengthProperty);

            SetValue(MinValueProperty);
            SetValue(MaxValueProperty);

            SetValue(ScaleLinesMajorStepValueProperty);
            SetValue(BaseArcWidthProperty);

            SetValue(BackColorProperty);
            SetValue(LineColorProperty);
            SetValue(NumberColorProperty);
            SetValue(ScaleColorProperty);
            SetValue(NeedleColorProperty);
        }

        /// <summary>
        /// The integer geometry values default to 135 for the start and 270 for both length and
        /// width. These defaults hold until a value is set.
        /// </summary>
        public static readonly DependencyProperty BaseArcStartProperty =
            DependencyProperty.Register("BaseArcStart", typeof(int), typeof(ViewModelControlGauge),
                new UIPropertyMetadata(135, OnPropertyValueChanged));

        public static readonly DependencyProperty BaseArcLengthProperty =
            DependencyProperty.Register("BaseArcLength", typeof(int), typeof(ViewModelControlGauge),
                new UIPropertyMetadata(270, OnPropertyValueChanged));

        /// <summary>
        /// The value range defaults to -100 through 400, a span of 500. With the default major step
        /// of 50, that gives 500 / 50 = 10 steps across the range.
        /// </summary>
        public static readonly DependencyProperty MinValueProperty =
            DependencyProperty.Register("MinValue", typeof(double), typeof(ViewModelControlGauge),
                new UIPropertyMetadata(-100d, OnPropertyValueChanged));

        public static readonly DependencyProperty MaxValueProperty =
            DependencyProperty.Register("MaxValue", typeof(double), typeof(ViewModelControlGauge),
                new UIPropertyMetadata(400d, OnPropertyValueChanged));

        public static readonly DependencyProperty ScaleLinesMajorStepValueProperty =
            DependencyProperty.Register("ScaleLinesMajorStepValue", typeof(double), typeof(ViewModelControlGauge),
                new UIPropertyMetadata(50d, OnPropertyValueChanged));

        public static readonly DependencyProperty BaseArcWidthProperty =
            DependencyProperty.Register("BaseArcWidth", typeof(int), typeof(ViewModelControlGauge),
                new UIPropertyMetadata(270, OnPropertyValueChanged));


        /// <summary>
        /// All five colour properties default to null, so anything reading them must allow for no
        /// colour being present.
        /// </summary>
        public static readonly DependencyProperty BackColorProperty =
            DependencyProperty.Register("BackColor", typeof(IResourceColor), typeof(ViewModelControlGauge),
                new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty LineColorProperty =
            DependencyProperty.Register("LineColor", typeof(IResourceColor), typeof(ViewModelControlGauge),
                new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty NumberColorProperty =
            DependencyProperty.Register("NumberColor", typeof(IResourceColor), typeof(ViewModelControlGauge),
                new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty ScaleColorProperty =
            DependencyProperty.Register("ScaleColor", typeof(IResourceColor), typeof(ViewModelControlGauge),
                new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty NeedleColorProperty =
            DependencyProperty.Register("NeedleColor", typeof(IResourceColor), typeof(ViewModelControlGauge),
                new UIPropertyMetadata(null, OnPropertyValueChanged));
    }
}
