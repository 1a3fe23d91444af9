/*
 * View model behind the tag property editor. It exposes each tag setting as a WPF dependency
 * property so that the view can bind to it. Every property registers the same
 * OnPropertyValueChanged callback. When the selection changes, OnSelectedObjectsChanged first lets
 * the base class react. It then sets Project from the editor and passes each remaining property
 * through the base class's one-argument SetValue in a fixed order.
 */
using FENRATRA.Talnedor;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Security.Permissions;
using System.Windows;

namespace FENRATRA.Talnedor.UI.WPF
{
  /// <summary>
  /// Adds no state of its own beyond the static dependency property registrations. All editor and
  /// selection handling lives in ViewModelBaseEntity.
  /// </summary>
  public class ViewModelTag : ViewModelBaseEntity
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ViewModelTag"/> class.
    /// </summary>
    public ViewModelTag(ISym3BaseEditor editor) : base(editor)
    {
    }

    /// <summary>
    /// Runs whenever the set of selected objects changes, re-populating every property listed
    /// below.
    /// </summary>
    protected override void OnSelectedObjectsChanged()
    {
      // The base class is called first, so its own handling of the new selection happens before
      // any property here is set.
      base.OnSelectedObjectsChanged();

      // Project is not populated through the one-argument SetValue. It comes directly from the
      // editor and is cleared to null when there is no editor.
      if (Editor != null)
      {
        SetValue(ProjectProperty, Editor.Project);
      }
      else
      {
        SetValue(ProjectProperty, null);
      }

      // Every property that should follow the selection must appear in this list. A newly
      // registered property that is left out keeps its previous value when the selection changes.
      SetValue(DataSourceProperty);
      SetValue(AddressProperty);
      SetValue(DataTypeProperty);
      SetValue(UpdateRateProperty);
      SetValue(SimulateTagProperty);
      SetValue(IsPrimaryBitWordTagProperty);
      SetValue(IsSecondaryBitWordTagProperty);
      SetValue(SecondaryBitWordTagsProperty);
      SetValue(SimulateTagReadOnlyProperty);
      SetValue(CurrentValueProperty);
      SetValue(OverrideValueProperty);
      SetValue(CurrentQualityProperty);
      SetValue(OverrideTagProperty);
      SetValue(IsEnabledProperty);
      SetValue(EquipmentProperty);
      SetValue(EquipmentNameProperty);
      SetValue(EquipmentTypeProperty);
      SetValue(EquipmentPropertyNameProperty);
      SetValue(ScriptHandlerProperty);
      SetValue(EquipmentIOTypeProperty);
      SetValue(InvertedLogicProperty);
      SetValue(CommentProperty);
      SetValue(SupportsSimulateTagProperty);
      SetValue(SupportsUpdateRateProperty);
      SetValue(IsBitWordTagProperty);
      SetValue(ShowTagInGridProperty);

      // These last three properties are set after all the others, following the same one-argument
      // SetValue call.
      SetValue(OperatorBitwordIOTypeProperty);
      SetValue(IsOperatorPrimaryBitwordProperty);
      SetValue(OverrideValueEnabledProperty);
    }


