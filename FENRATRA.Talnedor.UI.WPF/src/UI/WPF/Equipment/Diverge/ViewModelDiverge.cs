using System.Windows;
using System.Xml.Serialization;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Diverge
{
    /// <summary>
    /// View Model for Diverge
    /// </summary>
	public class ViewModelDiverge : ViewModelEquipment
	{
        #region Public Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public ViewModelDiverge(ISym3BaseEditor editor)
            : base(editor)
        {
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Gets or sets the source dependency property.
        /// </summary>
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register("Source", typeof(IBaseEquipment), typeof(ViewModelDiverge),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Gets or sets the straight destination dependency property.
        /// </summary>
        public static readonly DependencyProperty StraightDestinationProperty =
            DependencyProperty.Register("StraightDestination", typeof(IBaseEquipment), typeof(ViewModelDiverge),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Gets or sets the diverge destination dependency property.
        /// </summary>
        public static readonly DependencyProperty DivergeDestinationProperty =
            DependencyProperty.Register("DivergeDestination", typeof(IBaseEquipment), typeof(ViewModelDiverge),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Gets or sets the straight conveyor dependency property.
        /// </summary>
        public static readonly DependencyProperty StraightConveyorProperty =
            DependencyProperty.Register("StraightConveyor", typeof(string), typeof(ViewModelDiverge),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Gets or sets the diverge conveyor dependency property.
        /// </summary>
        public static readonly DependencyProperty DivergeConveyorProperty =
            DependencyProperty.Register("DivergeConveyor", typeof(string), typeof(ViewModelDiverge),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Gets or sets the diverge rule dependency property.
        /// </summary>
        public static readonly DependencyProperty DivertRuleProperty =
            DependencyProperty.Register("DivertRule", typeof(IBaseEquipment), typeof(ViewModelDiverge),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Gets or sets the photo eye source dependency property.
        /// </summary>
        public static readonly DependencyProperty PESensorProperty =
            DependencyProperty.Register("PESensor", typeof(string), typeof(ViewModelDiverge),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Gets or sets the divert dependency property.
        /// </summary>
        public static readonly DependencyProperty DivertProperty =
            DependencyProperty.Register("Divert", typeof(bool?), typeof(ViewModelDiverge),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Gets or sets the IsLeft dependency property.
        /// </summary>
        public static readonly DependencyProperty IsLeftProperty =
            DependencyProperty.Register("IsLeft", typeof(bool?), typeof(ViewModelDiverge),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Gets or sets the decision distance dependency property.
        /// </summary>
        public static readonly DependencyProperty DecisionDistanceProperty =
            DependencyProperty.Register("DecisionDistance", typeof(double?), typeof(ViewModelDiverge),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Gets or sets the height dependency property.
        /// </summary>
        public static readonly DependencyProperty HeightProperty =
            DependencyProperty.Register("Height", typeof(double?), typeof(ViewModelDiverge),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Gets or sets the width dependency property.
        /// </summary>
        public static readonly DependencyProperty WidthProperty =
            DependencyProperty.Register("Width", typeof(double?), typeof(ViewModelDiverge),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Gets or sets the add diverge section at end dependency property.
        /// </summary>
        public static readonly DependencyProperty AddSectionAtDivergeEndProperty =
            DependencyProperty.Register("AddSectionAtDivergeEnd", typeof(bool), typeof(ViewModelDiverge),
            new UIPropertyMetadata(false, OnPropertyValueChanged));

        /// <summary>
        /// Gets or sets the length of diverge section at end dependency property.
        /// </summary>
        public static readonly DependencyProperty LengthSectionAtDivergeEndProperty =
            DependencyProperty.Register("LengthSectionAtDivergeEnd", typeof(double?), typeof(ViewModelDiverge),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Gets or sets the add section at end dependency property.
        /// </summary>
        public static readonly DependencyProperty AddSectionAtEndProperty =
            DependencyProperty.Register("AddSectionAtEnd", typeof(bool), typeof(ViewModelDiverge),
            new UIPropertyMetadata(false, OnPropertyValueChanged));

        /// <summary>
        /// Gets or sets the length of section at end dependency property.
        /// </summary>
        public static readonly DependencyProperty LengthSectionAtEndProperty =
            DependencyProperty.Register("LengthSectionAtEnd", typeof(double?), typeof(ViewModelDiverge),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Gets or sets the add section at start dependency property.
        /// </summary>
        public static readonly DependencyProperty AddSectionAtStartProperty =
            DependencyProperty.Register("AddSectionAtStart", typeof(bool), typeof(ViewModelDiverge),
            new UIPropertyMetadata(false, OnPropertyValueChanged));

        /// <summary>
        /// Gets or sets the length of section at start dependency property.
        /// </summary>
        public static readonly DependencyProperty LengthSectionAtStartProperty =
            DependencyProperty.Register("LengthSectionAtStart", typeof(double?), typeof(ViewModelDiverge),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Gets or sets the surface visible dependency property.
        /// </summary>
        public static readonly DependencyProperty SurfaceVisibleProperty =
            DependencyProperty.Register("SurfaceVisible", typeof(bool?), typeof(ViewModelDiverge),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Gets or sets the base visible dependency property.
        /// </summary>
        public static readonly DependencyProperty BaseVisibleProperty =
            DependencyProperty.Register("BaseVisible", typeof(bool?), typeof(ViewModelDiverge),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Gets or sets the line visible dependency property.
        /// </summary>
        public static readonly DependencyProperty LineVisibleProperty =
            DependencyProperty.Register("LineVisible", typeof(bool?), typeof(ViewModelDiverge),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Gets or sets the line width dependency property.
        /// </summary>
        public static readonly DependencyProperty LineWidthProperty =
            DependencyProperty.Register("LineWidth", typeof(double?), typeof(ViewModelDiverge),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Gets or sets the surface color dependency property.
        /// </summary>
        public static readonly DependencyProperty SurfaceColorProperty =
            DependencyProperty.Register("SurfaceColor", typeof(IResourceColor), typeof(ViewModelDiverge),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Gets or sets the base color dependency property.
        /// </summary>
        public static readonly DependencyProperty BaseColorProperty =
            DependencyProperty.Register("BaseColor", typeof(IResourceColor), typeof(ViewModelDiverge),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Gets or sets the line color dependency property.
        /// </summary>
        public static readonly DependencyProperty LineColorProperty =
            DependencyProperty.Register("LineColor", typeof(IResourceColor), typeof(ViewModelDiverge),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Gets or sets the left side panel visible dependency property.
        /// </summary>
        public static readonly DependencyProperty LeftSidePanelVisibleProperty =
            DependencyProperty.Register("LeftSidePanelVisible", typeof(bool?), typeof(ViewModelDiverge),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Gets or sets the right side panel visible dependency property.
        /// </summary>
        public static readonly DependencyProperty RightSidePanelVisibleProperty =
            DependencyProperty.Register("RightSidePanelVisible", typeof(bool?), typeof(ViewModelDiverge),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Gets or sets the left side panel color dependency property.
        /// </summary>
        public static readonly DependencyProperty LeftSidePanelColorProperty =
            DependencyProperty.Register("LeftSidePanelColor", typeof(IResourceColor), typeof(ViewModelDiverge),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Gets or sets the right side panel color dependency property.
        /// </summary>
        public static readonly DependencyProperty RightSidePanelColorProperty =
            DependencyProperty.Register("RightSidePanelColor", typeof(IResourceColor), typeof(ViewModelDiverge),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        #endregion Public Properties

        #region Protected Methods

        protected override void OnSelectedObjectsChanged()
        {
            base.OnSelectedObjectsChanged();
            SetValue(SourceProperty);
            SetValue(StraightDestinationProperty);
            SetValue(DivergeDestinationProperty);
            SetValue(StraightConveyorProperty);
            SetValue(DivergeConveyorProperty);
            SetValue(DivertRuleProperty);
            SetValue(PESensorProperty);
            SetValue(WidthProperty);
            SetValue(HeightProperty);
            SetValue(DivertProperty);
            SetValue(IsLeftProperty);
            SetValue(DecisionDistanceProperty);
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
            SetValue(AddSectionAtDivergeEndProperty);
            SetValue(AddSectionAtEndProperty);
            SetValue(AddSectionAtStartProperty);
            SetValue(LengthSectionAtDivergeEndProperty);
            SetValue(LengthSectionAtEndProperty);
            SetValue(LengthSectionAtStartProperty);
        }

        #endregion Protected Methods
	}
}
