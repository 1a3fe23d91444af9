using System.Windows;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Product
{
    /// <summary>
    /// The property panel of the products on the conveyors: their identity and routing, size and
    /// physics, edited through ViewModelProduct.
    /// </summary>
    public partial class ProductMain : UserControlBase
    {
        public ProductMain(ISym3BaseEditor editor)
        {
            InitializeComponent();
            UpdateUIText();
            DataContext = new ViewModelProduct(editor);
        }

        private void UpdateUIText()
        {
            expGeneral.Header = LanguageService.Instance["StringGeneral"];
            tbIdentifier.Text = LanguageService.Instance["StringIdentifier"];
            cbIdentified.Content = LanguageService.Instance["StringIdentified"];
            tbDestination.Text = LanguageService.Instance["StringDestination"];
            tbScreening.Text = LanguageService.Instance["StringScreening"];
            tbShape.Text = LanguageService.Instance["StringShape"];
            tbColor.Text = LanguageService.Instance["StringColor"];
            expSize.Header = LanguageService.Instance["StringSize"];
            tbLength.Text = LanguageService.Instance["StringLength"];
            tbWidth.Text = LanguageService.Instance["StringWidth"];
            tbHeight.Text = LanguageService.Instance["StringHeight"];
            tbLateralOffset.Text = LanguageService.Instance["StringLateralOffset"];
            expPhysics.Header = LanguageService.Instance["StringPhysicsTitle"];
            tbFriction.Text = LanguageService.Instance["StringFriction"];
            tbMass.Text = LanguageService.Instance["StringMass"];
            expUDP.Header = LanguageService.Instance["StringUserProperties"];
        }
    }

    /// <summary>View model of the products selected; each property is shared by them or null.</summary>
    public class ViewModelProduct : ViewModelEquipment
    {
        public ViewModelProduct(ISym3BaseEditor editor)
            : base(editor)
        {
        }

        protected override void OnSelectedObjectsChanged()
        {
            base.OnSelectedObjectsChanged();
            SetValue(ProductIdentifierProperty);
            SetValue(IdentifiedProperty);
            SetValue(DestinationProperty);
            SetValue(ScreeningProperty);
            SetValue(ShapeProperty);
            SetValue(ColorProperty);
            SetValue(LengthProperty);
            SetValue(WidthProperty);
            SetValue(HeightProperty);
            SetValue(LateralOffsetProperty);
            SetValue(FrictionProperty);
            SetValue(MassProperty);
        }

        public static readonly DependencyProperty ProductIdentifierProperty = DependencyProperty.Register("ProductIdentifier", typeof(string), typeof(ViewModelProduct), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty IdentifiedProperty = DependencyProperty.Register("Identified", typeof(bool?), typeof(ViewModelProduct), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty DestinationProperty = DependencyProperty.Register("Destination", typeof(string), typeof(ViewModelProduct), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty ScreeningProperty = DependencyProperty.Register("Screening", typeof(string), typeof(ViewModelProduct), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty ShapeProperty = DependencyProperty.Register("Shape", typeof(IProductShape), typeof(ViewModelProduct), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register("Color", typeof(IResourceColor), typeof(ViewModelProduct), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty LengthProperty = DependencyProperty.Register("Length", typeof(double?), typeof(ViewModelProduct), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register("Width", typeof(double?), typeof(ViewModelProduct), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty HeightProperty = DependencyProperty.Register("Height", typeof(double?), typeof(ViewModelProduct), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty LateralOffsetProperty = DependencyProperty.Register("LateralOffset", typeof(double?), typeof(ViewModelProduct), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty FrictionProperty = DependencyProperty.Register("Friction", typeof(double?), typeof(ViewModelProduct), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty MassProperty = DependencyProperty.Register("Mass", typeof(double?), typeof(ViewModelProduct), new UIPropertyMetadata(null, OnPropertyValueChanged));
    }
}
