/*
 * Lets the user pick which animatable properties of a bindable object are bound, using a list
 * whose selection mirrors the bindings. Populate rebuilds the list from the object's type, or from
 * a template's TargetType, then calls Update to select the properties already bound. While these
 * run, lockSelection is raised so that selecting items from code does not create or remove
 * bindings. A selection made by the user adds or removes a binding by property name and raises
 * OnAdd or OnRemove with the PropertyInfo. Escape raises OnClose.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace FENRATRA.Talnedor.UI.WPF
{
    /// <summary>
    /// Interaction logic for ViewAddBinding.xaml
    /// </summary>
    public partial class ViewAddBinding : UserControl
    {
        /// <summary>
        /// While true, SelectionChanged ignores changes, so that Populate and Update can set the
        /// selection without side effects.
        /// </summary>
        private bool lockSelection = false;

        public event AnimatedPropertyEventHandler OnAdd;
        public event AnimatedPropertyEventHandler OnRemove;
        public event AnimatedPropertyEventHandler OnClose;

        /// <summary>
        /// The object whose bindings are being edited. It stays null until Populate receives a
        /// non-null object, and Add, Remove and Update do nothing until then.
        /// </summary>
        private IBindableObject BindableObject { get; set; } = null;

        public ViewAddBinding()
        {
            InitializeComponent();
        }

        /// ///////////////////////////////////////////////

        public void Populate(IBindableObject bindableObject)
        {
            if (bindableObject == null)
            {
                return;
            }
            // Passing the same instance again does not rebuild the list; call Update to resync the
            // selection instead.
            if (bindableObject == BindableObject)
            {
                return;
            }

            // The object is stored before the type is checked, so it is already in place for
            // Update and for Add and Remove.
            BindableObject   = bindableObject;
            this.DataContext = bindableObject;

            Type type = null;
            // For a template, the properties listed belong to the type it targets rather than to
            // the template object itself.
            if (bindableObject is ITemplate)
            {
                type = ((ITemplate)bindableObject).TargetType;
            }
            else
            {
                type = bindableObject.GetType();
            }

            lockSelection = true;
            listBindableProperties.Items.Clear();

            if (type == null)
            {
                return;
            }

            // The items added here are later read back as PropertyInfo in SelectionChanged, so Add
            // and Remove depend on this list holding PropertyInfo objects.
            var properties = type.AnimatableProperties();
            foreach (var p in properties)
            {
                listBindableProperties.Items.Add(p);
            }

            // Update runs while lockSelection is still true, so preselecting bound properties
            // raises no OnAdd.
            Update();

            lockSelection = false;
        }

        public void Update()
        {
            if (BindableObject == null)
            {
                return;
            }

            // Lock the selection so the additions below are not treated as user choices.
            lockSelection = true;

            foreach (var p in BindableObject.BoundProperties)
            {
                if (p.Property != null)
                {
                    // This only adds to the selection. Items that are already selected stay
                    // selected even if their property is no longer bound.
                    listBindableProperties.SelectedItems.Add(p.Property);
                }
            }

            lockSelection = false;
        }

        private void listBindableProperties_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lockSelection == true)
            {
                return;
            }
            // Each newly selected item creates a binding. A null from the as-cast would fail on
            // property.Name inside Add.
            foreach (var item in e.AddedItems)
            {
                Add(item as PropertyInfo);
            }
            foreach (var item in e.RemovedItems)
            {
                Remove(item as PropertyInfo);
            }
        }

        private void listBindableProperties_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Starts at the clicked element and walks up the visual tree to the ListBoxItem that
            // contains it. Clicks that reach the root without finding one, such as on empty space,
            // are ignored.
            DependencyObject dep = (DependencyObject)e.OriginalSource;

            while ((dep != null) && !(dep is ListBoxItem))
            {
                // Traverse the visual tree

                dep = System.Windows.Media.VisualTreeHelper.GetParent(dep);

            }
            if (dep == null)
            {
                return;
            }

            var listBoxItem = (ListBoxItem)dep;
            // Releasing the mouse over a selected item clears its selection, and the
            // SelectionChanged that follows removes its binding through Remove. Marking the event
            // handled stops further handling of this click.
            if (listBoxItem.IsSelected == true)
            {
                // Allow user to UnSelect a selected item
                listBoxItem.IsSelected = !listBoxItem.IsSelected;

                e.Handled = true;
            }
        }

        private void Add(PropertyInfo property)
        {
            if (BindableObject == null)
            {
                return;
            }
            // Bindings are keyed by property name, so OnAdd is raised only after the object has
            // recorded the new binding.
            BindableObject.NewBoundProperty(property.Name);
            if (OnAdd != null)
            {
                OnAdd(property);
            }
        }

        private void Remove(PropertyInfo property)
        {
            if (BindableObject == null)
            {
                return;
            }
            // Removal is by name, just as Add creates the binding by name.
            BindableObject.RemoveBoundProperty(property.Name);
            if (OnRemove != null)
            {
                OnRemove(property);
            }
        }

        private void UserControl_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                if (OnClose != null)
                {
                    // The close event has no property to report, so it is raised with null.
                    OnClose(null);
                }


            }
        }
    }
}
