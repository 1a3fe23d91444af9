/*
 * Holds common control settings as WPF dependency properties on a view model: position, size,
 * anchoring, docking, visibility, parent name, template, menu and project. ViewModelControl
 * registers sixteen properties. Each starts at null and reports edits through the
 * OnPropertyValueChanged callback inherited from ViewModelBaseEntity. When the selection changes,
 * OnSelectedObjectsChanged lets the base class react first. It then stores the editor's current
 * project and refreshes the other fifteen properties one by one through the base's one-argument
 * SetValue. The subclasses in the other files register further properties under their own owner
 * type and extend the same override, so their values are refreshed after these.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using FENRATRA.Talnedor.UI.WPF;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    /// <summary>
    /// Adds only property registrations and a selection override. The editor, the change callback
    /// and the SetValue overload used below all come from ViewModelBaseEntity.
    /// </summary>
    public class ViewModelControl : ViewModelBaseEntity
    {
        #region "Dependency Properties"
        /// <summary>
        /// Every registration here uses a nullable or reference type with null as its default, so a
        /// property holds null until OnSelectedObjectsChanged stores a value. WPF rejects a value
        /// whose type differs from the registered one; for example, X accepts only an int or null,
        /// not a string.
        /// </summary>
        public static readonly DependencyProperty AliasProperty =
           DependencyProperty.Register("Alias", typeof(string), typeof(ViewModelControl),
                               new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty XProperty =
           DependencyProperty.Register("X", typeof(int?), typeof(ViewModelControl),
                               new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty YProperty =
           DependencyProperty.Register("Y", typeof(int?), typeof(ViewModelControl),
                               new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty WidthProperty =
           DependencyProperty.Register("Width", typeof(int?), typeof(ViewModelControl),
                               new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty HeightProperty =
           DependencyProperty.Register("Height", typeof(int?), typeof(ViewModelControl),
                               new UIPropertyMetadata(null, OnPropertyValueChanged));
        /// <summary>
        /// AnchorStyles and DockStyle come from System.Windows.Forms, which is why that namespace
        /// is imported into this WPF view model. Anchor holds the whole flag value, while the four
        /// IsAnchor entries below are separate bool? properties; both sets are refreshed on each
        /// selection change.
        /// </summary>
        public static readonly DependencyProperty AnchorProperty =
           DependencyProperty.Register("Anchor", typeof(AnchorStyles?), typeof(ViewModelControl),
                               new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty VisibleProperty =
           DependencyProperty.Register("Visible", typeof(bool?), typeof(ViewModelControl),
                               new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty ParentNameProperty =
           DependencyProperty.Register("ParentName", typeof(string), typeof(ViewModelControl),
                               new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty DockProperty =
           DependencyProperty.Register("Dock", typeof(DockStyle?), typeof(ViewModelControl),
                               new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty IsAnchorLeftProperty =
           DependencyProperty.Register("IsAnchorLeft", typeof(bool?), typeof(ViewModelControl),
                               new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty IsAnchorTopProperty =
           DependencyProperty.Register("IsAnchorTop", typeof(bool?), typeof(ViewModelControl),
                               new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty IsAnchorRightProperty =
           DependencyProperty.Register("IsAnchorRight", typeof(bool?), typeof(ViewModelControl),
                               new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty IsAnchorBottomProperty =
           DependencyProperty.Register("IsAnchorBottom", typeof(bool?), typeof(ViewModelControl),
                               new UIPropertyMetadata(null, OnPropertyValueChanged));
        /// <summary>
        /// OperatorProject is the only property here whose value is passed in explicitly rather
        /// than through the one-argument SetValue overload.
        /// </summary>
        public static readonly DependencyProperty OperatorProjectProperty =
           DependencyProperty.Register("OperatorProject", typeof(ISym3Project), typeof(ViewModelControl),
                               new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty TemplateProperty =
           DependencyProperty.Register("Template", typeof(ITemplate), typeof(ViewModelControl),
                               new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty MenuProperty =
           DependencyProperty.Register("Menu", typeof(IResourceMenu), typeof(ViewModelControl),
                               new UIPropertyMetadata(null, OnPropertyValueChanged));
        #endregion

        #region "Constructors"
        /// <summary>
        /// The editor is handed to the base class, and the Editor member read in
        /// OnSelectedObjectsChanged is inherited from there.
        /// </summary>
        public ViewModelControl(ISym3BaseEditor editor) : base(editor)
        {
        }
        #endregion

        #region "Base Overrides"
        protected override void OnSelectedObjectsChanged()
        {
            // Base handling runs before any property is set. Subclasses call this override first
            // in turn, so the overall order is: base class, then these sixteen properties, then
            // the subclass's own.
            base.OnSelectedObjectsChanged();

            // The project is read from the editor at the moment the selection changes, so it
            // follows whatever project the editor holds then.
            SetValue(OperatorProjectProperty, Editor.Project);
            // The one-argument overload belongs to ViewModelBaseEntity and is applied to each
            // remaining property in turn. A property registered above but left out of this list
            // would keep its value from the previous selection.
            SetValue(AliasProperty);
            SetValue(XProperty);
            SetValue(YProperty);
            SetValue(WidthProperty);
            SetValue(HeightProperty);
            SetValue(AnchorProperty);
            SetValue(VisibleProperty);
            SetValue(DockProperty);
            SetValue(IsAnchorLeftProperty);
            SetValue(IsAnchorTopProperty);
            SetValue(IsAnchorRightProperty);
            SetValue(IsAnchorBottomProperty);
            SetValue(ParentNameProperty);
            SetValue(TemplateProperty);
            SetValue(MenuProperty);
        }
        #endregion
    }
}
