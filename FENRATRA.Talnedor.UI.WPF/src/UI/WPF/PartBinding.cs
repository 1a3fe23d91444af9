/*
 * Shows and edits the bindings of the first source object, and records changes to a binding's
 * expression text as undoable edits. When the source changes, the add/remove view is filled from
 * FirstObject, and the grid lists that object's BoundProperties. A popup hosts the add/remove
 * view, and its add, remove and close events each close the popup. An expression box saves its
 * text when it gains focus. When it loses focus, it compares against that saved text, so only a
 * real change produces an undo operation holding the before and after values.
 */
using FENRATRA.Undo;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace FENRATRA.Talnedor.UI.WPF
{
    /// <summary>
    /// Add and remove bindings on a part.
    /// </summary>
    public partial class PartBinding : UserControlBase
    {
        // Undo management.
        private string _oldExpression;

        public PartBinding()
        {
            InitializeComponent();

            viewAddRemove.OnAdd += (p) => Popup1.IsOpen = false;
            viewAddRemove.OnRemove += (p) => Popup1.IsOpen = false;
            viewAddRemove.OnClose += (p) => Popup1.IsOpen = false;
        }

        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();

            // Populate gets null when FirstObject is not an IBindableObject. In that case the grid
            // below keeps its previous ItemsSource.
            if (FirstObject != null)
                viewAddRemove.Populate(FirstObject as IBindableObject);

            if (FirstObject is not IBindableObject obj)
                return;

            datagridMapping.ItemsSource = obj.BoundProperties;     
        }

        private void buttonAddRemoveBinding_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Toggles the popup, and the view is refreshed only when the popup opens.
            Popup1.IsOpen = !Popup1.IsOpen;
            if (Popup1.IsOpen)
                viewAddRemove.Update();    
        }

        private void buttonCollapseAllBinding_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ExpandCollapse(false, this);
        }

        /// <summary>
        /// This will expand all expanders in the visual tree.
        /// </summary>
        private void buttonExpandAllBinding_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ExpandCollapse(true, this);
        }

        /// <summary>
        /// Recurses into each child before checking it, so every Expander below parent, at any
        /// depth, gets the same IsExpanded value.
        /// </summary>
        private void ExpandCollapse(bool expand, Visual parent)
        {
            int count = VisualTreeHelper.GetChildrenCount(parent);

            for (int i = 0; i <= count - 1; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);

                ExpandCollapse(expand, v);

                if (v is Expander)
                    ((Expander)v).IsExpanded = expand;
            }
        }

        public void ForceAfterSourceChange()
        {
            AfterSourceChange();
        }

        private void LostFocus_Expression(object sender, System.Windows.RoutedEventArgs e)
        {
            TextBox box = sender as TextBox;

            string str = box.Text;
            if (str != _oldExpression)
            {
                // The undo id joins the property name with ".Expression", so a property named
                // Width gives "Width.Expression".
                string uid = (box.DataContext as IBoundProperty).Name + ".Expression";
                var obj = FirstObject as IBaseObject;

                // The edit is recorded only when FirstObject is an IBaseObject and an undo manager
                // instance exists.
                var entry = UndoManager.Instance;
                if (obj != null)
                {
                    // The before and after edits sit between NewOperation and Commit, so they form
                    // a single undo step.
                    entry?.NewOperation();
                    entry?.ObjectEditBefore(obj.Id, uid, MakeUndoableEdit(_oldExpression));
                    entry?.ObjectEditAfter(obj.Id, uid, MakeUndoableEdit(str));
                    entry?.Commit("Changed bound expression " + uid);
                }
            }
        }

        private void GotFocus_Expression(object sender, System.Windows.RoutedEventArgs e)
        {
            // Saved on focus so LostFocus_Expression can tell whether the text was actually
            // changed.
            _oldExpression = (sender as TextBox).Text;
        }

        private static IUndoableEdit MakeUndoableEdit(string value)
        {
            var ed = new UndoableEdit();
            ed.EditType = UndoableEditType.Expression;
            ed.PropertyValue = value;
            return ed;
        }
    }
}
