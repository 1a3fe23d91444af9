/*
 * Holds the values the conveyor-controller editor edits, as WPF dependency properties: upstream
 * and downstream connections, length, height and width, visibility and color, and the visibility
 * and color of the connections. Every property defaults to null and sends changes to
 * ViewModelBaseEntity.OnPropertyValueChanged. When the selection changes, the base class updates
 * first, then each property is reloaded through SetValue, so a new property needs both a
 * registration here and a line in OnSelectedObjectsChanged.
 */
using FENRATRA.Talnedor.Core;
using FENRATRA.Talnedor.Interfaces;
using System.Windows;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.ConveyorControllers
{
    public class ViewModelConveyorController : ViewModelEquipment
    {
        #region Property

        /// <summary>
        /// The registered name is the path XAML bindings use, so renaming it breaks those bindings.
        /// </summary>
        public static readonly DependencyProperty UpstreamConnectionProperty
            = DependencyProperty.Register("UpstreamConnection", typeof(IBaseEquipment), typeof(ViewModelConveyorController), new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        public static readonly DependencyProperty DownstreamConnectionProperty
            = DependencyProperty.Register("DownstreamConnection", typeof(IBaseEquipment), typeof(ViewModelConveyorController), new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        /// <summary>
        /// Sizes are nullable, so an unset size stays null rather than reading as 0.
        /// </summary>
        public static readonly DependencyProperty LengthProperty
            = DependencyProperty.Register("Length", typeof(double?), typeof(ViewModelConveyorController), new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        public static readonly DependencyProperty HeightProperty
            = DependencyProperty.Register("Height", typeof(double?), typeof(ViewModelConveyorController), new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        public static readonly DependencyProperty WidthProperty
            = DependencyProperty.Register("Width", typeof(double?), typeof(ViewModelConveyorController), new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        /// <summary>
        /// Visible is a nullable bool; null is its default and is distinct from false.
        /// </summary>
        public static readonly DependencyProperty VisibleProperty
            = DependencyProperty.Register("Visible", typeof(bool?), typeof(ViewModelConveyorController), new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        /// <summary>
        /// Colors use IResourceColor and also default to null.
        /// </summary>
        public static readonly DependencyProperty ColorProperty
            = DependencyProperty.Register("Color", typeof(IResourceColor), typeof(ViewModelConveyorController), new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        public static readonly DependencyProperty ConnectionsVisibleProperty
            = DependencyProperty.Register("ConnectionsVisible", typeof(bool?), typeof(ViewModelConveyorController), new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        public static readonly DependencyProperty ConnectionsColorProperty
            = DependencyProperty.Register("ConnectionsColor", typeof(IResourceColor), typeof(ViewModelConveyorController), new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
        #endregion

        #region Constructor
        /// <summary>
        /// No setup of its own; the editor is handed to ViewModelEquipment.
        /// </summary>
        public ViewModelConveyorController(ISym3BaseEditor editor)
            :base(editor)
        {
            
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// The base update runs before the reloads, and the nine SetValue calls cover every
        /// property registered in this class, one call each.
        /// </summary>
        protected override void OnSelectedObjectsChanged()
        {
            base.OnSelectedObjectsChanged();

            SetValue(UpstreamConnectionProperty);
            SetValue(DownstreamConnectionProperty);
            SetValue(LengthProperty);
            SetValue(HeightProperty);
            SetValue(WidthProperty);
            SetValue(VisibleProperty);
            SetValue(ColorProperty);
            SetValue(ConnectionsVisibleProperty);
            SetValue(ConnectionsColorProperty);

        }
        #endregion
    }
}
