/*
 * Provides the property panel for a 3D view control: a user control whose captions are filled from
 * the language service and whose bindings point at a ViewModelControlView3D built for the given
 * editor. The view model adds a camera, a background colour, a tooltip switch and three blocking
 * switches to the common control properties, and it refreshes them after those on each selection
 * change. After the source changes, the panel also tells its camera editor element to update.
 */
using FENRATRA.Talnedor.Operator.UI.WPF.Editors;
using System.Windows;
using System.Windows.Controls;
using FENRATRA.Talnedor.UI.WPF;
using FENRATRA.Talnedor.UI.WPF.Shared;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    /// <summary>
    /// Interaktionslogik für ViewControlView3D.xaml
    /// </summary>
    public partial class ViewControlView3D : UserControlBase
    {
        #region "Constructors"
        /// <summary>
        /// InitializeComponent creates the named elements from the XAML, so UpdateUIText must come
        /// after it or it would dereference null fields. The DataContext is set last, so bindings
        /// resolve against the new view model.
        /// </summary>
        public ViewControlView3D(ISym3BaseEditor editor) : base()
        {
            InitializeComponent();

            UpdateUIText();

            DataContext = new ViewModelControlView3D(editor);
        }
        /// <summary>
        /// Looks up each caption by key in LanguageService.Instance and writes it to the matching
        /// element: expanders get Header, text blocks get Text and check boxes get Content.
        /// </summary>
        void UpdateUIText()
        {
            this.expGeneral.Header = LanguageService.Instance["StringGeneral"];
            this.tbCamera.Text = LanguageService.Instance["StringCamera"];
            this.tbTemplate.Text = LanguageService.Instance["StringTemplate"];
            this.expLayout.Header = LanguageService.Instance["StringLayout"];
            this.expVisual.Header = LanguageService.Instance["StringVisual"];
            this.cbVisible.Content = LanguageService.Instance["StringVisible"];
            this.cbTooltipsEnabled.Content = LanguageService.Instance["StringTooltipsEnabled"];
            this.tbBackgroundColor.Text = LanguageService.Instance["StringBackgroundColor"];
            this.expBinding.Header = LanguageService.Instance["StringBinding"];
            this.cbBlockRotation.Content = LanguageService.Instance["StringBlockRotation"];
            this.cbBlockTranslation.Content = LanguageService.Instance["StringBlockTranslation"];
            this.cbBlockZoom.Content = LanguageService.Instance["StringBlockZoom"];
        }
        #endregion

        #region "Base Implementations"

        /// <summary>
        /// Base handling runs first and the camera editor element is refreshed afterwards, so it
        /// sees the state the base left.
        /// </summary>
        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();

            cameraEditor.Update();
        }
        #endregion
    }
    /// <summary>
    /// Registers its six extra properties with ViewModelControlView3D as owner, so they are
    /// registrations separate from those of ViewModelControl.
    /// </summary>
    public class ViewModelControlView3D : ViewModelControl
    {
        #region "Dependency Properties"
        public static readonly DependencyProperty CameraProperty =
           DependencyProperty.Register("Camera", typeof(ICamera), typeof(ViewModelControlView3D),
                               new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty BackgroundColorProperty =
           DependencyProperty.Register("BackgroundColor", typeof(IResourceColor), typeof(ViewModelControlView3D),
                               new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty TooltipEnabledProperty =
           DependencyProperty.Register("TooltipEnabled", typeof(bool?), typeof(ViewModelControlView3D),
                               new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty BlockRotationProperty =
           DependencyProperty.Register("BlockRotation", typeof(bool?), typeof(ViewModelControlView3D),
                               new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty BlockTranslationProperty =
           DependencyProperty.Register("BlockTranslation", typeof(bool?), typeof(ViewModelControlView3D),
                               new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty BlockZoomProperty =
           DependencyProperty.Register("BlockZoom", typeof(bool?), typeof(ViewModelControlView3D),
                               new UIPropertyMetadata(null, OnPropertyValueChanged));
        #endregion

        #region "Constructors"
        public ViewModelControlView3D(ISym3BaseEditor editor) : base(editor)
        {
        }
        #endregion

        #region "Base Overrides"
        protected override void OnSelectedObjectsChanged()
        {
            base.OnSelectedObjectsChanged();

            // These run after the base override has set the sixteen common properties, so the 3D
            // values are the last ones updated.
            SetValue(CameraProperty);
            SetValue(BackgroundColorProperty);
            SetValue(TooltipEnabledProperty);
            SetValue(BlockRotationProperty);
            SetValue(BlockTranslationProperty);
            SetValue(BlockZoomProperty);
        }
        #endregion
    }
}
