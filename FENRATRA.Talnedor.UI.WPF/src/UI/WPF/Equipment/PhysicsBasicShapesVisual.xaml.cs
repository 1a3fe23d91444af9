/*
 * Combines a user control that localizes its "advanced" expander header with a view model for a
 * basic physics shape. The view model registers nine dependency properties, all with a null
 * default and all sharing the change callback OnPropertyValueChanged. When the selected objects
 * change, it runs the base handler and then calls SetValue once for each of those properties.
 */
using System.Windows;
using System.Windows.Controls;
using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.UI.WPF.Equipment;
using FENRATRA.Talnedor.UI.WPF.Shared;

namespace FENRATRA.Talnedor.UI.WPF.Equipment
{
    /// <summary>
    /// Interaction logic for PhysicsBasicShapesVisual.xaml
    /// </summary>
    public partial class PhysicsBasicShapesVisual : UserControlBase
    {
        /// <summary>
        /// InitializeComponent must run first, because UpdateUIText writes to expAdvanced, a named
        /// element that only exists after the XAML has loaded.
        /// </summary>
        public PhysicsBasicShapesVisual()
        {
            InitializeComponent();
            UpdateUIText();
        }

        private void UpdateUIText()
        {
            expAdvanced.Header = LanguageService.Instance["StringAdvanced"];
        }
    }

    public class ViewModelPhysicsBasicShape : ViewModelEquipment
    {
        public ViewModelPhysicsBasicShape(ISym3BaseEditor editor)
            : base(editor)
        {
        }

        /// <summary>
        /// The base handler runs before the properties are refreshed. A property added to this
        /// class but not listed here is not refreshed when the selection changes.
        /// </summary>
        protected override void OnSelectedObjectsChanged()
        {
            base.OnSelectedObjectsChanged();

            SetValue(WidthProperty);
            SetValue(LengthProperty);
            SetValue(HeightProperty);
            SetValue(DiameterProperty);
            SetValue(ModelProperty);
            SetValue(VisibleProperty);
            SetValue(ColorProperty);
            SetValue(FrictionProperty);
            SetValue(StopOnCollisionProperty);
        }

        /// <summary>
        /// The four size properties are double? and start out null. The registrations below differ
        /// only in name, type and owner.
        /// </summary>
        public static readonly DependencyProperty WidthProperty =
            DependencyProperty.Register("Width", typeof(double?), typeof(ViewModelPhysicsBasicShape),
                new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty LengthProperty =
            DependencyProperty.Register("Length", typeof(double?), typeof(ViewModelPhysicsBasicShape),
                new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty HeightProperty =
            DependencyProperty.Register("Height", typeof(double?), typeof(ViewModelPhysicsBasicShape),
                new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty DiameterProperty =
            DependencyProperty.Register("Diameter", typeof(double?), typeof(ViewModelPhysicsBasicShape),
                new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Model uses the nullable PhysicsBasicShapeType. Color is declared as IResourceColor, a
        /// reference type, so it needs no nullable wrapper to default to null.
        /// </summary>
        public static readonly DependencyProperty ModelProperty =
            DependencyProperty.Register("Model", typeof(PhysicsBasicShapeType?), typeof(ViewModelPhysicsBasicShape),
                new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty VisibleProperty =
            DependencyProperty.Register("Visible", typeof(bool?), typeof(ViewModelPhysicsBasicShape),
                new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty ColorProperty =
            DependencyProperty.Register("Color", typeof(IResourceColor), typeof(ViewModelPhysicsBasicShape),
                new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Friction is a float? while the size properties are double?, so values bound to it are
        /// held as float.
        /// </summary>
        public static readonly DependencyProperty FrictionProperty =
            DependencyProperty.Register("Friction", typeof(float?), typeof(ViewModelPhysicsBasicShape),
                new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty StopOnCollisionProperty =
            DependencyProperty.Register("StopOnCollision", typeof(bool?), typeof(ViewModelPhysicsBasicShape),
                new UIPropertyMetadata(null, OnPropertyValueChanged));
    }
}
