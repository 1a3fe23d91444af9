namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    using FENRATRA.Talnedor.Controls;
    using FENRATRA.Talnedor.UI.WPF;
    using System.Windows;

    /// <summary>
    /// ViewModelControlBar is the view model for a bar control.
    /// </summary>
    public class ViewModelControlBar : ViewModelSingleStateControl
    {
        /// <summary>
        /// Maximum DependencyProperty as the backing store for Maximum.
        /// </summary>
        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(double), typeof(ViewModelControlBar), new UIPropertyMetadata(100.0, new PropertyChangedCallback(OnPropertyValueChanged)));

        /// <summary>
        /// Minimum DependencyProperty as the backing store for Minimum.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(double), typeof(ViewModelControlBar), new UIPropertyMetadata(0.0, new PropertyChangedCallback(OnPropertyValueChanged)));

        /// <summary>
        /// ValueColor DependencyProperty as the backing store for ValueColor.
        /// </summary>
        public static readonly DependencyProperty ValueColorProperty =
            DependencyProperty.Register("ValueColor", typeof(IResourceColor), typeof(ViewModelControlBar), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));

        /// <summary>
        /// BackColor DependencyProperty as the backing store for BackColor.
        /// </summary>
        public static readonly DependencyProperty BackColorProperty =
            DependencyProperty.Register("BackColor", typeof(IResourceColor), typeof(ViewModelControlBar), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));

        /// <summary>
        /// Orientation DependencyProperty as the backing store for Orientation.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof(Orientations), typeof(ViewModelControlBar), new UIPropertyMetadata(Orientations.Horizontal, new PropertyChangedCallback(OnPropertyValueChanged)));

        /// <summary>
        /// Initializes a new instance of the ViewModelControlBar class.
        /// </summary>
        /// <param name="editor">Editor is the editor window.</param>
        public ViewModelControlBar(ISym3BaseEditor editor)
            : base(editor)
        {
        }

        /// <summary>
        /// OnSelectedObjectsChanged is the event handler when the control selection changed.
        /// </summary>
        protected override void OnSelectedObjectsChanged()
        {
            // The base class refreshes the selection first, so the properties read below come from
            // the newly selected controls.
            base.OnSelectedObjectsChanged();
            // Each bar property is loaded from the selection in turn. All of them share
            // OnPropertyValueChanged, so loading may run that callback.
            this.SetValue(MinimumProperty);
            this.SetValue(MaximumProperty);
            this.SetValue(ValueColorProperty);
            this.SetValue(BackColorProperty);
            this.SetValue(OrientationProperty);
        }
    }
}
