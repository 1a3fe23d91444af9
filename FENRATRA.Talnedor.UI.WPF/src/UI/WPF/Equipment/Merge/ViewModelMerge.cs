/*
 * View model behind the merge editor, built on ViewModelEquipment with the editor passed to its
 * constructor. It registers twenty-six dependency properties in three groups: connected objects,
 * geometry and visuals. Every one has null as its default and shares the OnPropertyValueChanged
 * callback, which is not declared in this class. When the selection changes,
 * OnSelectedObjectsChanged lets the base class react first and then passes each of the twenty-six
 * properties to SetValue.
 */
using System.Windows;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Merge
{
    /// <summary>
    /// Merge ViewModel
    /// </summary>
    public class ViewModelMerge : ViewModelEquipment
    {
        #region Constructors

        // Ctor
        public ViewModelMerge(ISym3BaseEditor editor) : base(editor) { }

        #endregion

        /// <summary>
        /// The refresh list must name each property declared below; a property left out is not
        /// passed to SetValue on a selection change. Base handling runs first, so anything the base
        /// class updates for the new selection is done before these calls.
        /// </summary>
        protected override void OnSelectedObjectsChanged()
        {
            base.OnSelectedObjectsChanged();

            // DependencyProperty
            SetValue(DestinationProperty);
            SetValue(StraightSourceProperty);
            SetValue(MergeSourceProperty);
            SetValue(StraightConveyorProperty);
            SetValue(MergeConveyorProperty);
            SetValue(PESensorProperty);

            SetValue(WidthProperty);
            SetValue(HeightProperty);
            SetValue(IsLeftProperty);
            SetValue(AddSectionAtEndProperty);
            SetValue(AddSectionAtMergeStartProperty);
            SetValue(AddSectionAtStartProperty);
            SetValue(LengthSectionAtEndProperty);
            SetValue(LengthSectionAtMergeStartProperty);
            SetValue(LengthSectionAtStartProperty);

            SetValue(SurfaceVisibleProperty);
            SetValue(BaseVisibleProperty);
            SetValue(LineVisibleProperty);
            SetValue(LineWidthProperty);
            SetValue(SurfaceColorProperty);
            SetValue(BaseColorProperty);
            SetValue(LineColorProperty);
            SetValue(LeftSidePanelVisibleProperty);
            SetValue(RightSidePanelVisibleProperty);
            SetValue(LeftSidePanelColorProperty);
            SetValue(RightSidePanelColorProperty);
        }

        #region Object

        /// <summary>
        /// Connection targets are typed IBaseEquipment and start as null; their names match the
        /// destination, straight-source and merge-source pickers that MergePartConnections fills.
        /// </summary>
        public static readonly DependencyProperty DestinationProperty = DependencyProperty.Register("Destination", typeof(IBaseEquipment),
            typeof(ViewModelMerge), new UIPropertyMetadata(null, OnPropertyValueChanged));
        /// <summary>
        /// WPF calls OnPropertyValueChanged only when the effective value changes: setting a
        /// property from null to a value raises it with old null and the new value, while setting
        /// that same value again does not.
        /// </summary>
        public static readonly DependencyProperty StraightSourceProperty = DependencyProperty.Register("StraightSource", typeof(IBaseEquipment),
            typeof(ViewModelMerge), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty MergeSourceProperty = DependencyProperty.Register("MergeSource", typeof(IBaseEquipment),
            typeof(ViewModelMerge), new UIPropertyMetadata(null, OnPropertyValueChanged));
        /// <summary>
        /// Conveyor and sensor entries are typed string, unlike the three equipment references
        /// above; null is their default.
        /// </summary>
        public static readonly DependencyProperty StraightConveyorProperty = DependencyProperty.Register("StraightConveyor", typeof(string),
            typeof(ViewModelMerge), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty MergeConveyorProperty = DependencyProperty.Register("MergeConveyor", typeof(string),
            typeof(ViewModelMerge), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty PESensorProperty = DependencyProperty.Register("PESensor", typeof(string),
            typeof(ViewModelMerge), new UIPropertyMetadata(null, OnPropertyValueChanged));

        #endregion

        #region Property

        /// <summary>
        /// Nullable types let each property hold null, which is also its registered default; a
        /// bool? such as IsLeft therefore has three states: true, false and null.
        /// </summary>
        public static readonly DependencyProperty IsLeftProperty = DependencyProperty.Register("IsLeft", typeof(bool?),
            typeof(ViewModelMerge), new UIPropertyMetadata(null, OnPropertyValueChanged));
        /// <summary>
        /// Height and Width are double?, so null stays distinct from a numeric value such as 0.
        /// </summary>
        public static readonly DependencyProperty HeightProperty = DependencyProperty.Register("Height", typeof(double?),
            typeof(ViewModelMerge), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register("Width", typeof(double?),
            typeof(ViewModelMerge), new UIPropertyMetadata(null, OnPropertyValueChanged));
        /// <summary>
        /// Each AddSection flag has a matching LengthSection value below for the same position:
        /// end, merge start and start.
        /// </summary>
        public static readonly DependencyProperty AddSectionAtEndProperty = DependencyProperty.Register("AddSectionAtEnd", typeof(bool?),
            typeof(ViewModelMerge), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty AddSectionAtMergeStartProperty = DependencyProperty.Register("AddSectionAtMergeStart", typeof(bool?),
            typeof(ViewModelMerge), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty AddSectionAtStartProperty = DependencyProperty.Register("AddSectionAtStart", typeof(bool?),
            typeof(ViewModelMerge), new UIPropertyMetadata(null, OnPropertyValueChanged));
        /// <summary>
        /// Section lengths are double? and, like every property here, accept any double or null,
        /// since no validation callback is registered.
        /// </summary>
        public static readonly DependencyProperty LengthSectionAtEndProperty = DependencyProperty.Register("LengthSectionAtEnd", typeof(double?),
            typeof(ViewModelMerge), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty LengthSectionAtMergeStartProperty = DependencyProperty.Register("LengthSectionAtMergeStart", typeof(double?),
            typeof(ViewModelMerge), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty LengthSectionAtStartProperty = DependencyProperty.Register("LengthSectionAtStart", typeof(double?),
            typeof(ViewModelMerge), new UIPropertyMetadata(null, OnPropertyValueChanged));

        #endregion

        #region Visual

        /// <summary>
        /// Visibility flags and colours here pair with the surface, base, line and side-panel
        /// labels that MergePartVisual localizes.
        /// </summary>
        public static readonly DependencyProperty SurfaceVisibleProperty = DependencyProperty.Register("SurfaceVisible", typeof(bool?),
            typeof(ViewModelMerge), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty BaseVisibleProperty = DependencyProperty.Register("BaseVisible", typeof(bool?),
            typeof(ViewModelMerge), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty LineVisibleProperty = DependencyProperty.Register("LineVisible", typeof(bool?),
            typeof(ViewModelMerge), new UIPropertyMetadata(null, OnPropertyValueChanged));
        /// <summary>
        /// LineWidth is a nullable double beside the line visibility and colour, and matches the
        /// line width label in MergePartVisual.
        /// </summary>
        public static readonly DependencyProperty LineWidthProperty = DependencyProperty.Register("LineWidth", typeof(double?),
            typeof(ViewModelMerge), new UIPropertyMetadata(null, OnPropertyValueChanged));
        /// <summary>
        /// Colours are typed IResourceColor, an interface, so any implementation of it can be
        /// stored; null is the default.
        /// </summary>
        public static readonly DependencyProperty SurfaceColorProperty = DependencyProperty.Register("SurfaceColor", typeof(IResourceColor),
            typeof(ViewModelMerge), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty BaseColorProperty = DependencyProperty.Register("BaseColor", typeof(IResourceColor),
            typeof(ViewModelMerge), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty LineColorProperty = DependencyProperty.Register("LineColor", typeof(IResourceColor),
            typeof(ViewModelMerge), new UIPropertyMetadata(null, OnPropertyValueChanged));
        /// <summary>
        /// Left and right side panels each have their own visibility flag and colour, so one side
        /// can be shown or coloured apart from the other.
        /// </summary>
        public static readonly DependencyProperty LeftSidePanelVisibleProperty = DependencyProperty.Register("LeftSidePanelVisible", typeof(bool?),
            typeof(ViewModelMerge), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty RightSidePanelVisibleProperty = DependencyProperty.Register("RightSidePanelVisible", typeof(bool?),
            typeof(ViewModelMerge), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty LeftSidePanelColorProperty = DependencyProperty.Register("LeftSidePanelColor", typeof(IResourceColor),
            typeof(ViewModelMerge), new UIPropertyMetadata(null, OnPropertyValueChanged));
        /// <summary>
        /// Register throws ArgumentException if a name is already registered for ViewModelMerge, so
        /// a new property needs a unique name string as well as an entry in
        /// OnSelectedObjectsChanged.
        /// </summary>
        public static readonly DependencyProperty RightSidePanelColorProperty = DependencyProperty.Register("RightSidePanelColor", typeof(IResourceColor),
            typeof(ViewModelMerge), new UIPropertyMetadata(null, OnPropertyValueChanged));

        #endregion
    }
}
