/*
 * Holds the product generator panel's values as dependency properties on a ViewModelEquipment.
 * When the selection changes, the base handler runs first. DesignerProject is then taken from the
 * editor's project, or cleared when there is no editor, and the other twelve properties are passed
 * one at a time to the inherited one-argument SetValue. Every property registers
 * OnPropertyValueChanged as its change callback, and bindings reach each one by the name given to
 * Register.
 */
using FENRATRA.Talnedor.Equipment;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.ProductGenerator
{
    /// <summary>
    /// Editor, the one-argument SetValue and OnPropertyValueChanged are not declared here; they
    /// come from the ViewModelEquipment base chain.
    /// </summary>
    public class ViewModelProductGenerator : ViewModelEquipment
    {
        public ViewModelProductGenerator(Talnedor.ISym3BaseEditor editor)
            : base(editor)
        {

        }

        /// <summary>
        /// base.OnSelectedObjectsChanged is called before this class touches any of its own
        /// properties.
        /// </summary>
        protected override void OnSelectedObjectsChanged()
        {
            base.OnSelectedObjectsChanged();

            // When Editor is null, DesignerProject is cleared to null instead of keeping the
            // project of an earlier editor.
            if (Editor != null)
            {
                SetValue(DesignerProjectProperty, Editor.Project);
            }
            else
            {
                SetValue(DesignerProjectProperty, null);
            }

            // Each of these calls goes through the inherited one-argument SetValue. This method
            // only decides which properties are refreshed and in what order.
            SetValue(HeightProperty);
            SetValue(WidthProperty);
            SetValue(LengthProperty);
            SetValue(FrictionProperty);
            SetValue(MassProperty);
            SetValue(ColorProperty);
            SetValue(ShapeProperty);
            SetValue(VisibleProperty);
            SetValue(ProductIdentifierProperty);
            SetValue(IdentifiedProperty);
            SetValue(ScreeningProperty);
            SetValue(DestinationProperty);
        }

        #region Metadata

        public static readonly System.Windows.DependencyProperty DesignerProjectProperty =
            System.Windows.DependencyProperty.Register("DesignerProject", typeof(Talnedor.ISym3Project), typeof(ViewModelProductGenerator), new System.Windows.UIPropertyMetadata(null, OnPropertyValueChanged));
        
        /// <summary>
        /// Height, Width, Length, Friction and Mass are double? with a null default, so each can
        /// hold no number at all, as it does before the first refresh.
        /// </summary>
        public static readonly System.Windows.DependencyProperty HeightProperty =
            System.Windows.DependencyProperty.Register("Height", typeof(double?), typeof(ViewModelProductGenerator), new System.Windows.UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly System.Windows.DependencyProperty WidthProperty =
            System.Windows.DependencyProperty.Register("Width", typeof(double?), typeof(ViewModelProductGenerator), new System.Windows.UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly System.Windows.DependencyProperty LengthProperty =
            System.Windows.DependencyProperty.Register("Length", typeof(double?), typeof(ViewModelProductGenerator), new System.Windows.UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly System.Windows.DependencyProperty FrictionProperty =
            System.Windows.DependencyProperty.Register("Friction", typeof(double?), typeof(ViewModelProductGenerator), new System.Windows.UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly System.Windows.DependencyProperty MassProperty =
            System.Windows.DependencyProperty.Register("Mass", typeof(double?), typeof(ViewModelProductGenerator), new System.Windows.UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Color and Shape hold references of type IResourceColor and IProductShape, and both start
        /// as null.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ColorProperty =
            System.Windows.DependencyProperty.Register("Color", typeof(IResourceColor), typeof(ViewModelProductGenerator), new System.Windows.UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly System.Windows.DependencyProperty ShapeProperty =
            System.Windows.DependencyProperty.Register("Shape", typeof(IProductShape), typeof(ViewModelProductGenerator), new System.Windows.UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Visible and Identified are bool?, so each can be null as well as true or false.
        /// </summary>
        public static readonly System.Windows.DependencyProperty VisibleProperty =
            System.Windows.DependencyProperty.Register("Visible", typeof(bool?), typeof(ViewModelProductGenerator), new System.Windows.UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// ProductIdentifier, Screening and Destination are strings and start as null, not as empty
        /// strings.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ProductIdentifierProperty =
            System.Windows.DependencyProperty.Register("ProductIdentifier", typeof(string), typeof(ViewModelProductGenerator), new System.Windows.UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly System.Windows.DependencyProperty IdentifiedProperty =
            System.Windows.DependencyProperty.Register("Identified", typeof(bool?), typeof(ViewModelProductGenerator), new System.Windows.UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly System.Windows.DependencyProperty ScreeningProperty =
            System.Windows.DependencyProperty.Register("Screening", typeof(string), typeof(ViewModelProductGenerator), new System.Windows.UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly System.Windows.DependencyProperty DestinationProperty =
            System.Windows.DependencyProperty.Register("Destination", typeof(string), typeof(ViewModelProductGenerator), new System.Windows.UIPropertyMetadata(null, OnPropertyValueChanged));

        #endregion
    }
}
