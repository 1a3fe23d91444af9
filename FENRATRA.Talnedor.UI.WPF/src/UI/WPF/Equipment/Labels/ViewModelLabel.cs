using System;
using System.Windows;
using FENRATRA.Talnedor.Equipment;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Labels
{
    /// <summary>
    /// Provides properties and commands for the Label Equipment
    /// </summary>
    public class ViewModelLabel : ViewModelEquipment
    {
        #region Constructors

        /// <summary>
        /// Creates a new valid ViewModelLabel using the given editor
        /// </summary>
        /// <param name="editor">The editor the view model works with</param>
        public ViewModelLabel(ISym3BaseEditor editor)
          : base(editor) { }

        #endregion //Constructors

        #region UpdateValues and SetValues
        /// <summary>
        /// Called when SelectedObject is set.
        /// Updates the values of all avaialble properties
        /// </summary>
        protected override void OnSelectedObjectsChanged()
        {
            // The base call runs first so the selection is in place before each property below is
            // read back from it.
            base.OnSelectedObjectsChanged();
            // Each SetValue refreshes one property from the selected objects; a property added to
            // this class must also be listed here or it will keep a stale value when the selection
            // changes.
            SetValue(CharacterHeightProperty);
            SetValue(TextProperty);
            // Visible is a nullable bool, so null can stand for no single value across the
            // selection rather than false.
            SetValue(VisibleProperty);
            SetValue(ColorProperty);
        }
        #endregion //UpdateValues and SetValues

        #region Dependency Properties

        #region CharacterHeight

        /// <summary>
        /// Identifies the CharacterHeight dependency property.
        /// </summary>
        public static readonly DependencyProperty CharacterHeightProperty =
             DependencyProperty.Register("CharacterHeight",
            typeof(double?), typeof(ViewModelLabel), new UIPropertyMetadata(null, OnPropertyValueChanged));


        #endregion //CharacterHeight

        #region Text
        /// <summary>
        /// Identifies the Text dependency property.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
             DependencyProperty.Register("Text",
            typeof(String), typeof(ViewModelLabel), new UIPropertyMetadata(null, OnPropertyValueChanged));
        #endregion //Text

        #region Visible
        /// <summary>
        /// Identifies the Visible dependency property.
        /// </summary>
        public static readonly DependencyProperty VisibleProperty =
             DependencyProperty.Register("Visible",
            typeof(bool?), typeof(ViewModelLabel), new UIPropertyMetadata(null, OnPropertyValueChanged));

        #endregion //Visible

        #region Color

        /// <summary>
        /// Identifies the Color dependency property.
        /// </summary>
        public static readonly DependencyProperty ColorProperty =
             DependencyProperty.Register("Color",
            typeof(IResourceColor), typeof(ViewModelLabel), new UIPropertyMetadata(null, OnPropertyValueChanged));

        #endregion //Color
        #endregion //Dependency Properties
    }
}
