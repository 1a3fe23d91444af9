/*
 * Shows the parts of the selected user equipment as a grid of rows, each with the part's name, a
 * color editor and a visibility editor bound to that part. The view model raises a selection
 * event, and its handler moves a CollectionChanged subscription to the newly selected equipment's
 * Parts and rebuilds the grid. Any later change to that collection rebuilds the grid again. Rows
 * are built in code one part at a time, with nbRow as the shared row index that PopulateParts
 * resets and AddPart advances. Styles and converters are read from the resource dictionary once in
 * the constructor and reused for every row.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.UI.WPF;
using FENRATRA.Talnedor.UI.WPF.Equipment.CustomComponents;
using FENRATRA.Talnedor.UI.WPF.Shared;
using Grid = System.Windows.Controls.Grid;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
  /// ----------------------------------------------------------------------
  public partial class ViewUserEquipment : UserControlBase
  {
    /// <summary>
    /// These resources are cached by the constructor, and every generated row reuses them instead
    /// of looking them up again.
    /// </summary>
    private Style textBlockStyle;
    private Style styleResourceColorEditor;
    private Style styleVisibilityEditor;
    private IValueConverter colorLookup;
    private IValueConverter winFormColorConverter;
    /// <summary>
    /// The equipment whose Parts collection currently has Parts_CollectionChanged attached, kept so
    /// the handler can be removed when the selection moves.
    /// </summary>
    private IMyEquipmentInstanceFromShape previousComponent;
    /// <summary>
    /// Grid row index for the next part row: PopulateParts resets it to 0 and AddPart raises it
    /// after placing its three cells, so three parts fill rows 0, 1 and 2.
    /// </summary>
    private int nbRow;

    public ViewUserEquipment(ISym3BaseEditor editor)
    {
      InitializeComponent();
      // Labels are set after InitializeComponent because the named elements exist only once it has
      // run.
      this.UpdateUIText();
      this.textBlockStyle           = (Style)resourceDefaultDictionary["styleTextBlock"];
      this.styleResourceColorEditor = (Style)resourceDefaultDictionary["styleResourceColorEditor"];
      this.styleVisibilityEditor    = (Style)resourceDefaultDictionary["styleVisibilityEditor"];
      this.colorLookup              = (IValueConverter)resourceDefaultDictionary["IResourceColorLookup"];
      this.winFormColorConverter    = (IValueConverter)resourceDefaultDictionary["WinFormColorConverter"];

      //Unsubscribe if already exist
      if (this.DataContext != null)
      {
        (this.DataContext as ViewModelCustomComponent).OnSelectionChanged -= DataContext_OnSelectionChanged;
      }

      // A view model built from the editor becomes the data context, and its selection event
      // triggers the rebuild of the part grid.
      this.DataContext = new ViewModelCustomComponent(editor);
      (this.DataContext as ViewModelCustomComponent).OnSelectionChanged += DataContext_OnSelectionChanged;
    }

    /// =====================================================================
    private void UpdateUIText()
    {
      // Each header and label text is looked up by key in the shared language service.
      this.expGeneral        .Header  = LanguageService.Instance["StringGeneral"       ];
      this.tbTemplate        .Text    = LanguageService.Instance["StringTemplate"      ];
      this.tbMenu            .Text    = LanguageService.Instance["StringMenu"          ];
      this.expAdvanced       .Header  = LanguageService.Instance["StringAdvanced"      ];
      this.expUDP            .Header  = LanguageService.Instance["StringUserProperties"];
      this.expBinding        .Header  = LanguageService.Instance["StringBinding"       ];
      this.expanderGeometry  .Header  = LanguageService.Instance["StringGeometry"      ];
      this.expVisual         .Header  = LanguageService.Instance["StringVisual"        ];
      this.expSize           .Header  = LanguageService.Instance["StringSize"          ];
      this.tbScaleX          .Text    = LanguageService.Instance["StringScaleX"        ];
      this.tbScaleY          .Text    = LanguageService.Instance["StringScaleY"        ];
      this.tbScaleZ          .Text    = LanguageService.Instance["StringScaleZ"        ];
      this.tbAllParts        .Text    = LanguageService.Instance["StringAllParts"      ];
    }

    /// =====================================================================
    protected override void AfterSourceChange()
    {
      base.AfterSourceChange();
      // After the base handling, the same notification is forced onto the binding panel.
      this.partBinding.ForceAfterSourceChange();
    }

    /// =====================================================================
    public override bool DetachProject()
    {
      // Drops the reference to the last watched equipment before the base class detaches the
      // project.
      this.previousComponent = null;
      return base.DetachProject();
    }

    /// ----------------------------------------------------------------------
    /// <summary>
    /// Rebuilds the part rows for the new selection and moves the Parts subscription to the
    /// selected user equipment, as the Designer's custom component panel does.
    /// </summary>
    private void DataContext_OnSelectionChanged()
    {
      if (this.DataContext == null)
      {
        return;
      }

      // The old subscription is removed before repopulating, so a reselected component ends up
      // with one handler rather than two.
      if (this.previousComponent != null)
      {
        this.previousComponent.Parts.CollectionChanged -= Parts_CollectionChanged;
      }

      // The grid is rebuilt even when the new selection is not user equipment, which leaves it
      // empty in that case.
      this.PopulateParts();

      IMyEquipmentInstanceFromShape component = (this.DataContext as ViewModelCustomComponent).FirstObject as IMyEquipmentInstanceFromShape;
      if (component == null)
      {
        return;
      }

      // A selection is watched only when its first object is user equipment; additions and
      // removals of its parts then rebuild the grid through Parts_CollectionChanged.
      this.previousComponent = component;
      component.Parts.CollectionChanged += Parts_CollectionChanged;
    }

    private void Parts_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      // Any change to the collection rebuilds all rows rather than patching the affected one.
      this.PopulateParts();
    }

    /// ----------------------------------------------------------------------
    private void PopulateParts()
    {
      if (this.DataContext == null)
      {
        return;
      }

      ViewModelCustomComponent viewModelCustomComponent = this.DataContext as ViewModelCustomComponent;
      if (viewModelCustomComponent == null)
      {
        return;
      }

      // Children, row definitions and the row counter are cleared before any early exit, so an
      // empty or non-equipment selection shows no stale rows.
      this.mainGrid.Children.Clear();
      this.mainGrid.RowDefinitions.Clear();
      this.nbRow = 0;

      if (viewModelCustomComponent.SelectedEntities == null)
      {
        return;
      }

      if (viewModelCustomComponent.SelectedEntities.Count == 0)
      {
        return;
      }

      // Only the first selected object supplies parts; with several entities selected, the others
      // are not shown.
      IMyEquipmentInstanceFromShape userEquipment = viewModelCustomComponent.FirstObject as IMyEquipmentInstanceFromShape;
      if (userEquipment == null)
      {
        return;
      }

      foreach(IUserEquipmentPart part in userEquipment.Parts)
      {
        AddPart(userEquipment, part);
      }
    }

    /// ---------------------------------------------------------------------
    private void AddPart(IMyEquipmentInstanceFromShape userEquipment, IUserEquipmentPart part)
    {
      // A null part adds no row and leaves nbRow unchanged, so the next part takes the same row
      // index.
      if (part == null)
      {
        return;
      }

      RowDefinition rowDefenition = new RowDefinition();
      this.mainGrid.RowDefinitions.Add(rowDefenition);
      this.AddModelPartName   (userEquipment, ref part);
      this.AddModelPartColor  (userEquipment, ref part);
      this.AddModelPartVisible(userEquipment, ref part);
      this.nbRow++;
    }

    /// ---------------------------------------------------------------------
    private void AddModelPartName(IMyEquipmentInstanceFromShape userEquipment, ref IUserEquipmentPart part)
    {
      // Column 0 shows the part name through a one-way binding, so renames appear without a
      // rebuild.
      TextBlock textBlock = new TextBlock();
      textBlock.Style     = textBlockStyle;

      Binding textBinding = new Binding("Name");
      textBinding.Source  = part;
      textBinding.Mode    = BindingMode.OneWay;
      textBlock.SetBinding(TextBlock.TextProperty, textBinding);
      textBlock.SetValue(Grid.RowProperty, this.nbRow);
      textBlock.SetValue(Grid.ColumnProperty, 0);
      this.mainGrid.Children.Add(textBlock);
    }

    /// ---------------------------------------------------------------------
    private void AddModelPartColor(IMyEquipmentInstanceFromShape userEquipment, ref IUserEquipmentPart part)
    {
      if (part == null)
      {
        return;
      }

      ViewModelCustomComponent viewModelCustomComponent = this.DataContext as ViewModelCustomComponent;
      if (viewModelCustomComponent == null)
      {
        return;
      }

      if (viewModelCustomComponent.SelectedEntities == null)
      {
        return;
      }

      // The editor shares the view's data context and is initialized once its style is set.
      ResourceColorEditor myResourceColorEditor = new ResourceColorEditor();
      myResourceColorEditor.DataContext         = this.DataContext;
      myResourceColorEditor.Style               = this.styleResourceColorEditor;
      myResourceColorEditor.Init();
      
      Binding textEnabled = new Binding("IsEnabled");
      textEnabled.Source  = userEquipment;
      // Assigning Path replaces the path given to the constructor, so this binding reads the
      // equipment's Template. The converter turns it into the editor's enabled state, using a
      // parameter such as "DoorColor" for a part named "Door".
      textEnabled.Path = new PropertyPath("Template");
      textEnabled.Converter = new FENRATRA.Talnedor.UI.WPF.Converters.TemplateOverrideConverter();
      textEnabled.ConverterParameter = part.Name + "Color";
      myResourceColorEditor.SetBinding(Control.IsEnabledProperty, textEnabled);

      // The current color is bound two-way through the color lookup, which receives the base
      // project as its parameter; the default color is shown one-way through the WinForm color
      // converter.
      Binding textBinding              = new Binding("ColorId");
      textBinding.Source               = part;
      textBinding.Mode                 = BindingMode.TwoWay;
      textBinding.Converter            = this.colorLookup;
      textBinding.ConverterParameter   = this.BaseProject;

      Binding textBinding2              = new Binding("DefaultColor");
      textBinding2.Source               = part;
      textBinding2.Mode                 = BindingMode.OneWay;
      textBinding2.Converter            = this.winFormColorConverter;

      myResourceColorEditor.SetBinding(ResourceColorEditor.CurrentColorProperty, textBinding);
      myResourceColorEditor.SetBinding(ResourceColorEditor.DefaultColorProperty, textBinding2);
      myResourceColorEditor.SetValue(Grid.RowProperty, this.nbRow);
      // Column 1 holds the color editor in the part's row.
      myResourceColorEditor.SetValue(Grid.ColumnProperty, 1);
      this.mainGrid.Children.Add(myResourceColorEditor);
    }

    /// ---------------------------------------------------------------------
    private void AddModelPartVisible(IMyEquipmentInstanceFromShape userEquipment, ref IUserEquipmentPart part)
    {
      if (part == null)
      {
        return;
      }

      VisibilityEditor myVisibilityEditor = new VisibilityEditor();
      myVisibilityEditor.Style            = this.styleVisibilityEditor;

      Binding textEnabled = new Binding("IsEnabled");
      textEnabled.Source = userEquipment;
      textEnabled.Path = new PropertyPath("Template");
      textEnabled.Converter = new FENRATRA.Talnedor.UI.WPF.Converters.TemplateOverrideConverter();
      // This follows the same enabled-state pattern as the color editor, with the part name plus
      // "Visible" as the parameter.
      textEnabled.ConverterParameter = part.Name + "Visible";
      myVisibilityEditor.SetBinding(Control.IsEnabledProperty, textEnabled);

      // The two-way binding writes the editor's visibility choice straight back to the part, and
      // the editor sits in column 2.
      Binding textBinding = new Binding("Visible");
      textBinding.Source  = part;
      textBinding.Mode    = BindingMode.TwoWay;
      myVisibilityEditor.SetBinding(VisibilityEditor.VisibleProperty, textBinding);
      myVisibilityEditor.SetValue(Grid.RowProperty, this.nbRow);
      myVisibilityEditor.SetValue(Grid.ColumnProperty, 2);
      this.mainGrid.Children.Add(myVisibilityEditor);
    }

    /// =====================================================================
    private void colorEditor_CurrentColorChanged(object sender, RoutedPropertyChangedEventArgs<IResourceColor> e)
    {
      // A color change from the editor rebuilds the whole part grid.
      PopulateParts();
    }

  }
}
