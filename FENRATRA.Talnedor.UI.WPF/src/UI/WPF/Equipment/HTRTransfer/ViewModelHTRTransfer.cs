/*
 * View model behind the transfer editor panels, holding one dependency property per editable
 * setting, grouped as connections, geometry and visuals. Every property is registered with a null
 * default and ViewModelBaseEntity.OnPropertyValueChanged as its change callback, so any change to
 * one of these values is reported to that shared handler. When the selection changes,
 * OnSelectedObjectsChanged lets the base class react first and then calls the inherited
 * single-argument SetValue helper once for each property declared here.
 */
using FENRATRA.Talnedor.UI.WPF.Controls;
using System.Windows;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.HTRTransfer
{
  /// <summary>
  /// Adds no fields of its own: the editor goes straight to the ViewModelEquipment constructor, and
  /// all state lives in the static dependency properties below.
  /// </summary>
  public class ViewModelHTRTransfer : ViewModelEquipment
  {
    public ViewModelHTRTransfer(ISym3BaseEditor editor)
      : base(editor)
    {
    }

    /// <summary>
    /// The base override runs first, then SetValue is called for all 22 properties registered in
    /// this class, in panel order. A property added to the region below must also get a call here,
    /// or this refresh leaves it out.
    /// </summary>
    protected override void OnSelectedObjectsChanged()
    {
      base.OnSelectedObjectsChanged();
      //Connections
      SetValue(SourceProperty);
      SetValue(StraightDestinationProperty);
      SetValue(RightDestinationProperty);
      SetValue(LeftDestinationProperty);

      SetValue(StraightConveyorProperty);
      SetValue(StraightPESensorProperty);
      SetValue(TransferConveyorProperty);
      SetValue(DivertRuleProperty);
      SetValue(PESensorProperty);

      //Geometry
      SetValue(WidthProperty);
      SetValue(HeightProperty);
      SetValue(LengthProperty);

      //Visuals
      SetValue(TransferRightProperty);
      SetValue(TransferLeftProperty);
      SetValue(TransferUpProperty);

      SetValue(SurfaceVisibleProperty);
      SetValue(BaseVisibleProperty);
      SetValue(LineVisibleProperty);

      SetValue(LineWidthProperty);

      SetValue(SurfaceColorProperty);
      SetValue(BaseColorProperty);
      SetValue(LineColorProperty);
    }

    #region properties
    /// <summary>
    /// Source is a reference to an IBaseEquipment rather than a name, and it stays null until a
    /// value is set.
    /// </summary>
    public static readonly DependencyProperty SourceProperty =
      DependencyProperty.Register("Source",
                                  typeof(IBaseEquipment),
                                  typeof(ViewModelHTRTransfer),
                                  new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

    /// <summary>
    /// StraightDestination has the same shape as Source: an IBaseEquipment with a null default.
    /// </summary>
    public static readonly DependencyProperty StraightDestinationProperty =
      DependencyProperty.Register("StraightDestination",
                                  typeof(IBaseEquipment),
                                  typeof(ViewModelHTRTransfer),
                                  new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

    /// <summary>
    /// The order of registration does not matter; each field stands on its own and is refreshed by
    /// name in OnSelectedObjectsChanged.
    /// </summary>
    public static readonly DependencyProperty RightDestinationProperty =
        DependencyProperty.Register("RightDestination",
                                    typeof(IBaseEquipment),
                                    typeof(ViewModelHTRTransfer),
                                    new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

    /// <summary>
    /// StraightConveyor, StraightPESensor, TransferConveyor and PESensor are plain strings, unlike
    /// the equipment-typed endpoints, so they hold text, not object references.
    /// </summary>
    public static readonly DependencyProperty StraightConveyorProperty =
      DependencyProperty.Register("StraightConveyor",
                                  typeof(string),
                                  typeof(ViewModelHTRTransfer),
                                  new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

    public static readonly DependencyProperty StraightPESensorProperty =
          DependencyProperty.Register("StraightPESensor",
                                      typeof(string),
                                      typeof(ViewModelHTRTransfer),
                                      new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
    public static readonly DependencyProperty TransferConveyorProperty =
          DependencyProperty.Register("TransferConveyor",
                                      typeof(string),
                                      typeof(ViewModelHTRTransfer),
                                      new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

    /// <summary>
    /// DivertRule holds an IBaseEquipment like the connection endpoints, not a string like the
    /// sensor and conveyor settings.
    /// </summary>
    public static readonly DependencyProperty DivertRuleProperty =
        DependencyProperty.Register("DivertRule",
                                    typeof(IBaseEquipment),
                                    typeof(ViewModelHTRTransfer),
                                    new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

    public static readonly DependencyProperty PESensorProperty =
          DependencyProperty.Register("PESensor",
                                      typeof(string),
                                      typeof(ViewModelHTRTransfer),
                                      new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

    /// <summary>
    /// LeftDestination is registered after the sensor strings but belongs with the other endpoints
    /// and is refreshed alongside them.
    /// </summary>
    public static readonly DependencyProperty LeftDestinationProperty =
      DependencyProperty.Register("LeftDestination",
                                  typeof(IBaseEquipment),
                                  typeof(ViewModelHTRTransfer),
                                  new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

    /// <summary>
    /// The direction flags are bool? because the registered default is null; WPF checks that a
    /// default value fits the property type, so a plain bool with a null default would make
    /// Register throw.
    /// </summary>
    public static readonly DependencyProperty TransferRightProperty =
      DependencyProperty.Register("TransferRight",
                                  typeof(bool?),
                                  typeof(ViewModelHTRTransfer),
                                  new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

    public static readonly DependencyProperty TransferLeftProperty =
      DependencyProperty.Register("TransferLeft",
                                  typeof(bool?),
                                  typeof(ViewModelHTRTransfer),
                                  new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

    public static readonly DependencyProperty TransferUpProperty =
      DependencyProperty.Register("TransferUp",
                                  typeof(bool?),
                                  typeof(ViewModelHTRTransfer),
                                  new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

    /// <summary>
    /// Sizes are double? for the same reason: a null default is rejected for a non-nullable double
    /// at registration.
    /// </summary>
    public static readonly DependencyProperty HeightProperty =
     DependencyProperty.Register("Height",
                                 typeof(double?),
                                 typeof(ViewModelHTRTransfer),
                                 new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

    public static readonly DependencyProperty WidthProperty =
      DependencyProperty.Register("Width",
                                  typeof(double?),
                                  typeof(ViewModelHTRTransfer),
                                  new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

    public static readonly DependencyProperty LengthProperty =
      DependencyProperty.Register("Length",
                                  typeof(double?),
                                  typeof(ViewModelHTRTransfer),
                                  new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

    /// <summary>
    /// The three visibility switches are also bool?, so null is a valid state alongside true and
    /// false.
    /// </summary>
    public static readonly DependencyProperty SurfaceVisibleProperty =
      DependencyProperty.Register("SurfaceVisible",
                                  typeof(bool?),
                                  typeof(ViewModelHTRTransfer),
                                  new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

    public static readonly DependencyProperty BaseVisibleProperty =
      DependencyProperty.Register("BaseVisible",
                                  typeof(bool?),
                                  typeof(ViewModelHTRTransfer),
                                  new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

    public static readonly DependencyProperty LineVisibleProperty =
      DependencyProperty.Register("LineVisible",
                                  typeof(bool?),
                                  typeof(ViewModelHTRTransfer),
                                  new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

    /// <summary>
    /// LineWidth is the only numeric visual setting, and it uses double? so that its null default
    /// is accepted.
    /// </summary>
    public static readonly DependencyProperty LineWidthProperty =
     DependencyProperty.Register("LineWidth",
                                 typeof(double?),
                                 typeof(ViewModelHTRTransfer),
                                 new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

    /// <summary>
    /// The colors are IResourceColor references with a null default. Like every property here, a
    /// change goes to ViewModelBaseEntity.OnPropertyValueChanged.
    /// </summary>
    public static readonly DependencyProperty SurfaceColorProperty =
      DependencyProperty.Register("SurfaceColor",
                                  typeof(IResourceColor),
                                  typeof(ViewModelHTRTransfer),
                                  new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

    public static readonly DependencyProperty BaseColorProperty =
      DependencyProperty.Register("BaseColor",
                                  typeof(IResourceColor),
                                  typeof(ViewModelHTRTransfer),
                                  new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

    public static readonly DependencyProperty LineColorProperty =
      DependencyProperty.Register("LineColor",
                                  typeof(IResourceColor),
                                  typeof(ViewModelHTRTransfer),
                                  new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

    #endregion
  }
}
