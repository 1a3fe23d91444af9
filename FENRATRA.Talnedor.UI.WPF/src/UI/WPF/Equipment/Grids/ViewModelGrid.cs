using System.Windows;
using FENRATRA.Talnedor.Equipment;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Grids
{
    /// <summary>
    /// Provides properties and commands for the Grid Equipment
    /// </summary>
    public class ViewModelGrid : ViewModelEquipment
    {
        #region Constructors

        /// <summary>
        /// Creates a new valid ViewModelGrid using the given editor
        /// </summary>
        /// <param name="editor">The editor the view model works with</param>
        public ViewModelGrid(ISym3BaseEditor editor)
          : base(editor) { }

        #endregion //Constructors

        #region UpdateValues and SetValues
        /// <summary>
        /// Called when SelectedObject is set.
        /// Updates the values of all avaialble properties
        /// </summary>
        protected override void OnSelectedObjectsChanged()
        {
            // The base refresh runs first so the common equipment values are current before the
            // grid-specific ones.
            base.OnSelectedObjectsChanged();
            // Every grid property must be refreshed here; one left out keeps the previous
            // selection's value.
            SetValue(WidthProperty);
            // Width, Length and UnitSize are nullable doubles, so null can stand for no common
            // value across the selection.
            SetValue(LengthProperty);
            SetValue(UnitSizeProperty);
            // Visible and Color are registered on this class separately from the label view model,
            // so each owner keeps its own identifier.
            SetValue(VisibleProperty);
            // Color holds an IResourceColor reference, and a null default means no colour is shown
            // until the selection supplies one.
            SetValue(ColorProperty);
        }
        #endregion //UpdateValues and SetValues

        #region Dependency Properties

        #region Width

        /// <summary>
        /// Identifies the Width dependency property.
        /// </summary>
        public static readonly DependencyProperty WidthProperty =
             DependencyProperty.Register("Width",
            typeof(double?), typeof(ViewModelGrid), new UIPropertyMetadata(null, OnPropertyValueChanged));

        #endregion //Width

        #region Length

        /// <summary>
        /// Identifies the Length dependency property.
        /// </summary>
        public static readonly DependencyProperty LengthProperty =
             DependencyProperty.Register("Length",
            typeof(double?), typeof(ViewModelGrid), new UIPropertyMetadata(null, OnPropertyValueChanged));

        #endregion //Length

        #region UnitSize

        /// <summary>
        /// Identifies the UnitSize dependency property.
        /// </summary>
        public static readonly DependencyProperty UnitSizeProperty =
             DependencyProperty.Register("UnitSize",
            typeof(double?), typeof(ViewModelGrid), new UIPropertyMetadata(null, OnPropertyValueChanged));

        #endregion //UnitSize

        #region Visible
        /// <summary>
        /// Identifies the Visible dependency property.
        /// </summary>
        public static readonly DependencyProperty VisibleProperty =
             DependencyProperty.Register("Visible",
            typeof(bool?), typeof(ViewModelGrid), new UIPropertyMetadata(null, OnPropertyValueChanged));

        #endregion //Visible

        #region Color

        /// <summary>
        /// Identifies the Color dependency property.
        /// </summary>
        public static readonly DependencyProperty ColorProperty =
             DependencyProperty.Register("Color",
            typeof(IResourceColor), typeof(ViewModelGrid), new UIPropertyMetadata(null, OnPropertyValueChanged));

        #endregion //Color

        #endregion //Dependency Properties
    }
}
