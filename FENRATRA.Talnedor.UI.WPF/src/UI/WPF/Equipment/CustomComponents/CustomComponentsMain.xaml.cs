/*
 * Builds, in code, a grid of controls for the first selected custom equipment component: one row
 * per part with a name label, a color editor and a visibility checkbox, plus an "All Parts" row
 * that edits the component's own color and visibility. The constructor sets a
 * ViewModelCustomComponent as DataContext and listens to its selection-changed and
 * selection-cleared events. On a selection change the control stops watching the previous
 * component's Parts collection, rebuilds the grid, and then watches the new component's Parts, so
 * any change to the parts rebuilds the grid again. previousComponent holds the one component being
 * watched, and nbRow counts rows during a rebuild. A color change in the "All Parts" editor also
 * triggers a full rebuild.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using Grid = System.Windows.Controls.Grid;
using System.Windows.Data;
using System.Windows.Media;
using FENRATRA.Talnedor.UI.WPF.Main;
using FENRATRA.Talnedor.Equipment;
using System.Windows.Interop;
using FENRATRA.Talnedor.UI.WPF.Shared;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.CustomComponents
{
    /// <summary>
    /// Interaction logic for CustomComponentsMain.xaml
    /// </summary>
    public partial class CustomComponentsMain : UserControlBase
    {
        #region Attributes

        /// <summary>
        /// Looked up once in the constructor from resourceDefaultDictionary and applied to every
        /// control generated during a rebuild.
        /// </summary>
        private Style textBlockStyle;
        private Style styleResourceColorEditor;
        private Style styleCheckBox;
        private IValueConverter colorLookup;
        private IValueConverter winFormColorConverter;

        /// <summary>
        /// The single "All Parts" color editor. It is never recreated, so PopulateParts removes its
        /// CurrentColorChanged handler before AddAllPart adds it again, which keeps exactly one
        /// handler attached across rebuilds.
        /// </summary>
        private ResourceColorEditor col = new ResourceColorEditor();

        /// <summary>
        /// Component whose Parts collection has Parts_CollectionChanged attached, or null when none
        /// is watched.
        /// </summary>
        private IMyEquipmentInstanceFromShape previousComponent = null;
        /// <summary>
        /// Row index for the next part's controls. It is reset to 0 on each rebuild and ends equal
        /// to the number of parts, which AddAllPart then uses as its row. With 3 parts, the parts
        /// take rows 0, 1 and 2, and the "All Parts" controls get Grid.Row 3 in subGrid.
        /// </summary>
        private int nbRow = 0;
        #endregion

        public CustomComponentsMain(ISym3BaseEditor editor)
        {
            // Must run first, because UpdateUIText and the resource lookups below use elements and
            // the dictionary that the XAML creates.
            this.InitializeComponent();
            UpdateUIText();
            textBlockStyle = (Style)this.resourceDefaultDictionary["styleTextBlock"];
            styleResourceColorEditor = (Style)this.resourceDefaultDictionary["styleResourceColorEditor"];
            styleCheckBox = (Style)this.resourceDefaultDictionary["styleCheckBox"];
            colorLookup = (IValueConverter)this.resourceDefaultDictionary["IResourceColorLookup"];
            winFormColorConverter = (IValueConverter)this.resourceDefaultDictionary["WinFormColorConverter"];

            // Detaches the handlers from any view model that is already set, so it no longer calls
            // into this control once it is replaced.
            if (this.DataContext != null)
            {
                (this.DataContext as ViewModelCustomComponent).OnSelectionChanged -= DataContext_OnSelectionChanged;
                (this.DataContext as ViewModelCustomComponent).OnSelectionCleared -= DataContext_OnSelectionCleared;
            }
            // The new view model receives the editor and raises the two selection events that
            // drive every grid rebuild.
            this.DataContext = new ViewModelCustomComponent(editor);

            (this.DataContext as ViewModelCustomComponent).OnSelectionChanged += DataContext_OnSelectionChanged;
            (this.DataContext as ViewModelCustomComponent).OnSelectionCleared += DataContext_OnSelectionCleared;
        }

        private void UpdateUIText()
        {
            expanderGeometry.Header = LanguageService.Instance["StringGeometry"];
            expanderVisual.Header = LanguageService.Instance["StringVisual"];
            expUDP.Header = LanguageService.Instance["StringUserProperties"];
        }

  
        /// <summary>
        /// Forgets the watched component when the project is detached, then returns the base
        /// result.
        /// </summary>
        public override bool DetachProject()
        {
            previousComponent = null;

            return base.DetachProject();
        }

        /// <summary>
        /// Order matters: unsubscribe from the old component, rebuild, then subscribe to the new
        /// one. PopulateParts reads FirstObject on its own; the check below only decides whether
        /// there is a Parts collection to watch.
        /// </summary>
        private void DataContext_OnSelectionChanged()
        {
            if (this.DataContext == null)
                return;

            //Remove previous event
            if (previousComponent != null)
            {
                // Removing the handler first stops a deselected component from rebuilding this
                // grid. It also keeps a reselected component from getting the handler twice.
                previousComponent.Parts.CollectionChanged -= Parts_CollectionChanged;
            }

            //Fill part UI
            PopulateParts();

            IMyEquipmentInstanceFromShape tmpCp = (this.DataContext as ViewModelCustomComponent).FirstObject as IMyEquipmentInstanceFromShape;

            if (tmpCp == null)
                return;

            previousComponent = tmpCp;

            //Monitor collection changement
            tmpCp.Parts.CollectionChanged += Parts_CollectionChanged;
        }

        /// <summary>
        /// Only stops watching the component; the grid contents are left as they are.
        /// </summary>
        private void DataContext_OnSelectionCleared()
        {
            //Remove previous event
            if (previousComponent != null)
            {
                previousComponent.Parts.CollectionChanged -= Parts_CollectionChanged;
            }
            previousComponent = null;
        }

        /// <summary>
        /// Any kind of change to Parts rebuilds the whole grid; the event arguments are not
        /// inspected.
        /// </summary>
        private void Parts_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            PopulateParts();
        }

        /// <summary>
        /// Clears both grids, the row definitions and nbRow first, so an early return leaves an
        /// empty grid. It returns early when there is no view model, the selection is null or
        /// empty, or the first object is not an IMyEquipmentInstanceFromShape.
        /// </summary>
        private void PopulateParts()
        {
            if (this.DataContext == null)
                return;


            ViewModelCustomComponent vm = this.DataContext as ViewModelCustomComponent;

            if (vm == null)
                return;

            //Clear all previous parts
            partVisual.mainGrid.Children.Clear();
            partVisual.subGrid.Children.Clear();
            // Only mainGrid gets row definitions; AddPart adds one for each part.
            partVisual.mainGrid.RowDefinitions.Clear();
            nbRow = 0;

            if (vm.SelectedEntities == null)
                return;

            if (vm.SelectedEntities.Count == 0)
                return;

            // Only the first selected object drives the rows, even when several are selected.
            IMyEquipmentInstanceFromShape comp = vm.FirstObject as IMyEquipmentInstanceFromShape;

            if (comp == null)
                return;

            //Parts
            foreach (IUserEquipmentPart part in comp.Parts)
            {
                AddPart(part);
            }

            // Without this, every rebuild would add another handler, and a single color change
            // would trigger that many rebuilds.
            if (col != null)
                col.CurrentColorChanged -= Col_CurrentColorChanged;

            AddAllPart(comp);
        }

        /// <summary>
        /// Adds a row definition, places three controls in columns 0 to 2 of row nbRow, and only
        /// then increments nbRow.
        /// </summary>
        private void AddPart(IUserEquipmentPart part)
        {
            if (part == null)
                return;


            //Create a row definition
            RowDefinition rowAdd = new RowDefinition();
            partVisual.mainGrid.RowDefinitions.Add(rowAdd);

            // All three helpers read nbRow before the increment below, so they land in the same
            // row.
            AddModelPartName(ref part);
            AddModelPartColor(ref part);
            AddModelPartVisible(ref part);

            nbRow++;
        }

        private void AddModelPartName(ref IUserEquipmentPart part)
        {
            TextBlock tb = new TextBlock();
            tb.Style = this.textBlockStyle;

            // One-way: the name is only displayed.
            Binding bText = new Binding("Name");
            bText.Source = part;
            bText.Mode = BindingMode.OneWay;

            tb.SetBinding(TextBlock.TextProperty, bText);

            //Row/columns Attachements
            tb.SetValue(Grid.RowProperty, this.nbRow);
            tb.SetValue(Grid.ColumnProperty, 0);

            partVisual.mainGrid.Children.Add(tb);
        }

        private void AddModelPartColor(ref IUserEquipmentPart part)
        {
            if (part == null)
                return;

            ViewModelCustomComponent vm = this.DataContext as ViewModelCustomComponent;

            if (vm == null)
                return;

            if (vm.SelectedEntities == null)
                return;

            // A new editor is created for each part. It shares this control's DataContext, and
            // Init is called before its bindings are set.
            ResourceColorEditor resColorEditor = new ResourceColorEditor();
            resColorEditor.DataContext = this.DataContext;
            resColorEditor.Style = this.styleResourceColorEditor;
            resColorEditor.Init();

            // Two-way binding, so colorLookup, given the project as its parameter, converts
            // between the part's ColorId and the editor's CurrentColor in both directions.
            Binding bColorId = new Binding("ColorId");
            bColorId.Source = part;
            bColorId.Mode = BindingMode.TwoWay;
            bColorId.Converter = this.colorLookup;
            bColorId.ConverterParameter = this.BaseProject;

            // The part's DefaultColor is shown one-way through the WinForms color converter.
            Binding bDefaultColor = new Binding("DefaultColor");
            bDefaultColor.Source = part;
            bDefaultColor.Mode = BindingMode.OneWay;
            bDefaultColor.Converter = this.winFormColorConverter;

            resColorEditor.SetBinding(ResourceColorEditor.CurrentColorProperty, bColorId);
            resColorEditor.SetBinding(ResourceColorEditor.DefaultColorProperty, bDefaultColor);

            //Row/column attachement
            resColorEditor.SetValue(Grid.RowProperty, this.nbRow);
            resColorEditor.SetValue(Grid.ColumnProperty, 1);

            partVisual.mainGrid.Children.Add(resColorEditor);
        }

        /// <summary>
        /// The checkbox is bound two-way, so toggling it writes straight to the part's Visible.
        /// </summary>
        private void AddModelPartVisible(ref IUserEquipmentPart part)
        {
            if (part == null)
                return;

            CheckBox cb = new CheckBox();
            cb.Style = this.styleCheckBox;
            cb.Content = LanguageService.Instance["StringVisible"];

            Binding bVisible = new Binding("Visible");
            bVisible.Source = part;
            bVisible.Mode = BindingMode.TwoWay;

            cb.SetBinding(CheckBox.IsCheckedProperty, bVisible);

            //Row/column attachement
            cb.SetValue(Grid.RowProperty, this.nbRow);
            cb.SetValue(Grid.ColumnProperty, 2);

            partVisual.mainGrid.Children.Add(cb);
        }


        /// <summary>
        /// The row is placed in subGrid rather than mainGrid. Its bindings point at the component
        /// itself, not at a part, and it uses the same column layout of 0 to 2 as the part rows.
        /// </summary>
        private void AddAllPart(IMyEquipmentInstanceFromShape comp)
        {
            TextBlock tb = new TextBlock();
            tb.Style = this.textBlockStyle;
            tb.Name = "tbAllParts";
            // A fixed literal, unlike the LanguageService strings used for the other labels.
            tb.Text = "All Parts";

            //Row/column attachement
            tb.SetValue(Grid.RowProperty, this.nbRow);
            tb.SetValue(Grid.ColumnProperty, 0);

            partVisual.subGrid.Children.Add(tb);

            // The same col instance is restyled and Init is called again on every rebuild.
            col.DataContext = this.DataContext;
            col.Style = this.styleResourceColorEditor;
            col.Name = "colorEditor";
            col.Init();

            Binding bColor = new Binding("Color");
            bColor.Source = comp;
            bColor.Mode = BindingMode.TwoWay;

            // Has no Source, so it resolves against col's DataContext, the view model set just
            // above.
            Binding bSelectedEntities = new Binding("SelectedEntities");

            col.SetBinding(ResourceColorEditor.CurrentColorProperty, bColor);
            col.SetBinding(ResourceColorEditor.SelectedEntitiesProperty, bSelectedEntities);

            //Row/column attachement
            col.SetValue(Grid.RowProperty, this.nbRow);
            col.SetValue(Grid.ColumnProperty, 1);

            partVisual.subGrid.Children.Add(col);

            CheckBox cb = new CheckBox();
            cb.Style = this.styleCheckBox;
            cb.Content = LanguageService.Instance["StringVisible"];

            Binding bVisible = new Binding("Visible");
            bVisible.Source = comp;
            bVisible.Mode = BindingMode.TwoWay;

            cb.SetBinding(CheckBox.IsCheckedProperty, bVisible);

            //Row/column attachement
            cb.SetValue(Grid.RowProperty, this.nbRow);
            cb.SetValue(Grid.ColumnProperty, 2);

            partVisual.subGrid.Children.Add(cb);

            // Subscribed last, after the bindings are in place. PopulateParts removes this handler
            // before the next rebuild.
            col.CurrentColorChanged += Col_CurrentColorChanged;
        }

        /// <summary>
        /// Because col is reused, this handler stays attached to the same editor instance across
        /// rebuilds.
        /// </summary>
        private void Col_CurrentColorChanged(object sender, RoutedPropertyChangedEventArgs<IResourceColor> e)
        {
            PopulateParts();
        }
    }
}
