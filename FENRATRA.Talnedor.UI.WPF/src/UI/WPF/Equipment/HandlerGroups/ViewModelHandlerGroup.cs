/*
 * View model behind the handler group property page. It adds ten dependency properties to
 * ViewModelEquipment, one for each handler group value shown on the page. All of them are
 * nullable, all have a registered default of null, and all share the
 * ViewModelBaseEntity.OnPropertyValueChanged callback. When the selection changes,
 * OnSelectedObjectsChanged lets the base class react first and then calls the single-argument
 * SetValue once for each of the ten properties. Each registered name is the field name without the
 * Property suffix, and that is the name XAML bindings use.
 */
using FENRATRA.Talnedor.Equipment;
using System.Windows;
using Interfaces = FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.HandlerGroups
{
    /// <summary>
    /// This class provides a view model for Handler Group User Control.
    /// when bound to a Binding.Source, data values can be bound via dependency vlaues
    /// </summary>
    public class ViewModelHandlerGroup : ViewModelEquipment
    {
        /// <summary>
        /// HandlerGroup view model constructor
        /// </summary>
        /// <param name="editor"></param>
        public ViewModelHandlerGroup(ISym3BaseEditor editor) : base(editor)
        {

        }

        /// <summary>
        /// A property registered in this class but left out of the list below is not passed to
        /// SetValue when the selection changes, so each new property needs a line here as well.
        /// </summary>
        protected override void OnSelectedObjectsChanged()
        {
            // The base handler runs before any of the handler group properties are set.
            base.OnSelectedObjectsChanged();

            // Rule is typed IBaseEquipment and is the only property here that is not a nullable
            // value type.
            SetValue(RuleProperty);
            // NoOfHandlers is an int?.
            SetValue(NoOfHandlersProperty);
            // Enabled is a bool?.
            SetValue(EnabledProperty);
            // The three handling times are double? values.
            SetValue(MinHandlingTimeProperty);
            SetValue(MaxHandlingTimeProperty);
            SetValue(MeanHandlingTimeProperty);
            // BusyHandlers, ProductsWaiting and MissedProducts are int? values.
            SetValue(BusyHandlersProperty);
            SetValue(ProductsWaitingProperty);
            SetValue(MissedProductsProperty);
            // LateralOffset is a double? and is set last.
            SetValue(LateralOffsetProperty);

        }

        /// <summary>
        /// Identfies the HandlerGroup.Rule dependency property.
        /// </summary>
        public static readonly DependencyProperty RuleProperty =
            DependencyProperty.Register
                (
                "Rule",
                typeof(IBaseEquipment),
                typeof(FENRATRA.Talnedor.UI.WPF.Equipment.HandlerGroups.ViewModelHandlerGroup),
                new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged)
                );

        /// <summary>
        /// Identfies the HandlerGroup.NoOfHandlers dependency property.
        /// </summary>
        public static readonly DependencyProperty NoOfHandlersProperty =
            DependencyProperty.Register
                (
                "NoOfHandlers",
                typeof(int?),
                typeof(FENRATRA.Talnedor.UI.WPF.Equipment.HandlerGroups.ViewModelHandlerGroup),
                new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged)
                );

        /// <summary>
        /// Identfies the HandlerGroup.Enabled dependency property.
        /// </summary>
        public static readonly DependencyProperty EnabledProperty =
            DependencyProperty.Register
                (
                "Enabled",
                typeof(bool?),
                typeof(FENRATRA.Talnedor.UI.WPF.Equipment.HandlerGroups.ViewModelHandlerGroup),
                new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged)
                );

        /// <summary>
        /// Identfies the HandlerGroup.MinHandlingTime dependency property.
        /// </summary>
        public static readonly DependencyProperty MinHandlingTimeProperty =
            DependencyProperty.Register
                (
                "MinHandlingTime",
                typeof(double?),
                typeof(FENRATRA.Talnedor.UI.WPF.Equipment.HandlerGroups.ViewModelHandlerGroup),
                new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged)
                );

        /// <summary>
        /// Identfies the HandlerGroup.MaxHandlingTime dependency property.
        /// </summary>
        public static readonly DependencyProperty MaxHandlingTimeProperty = DependencyProperty.Register(
                "MaxHandlingTime",
                typeof(double?),
                typeof(FENRATRA.Talnedor.UI.WPF.Equipment.HandlerGroups.ViewModelHandlerGroup),
                new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged)
                );

        /// <summary>
        /// Identfies the HandlerGroup.MeanHandlingTime dependency property.
        /// </summary>
        public static readonly DependencyProperty MeanHandlingTimeProperty =
            DependencyProperty.Register
                (
                "MeanHandlingTime",
                typeof(double?),
                typeof(FENRATRA.Talnedor.UI.WPF.Equipment.HandlerGroups.ViewModelHandlerGroup),
                new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged)
                );

        /// <summary>
        /// Identfies the HandlerGroup.BusyHandlers dependency property.
        /// </summary>
        public static readonly DependencyProperty BusyHandlersProperty =
            DependencyProperty.Register
                (
                "BusyHandlers",
                typeof(int?),
                typeof(FENRATRA.Talnedor.UI.WPF.Equipment.HandlerGroups.ViewModelHandlerGroup),
                new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged)
                );

        /// <summary>
        /// Identfies the HandlerGroup.ProductsWaiting dependency property.
        /// </summary>
        public static readonly DependencyProperty ProductsWaitingProperty = DependencyProperty.Register(
                "ProductsWaiting",
                typeof(int?),
                typeof(FENRATRA.Talnedor.UI.WPF.Equipment.HandlerGroups.ViewModelHandlerGroup),
                new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged)
                );

        /// <summary>
        /// Identfies the HandlerGroup.MissedProducts dependency property.
        /// </summary>
        public static readonly DependencyProperty MissedProductsProperty =
            DependencyProperty.Register
                (
                "MissedProducts",
                typeof(int?),
                typeof(FENRATRA.Talnedor.UI.WPF.Equipment.HandlerGroups.ViewModelHandlerGroup),
                new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged)
                );

        /// <summary>
        /// Identfies the HandlerGroup.LateralOffset dependency property.
        /// </summary>
        public static readonly DependencyProperty LateralOffsetProperty =
            DependencyProperty.Register
                (
                "LateralOffset",
                typeof(double?),
                typeof(FENRATRA.Talnedor.UI.WPF.Equipment.HandlerGroups.ViewModelHandlerGroup),
                new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged)
                );
    }
}