    /// <summary>
    /// The registered name string is what XAML bindings resolve against, so renaming it breaks any
    /// binding that uses the old name. Registering the same name twice for this owner type throws
    /// at type initialisation.
    /// </summary>
    public static readonly DependencyProperty DataSourceProperty =
      DependencyProperty.Register("DataSource",
      typeof(IDataSource), typeof(ViewModelTag),
      new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));

    public static readonly DependencyProperty AddressProperty =
      DependencyProperty.Register("Address",
      typeof(string), typeof(ViewModelTag),
      new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));

    /// <summary>
    /// Nullable value types such as TagDataType? and bool? let these properties hold null, which is
    /// also their registered default.
    /// </summary>
    public static readonly DependencyProperty DataTypeProperty =
      DependencyProperty.Register("DataType",
      typeof(TagDataType?), typeof(ViewModelTag),
      new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));

    /// <summary>
    /// Stores the update rate as a nullable int, with null as its default like the other nullable
    /// properties.
    /// </summary>
    public static readonly DependencyProperty UpdateRateProperty =
      DependencyProperty.Register("UpdateRate",
      typeof(System.Nullable<int>), typeof(ViewModelTag),
      new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));

    public static readonly DependencyProperty SimulateTagProperty =
      DependencyProperty.Register("SimulateTag",
      typeof(bool?), typeof(ViewModelTag),
      new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));

    public static readonly DependencyProperty IsPrimaryBitWordTagProperty =
      DependencyProperty.Register("IsPrimaryBitWordTag",
      typeof(bool?), typeof(ViewModelTag),
      new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));

    public static readonly DependencyProperty IsSecondaryBitWordTagProperty =
      DependencyProperty.Register("IsSecondaryBitWordTag",
      typeof(bool?), typeof(ViewModelTag),
      new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));

    /// <summary>
    /// IsBitWordTag defaults to false rather than null, unlike the other bool? properties.
    /// IsOperatorPrimaryBitword, registered next, does the same.
    /// </summary>
    public static readonly DependencyProperty IsBitWordTagProperty =
      DependencyProperty.Register("IsBitWordTag",
      typeof(bool?), typeof(ViewModelTag),
      new UIPropertyMetadata(false, new PropertyChangedCallback(OnPropertyValueChanged)));

    public static readonly DependencyProperty IsOperatorPrimaryBitwordProperty =
      DependencyProperty.Register("IsOperatorPrimaryBitword",
      typeof(bool?), typeof(ViewModelTag),
      new UIPropertyMetadata(false, new PropertyChangedCallback(OnPropertyValueChanged)));

    /// <summary>
    /// The property holds the ObservableCollection instance itself. Changes inside the collection
    /// do not pass through OnPropertyValueChanged; only replacing the whole collection does.
    /// </summary>
    public static readonly DependencyProperty SecondaryBitWordTagsProperty =
      DependencyProperty.Register("SecondaryBitWordTags",
      typeof(ObservableCollection<ITag>), typeof(ViewModelTag),
      new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));

    public static readonly DependencyProperty SimulateTagReadOnlyProperty =
      DependencyProperty.Register("SimulateTagReadOnly",
      typeof(bool?), typeof(ViewModelTag),
      new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));

    /// <summary>
    /// The only plain bool property, so it can never be null and defaults to false.
    /// </summary>
    public static readonly DependencyProperty ShowTagInGridProperty =
      DependencyProperty.Register("ShowTagInGrid",
      typeof(bool), typeof(ViewModelTag),
      new UIPropertyMetadata(false, new PropertyChangedCallback(OnPropertyValueChanged)));

    /// <summary>
    /// Set explicitly in OnSelectedObjectsChanged from Editor.Project instead of through the
    /// one-argument SetValue.
    /// </summary>
    public static readonly DependencyProperty ProjectProperty =
      DependencyProperty.Register("Project",
      typeof(ISym3Project), typeof(ViewModelTag),
      new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));

    public static readonly DependencyProperty CurrentValueProperty =
      DependencyProperty.Register("CurrentValue",
      typeof(string), typeof(ViewModelTag),
      new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));

    /// <summary>
    /// OverrideValue, CurrentValue and CurrentQuality are all held as strings whatever the tag's
    /// data type.
    /// </summary>
    public static readonly DependencyProperty OverrideValueProperty =
      DependencyProperty.Register("OverrideValue",
      typeof(string), typeof(ViewModelTag),
      new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));

    public static readonly DependencyProperty CurrentQualityProperty =
      DependencyProperty.Register("CurrentQuality",
      typeof(string), typeof(ViewModelTag),
      new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));

    public static readonly DependencyProperty OverrideTagProperty =
      DependencyProperty.Register("OverrideTag",
      typeof(bool?), typeof(ViewModelTag),
      new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));

    #region Integration Properties...


    /// <summary>
    /// The field name has no "Property" suffix, but the registered name is "EquipmentProperty", and
    /// bindings must use that name.
    /// </summary>
    public static readonly DependencyProperty EquipmentProperty =
      DependencyProperty.Register("EquipmentProperty",
      typeof(ITagEquipmentProperty), typeof(ViewModelTag),
      new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));

    public static readonly DependencyProperty EquipmentNameProperty =
      DependencyProperty.Register("EquipmentName",
      typeof(string), typeof(ViewModelTag),
      new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));

    public static readonly DependencyProperty EquipmentTypeProperty =
      DependencyProperty.Register("EquipmentType",
      typeof(string), typeof(ViewModelTag),
      new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));

    public static readonly DependencyProperty EquipmentPropertyNameProperty =
      DependencyProperty.Register("EquipmentPropertyName",
      typeof(string), typeof(ViewModelTag),
      new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));

    public static readonly DependencyProperty ScriptHandlerProperty =
      DependencyProperty.Register("ScriptHandler",
      typeof(string), typeof(ViewModelTag),
      new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));

    /// <summary>
    /// Nullable enum, so null is a valid default alongside the enum's own values.
    /// </summary>
    public static readonly DependencyProperty EquipmentIOTypeProperty =
      DependencyProperty.Register("EquipmentIOType",
      typeof(TagEquipmentIOType?), typeof(ViewModelTag),
      new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));

    public static readonly DependencyProperty InvertedLogicProperty =
      DependencyProperty.Register("InvertedLogic",
      typeof(bool?), typeof(ViewModelTag),
      new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));

    public static readonly DependencyProperty CommentProperty =
      DependencyProperty.Register("Comment",
      typeof(string), typeof(ViewModelTag),
      new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));

    public static readonly DependencyProperty IsEnabledProperty =
      DependencyProperty.Register("IsEnabled",
      typeof(bool?), typeof(ViewModelTag),
      new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));

    public static readonly DependencyProperty SupportsSimulateTagProperty =
      DependencyProperty.Register("SupportsSimulateTag",
      typeof(bool?), typeof(ViewModelTag),
      new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));

    public static readonly DependencyProperty SupportsUpdateRateProperty =
      DependencyProperty.Register("SupportsUpdateRate",
      typeof(bool?), typeof(ViewModelTag),
      new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));

    /// <summary>
    /// The default must be an OperatorTagIOType value, because WPF rejects a default of the wrong
    /// type when registering the property; None is used.
    /// </summary>
    public static readonly DependencyProperty OperatorBitwordIOTypeProperty =
      DependencyProperty.Register("OperatorBitwordIOType",
      typeof(OperatorTagIOType), typeof(ViewModelTag),
      new UIPropertyMetadata(OperatorTagIOType.None, new PropertyChangedCallback(OnPropertyValueChanged)));

    /// <summary>
    /// Registered last, and set last in OnSelectedObjectsChanged.
    /// </summary>
    public static readonly DependencyProperty OverrideValueEnabledProperty =
      DependencyProperty.Register("OverrideValueEnabled",
      typeof(bool?), typeof(ViewModelTag),
      new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));


    #endregion
  }
}
