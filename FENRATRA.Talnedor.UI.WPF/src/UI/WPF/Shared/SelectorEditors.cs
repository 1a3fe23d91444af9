using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace FENRATRA.Talnedor.UI.WPF.Shared
{
    /// <summary>
    /// A combo box offering "(None)" and the objects of one of the project's collections. The
    /// project comes from the DataContext's ProjectBase unless bound otherwise; a subclass names
    /// the collection and keeps the choice in its own property.
    /// </summary>
    public abstract class ProjectObjectSelector : UserControl
    {
        public static readonly DependencyProperty ProjectProperty =
            DependencyProperty.Register("Project", typeof(ISym3Project), typeof(ProjectObjectSelector),
                new UIPropertyMetadata(null, (d, e) => ((ProjectObjectSelector)d).Update()));

        private readonly ComboBox combo = new ComboBox();
        private readonly string noneItem = LanguageService.Instance["StringNone"];
        private bool locked;

        protected ProjectObjectSelector()
        {
            combo.SelectionChanged += Combo_SelectionChanged;
            Content = combo;
            SetBinding(ProjectProperty, new Binding("ProjectBase"));
        }

        public ISym3Project Project
        {
            get { return (ISym3Project)GetValue(ProjectProperty); }
            set { SetValue(ProjectProperty, value); }
        }

        /// <summary>The objects offered, from the given project.</summary>
        protected abstract IEnumerable GetObjects(ISym3Project project);

        /// <summary>The object now chosen in the subclass's property.</summary>
        protected abstract object Current { get; }

        /// <summary>Stores the object picked in the list (null for "(None)").</summary>
        protected abstract void OnPicked(object picked);

        /// <summary>Fills the list again from the project and shows the current choice.</summary>
        public void Update()
        {
            locked = true;
            var items = new ArrayList { noneItem };
            var objects = Project == null ? null : GetObjects(Project);
            if (objects != null)
            {
                items.AddRange(objects.Cast<object>().ToList());
            }
            combo.ItemsSource = items;
            locked = false;
            ShowCurrent();
        }

        public void Init()
        {
            Update();
        }

        /// <summary>Selects the current choice in the list, adding it when the list lacks it.</summary>
        protected void ShowCurrent()
        {
            locked = true;
            var current = Current;
            var items = combo.ItemsSource as ArrayList;
            if (current != null && items != null && !items.Contains(current))
            {
                items.Add(current);
                combo.ItemsSource = null;
                combo.ItemsSource = items;
            }
            combo.SelectedItem = current ?? noneItem;
            locked = false;
        }

        private void Combo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (locked || combo.SelectedItem == null) return;
            OnPicked(ReferenceEquals(combo.SelectedItem, noneItem) ? null : combo.SelectedItem);
        }

        protected static PropertyChangedCallback Refresh
        {
            get { return (d, e) => ((ProjectObjectSelector)d).ShowCurrent(); }
        }
    }

    /// <summary>
    /// A project object selector whose choice is one dependency property of type T. A subclass
    /// registers that property with RegisterChoice and passes it, the DataContext path it is bound
    /// to unless bound otherwise (null for none) and the project's collection offered.
    /// </summary>
    public abstract class ProjectObjectSelector<T> : ProjectObjectSelector where T : class
    {
        private readonly DependencyProperty choiceProperty;
        private readonly Func<ISym3Project, IEnumerable> objects;

        protected ProjectObjectSelector(DependencyProperty choiceProperty, string path, Func<ISym3Project, IEnumerable> objects)
        {
            this.choiceProperty = choiceProperty;
            this.objects = objects;
            if (path != null)
            {
                SetBinding(choiceProperty, new Binding(path));
            }
        }

        /// <summary>Registers the choice property (two-way by default; shows the choice when it changes unless told otherwise).</summary>
        protected static DependencyProperty RegisterChoice(string name, Type ownerType, PropertyChangedCallback changed = null)
        {
            return DependencyProperty.Register(name, typeof(T), ownerType,
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, changed ?? Refresh));
        }

        /// <summary>The value of the choice property.</summary>
        protected T Choice
        {
            get { return (T)GetValue(choiceProperty); }
            set { SetValue(choiceProperty, value); }
        }

        protected override IEnumerable GetObjects(ISym3Project project)
        {
            return objects(project);
        }

        protected override object Current
        {
            get { return Choice; }
        }

        protected override void OnPicked(object picked)
        {
            Choice = picked as T;
        }
    }

    /// <summary>Chooses the menu resource of the objects shown (their Menu unless bound otherwise).</summary>
    public class ResourceMenuEditor : ProjectObjectSelector<IResourceMenu>
    {
        public static readonly DependencyProperty MenuProperty = RegisterChoice("Menu", typeof(ResourceMenuEditor));

        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(ResourceMenuEditor),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty ColorConverterProperty =
            DependencyProperty.Register("ColorConverter", typeof(IValueConverter), typeof(ResourceMenuEditor));

        public ResourceMenuEditor()
            : base(MenuProperty, "Menu", project => project.Menus?.Objects)
        {
        }

        public IResourceMenu Menu
        {
            get { return Choice; }
            set { Choice = value; }
        }

        /// <summary>The entry picked in the list.</summary>
        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        /// <summary>Turns the colour ids of the menu's items into colours for display.</summary>
        public IValueConverter ColorConverter
        {
            get { return (IValueConverter)GetValue(ColorConverterProperty); }
            set { SetValue(ColorConverterProperty, value); }
        }

        protected override void OnPicked(object picked)
        {
            SelectedItem = picked;
            base.OnPicked(picked);
        }
    }

    /// <summary>Chooses a colour resource (the DataContext's Color unless bound otherwise).</summary>
    public class ResourceColorEditor : ProjectObjectSelector<IResourceColor>
    {
        public static readonly DependencyProperty CurrentColorProperty =
            RegisterChoice("CurrentColor", typeof(ResourceColorEditor), OnCurrentColorChanged);

        public static readonly RoutedEvent CurrentColorChangedEvent = EventManager.RegisterRoutedEvent(
            "CurrentColorChanged", RoutingStrategy.Direct, typeof(RoutedPropertyChangedEventHandler<IResourceColor>), typeof(ResourceColorEditor));

        public static readonly DependencyProperty DefaultColorProperty =
            DependencyProperty.Register("DefaultColor", typeof(object), typeof(ResourceColorEditor),
                new UIPropertyMetadata(null, (d, e) => ((ResourceColorEditor)d).ShowDefault()));

        public static readonly DependencyProperty SelectedEntitiesProperty =
            DependencyProperty.Register("SelectedEntities", typeof(ObservableCollection<object>), typeof(ResourceColorEditor));

        public ResourceColorEditor()
            : base(CurrentColorProperty, "Color", project => project.Colors?.Objects)
        {
        }

        public IResourceColor CurrentColor
        {
            get { return Choice; }
            set { Choice = value; }
        }

        /// <summary>Raised after CurrentColor changed.</summary>
        public event RoutedPropertyChangedEventHandler<IResourceColor> CurrentColorChanged
        {
            add { AddHandler(CurrentColorChangedEvent, value); }
            remove { RemoveHandler(CurrentColorChangedEvent, value); }
        }

        private static void OnCurrentColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var editor = (ResourceColorEditor)d;
            editor.ShowCurrent();
            editor.RaiseEvent(new RoutedPropertyChangedEventArgs<IResourceColor>((IResourceColor)e.OldValue, (IResourceColor)e.NewValue, CurrentColorChangedEvent));
        }

        /// <summary>The colour the object has when no colour resource is chosen; shown as the tooltip.</summary>
        public object DefaultColor
        {
            get { return GetValue(DefaultColorProperty); }
            set { SetValue(DefaultColorProperty, value); }
        }

        /// <summary>The objects whose colour is edited.</summary>
        public ObservableCollection<object> SelectedEntities
        {
            get { return (ObservableCollection<object>)GetValue(SelectedEntitiesProperty); }
            set { SetValue(SelectedEntitiesProperty, value); }
        }

        private void ShowDefault()
        {
            ToolTip = DefaultColor?.ToString();
        }
    }

    /// <summary>Chooses the template of the objects shown (their Template).</summary>
    public class TemplateEditor : ProjectObjectSelector<ITemplate>
    {
        public static readonly DependencyProperty CurrentTemplateProperty = RegisterChoice("CurrentTemplate", typeof(TemplateEditor));

        public TemplateEditor()
            : base(CurrentTemplateProperty, "Template", project => project.Templates?.Objects)
        {
        }

        public ITemplate CurrentTemplate
        {
            get { return Choice; }
            set { Choice = value; }
        }
    }

    /// <summary>Chooses the layer of the objects shown (their Layer).</summary>
    public class LayerEditor : ProjectObjectSelector<ILayer>
    {
        public static readonly DependencyProperty CurrentLayerProperty = RegisterChoice("CurrentLayer", typeof(LayerEditor));

        public LayerEditor()
            : base(CurrentLayerProperty, "Layer", project => project.Layers?.Objects)
        {
        }

        public ILayer CurrentLayer
        {
            get { return Choice; }
            set { Choice = value; }
        }
    }

    /// <summary>Chooses a product shape (bound by the panel that holds it).</summary>
    public class ProductShapeEditor : ProjectObjectSelector<IProductShape>
    {
        public static readonly DependencyProperty CurrentShapeProperty = RegisterChoice("CurrentShape", typeof(ProductShapeEditor));

        public ProductShapeEditor()
            : base(CurrentShapeProperty, null, project => project.ProductShapes?.Objects)
        {
        }

        public IProductShape CurrentShape
        {
            get { return Choice; }
            set { Choice = value; }
        }
    }

    /// <summary>
    /// A combo box over ItemsSource with a "(None)" entry first: picking it sets SelectedItem to
    /// null.
    /// </summary>
    public class NullItemSelectorAdapter : UserControl
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(NullItemSelectorAdapter),
                new UIPropertyMetadata(null, (d, e) => ((NullItemSelectorAdapter)d).Fill()));

        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(NullItemSelectorAdapter),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    (d, e) => ((NullItemSelectorAdapter)d).ShowSelected()));

        private readonly ComboBox combo = new ComboBox();
        private readonly CollectionContainer items = new CollectionContainer();
        private readonly string noneItem = LanguageService.Instance["StringNone"];
        private bool locked;

        public NullItemSelectorAdapter()
        {
            combo.ItemsSource = new CompositeCollection { noneItem, items };
            combo.SelectionChanged += Combo_SelectionChanged;
            Content = combo;
            ShowSelected();
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        private void Fill()
        {
            locked = true;
            items.Collection = ItemsSource;
            locked = false;
            ShowSelected();
        }

        private void ShowSelected()
        {
            locked = true;
            combo.SelectedItem = SelectedItem ?? noneItem;
            locked = false;
        }

        private void Combo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (locked || combo.SelectedItem == null) return;
            SelectedItem = ReferenceEquals(combo.SelectedItem, noneItem) ? null : combo.SelectedItem;
        }
    }
}
