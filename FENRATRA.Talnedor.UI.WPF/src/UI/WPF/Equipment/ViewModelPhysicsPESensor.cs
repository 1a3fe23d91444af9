/*
 * Exposes a sensor's settings as 11 WPF dependency properties, and PhysicsPESensorsMain uses it as
 * its DataContext. The properties cover beam and head dimensions, Length, FreePositioning,
 * Override, Status, and the beam and indicator visibility and colors. Each is registered with a
 * null default and the OnPropertyValueChanged callback reachable from ViewModelEquipment's
 * hierarchy. On a selection change, OnSelectedObjectsChanged lets the base react first, then
 * refreshes all 11 through the base's one-argument SetValue.
 */
using System.Windows;
using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.UI.WPF.Shared;

namespace FENRATRA.Talnedor.UI.WPF.Equipment
{
    public class ViewModelPhysicsPESensor : ViewModelEquipment
    {
        public ViewModelPhysicsPESensor(ISym3BaseEditor editor) : base(editor)
        {
        }

        /// <summary>
        /// PathDistance, BeamWidth and HeadSize accept any double with no range check here, so 0 or
        /// a negative value is stored as given.
        /// </summary>
        public static readonly DependencyProperty PathDistanceProperty = DependencyProperty.Register(
          "PathDistance",
          typeof(double?),
          typeof(ViewModelPhysicsPESensor),
          new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty BeamWidthProperty = DependencyProperty.Register(
          "BeamWidth",
          typeof(double?),
          typeof(ViewModelPhysicsPESensor),
          new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty HeadSizeProperty = DependencyProperty.Register(
          "HeadSize",
          typeof(double?),
          typeof(ViewModelPhysicsPESensor),
          new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Shares the name Length with ViewModelPhysicsConveyor.LengthProperty. This is allowed
        /// because a registered name only needs to be unique per owner type, so the two remain
        /// separate properties.
        /// </summary>
        public static readonly DependencyProperty LengthProperty = DependencyProperty.Register(
          "Length",
          typeof(double?),
          typeof(ViewModelPhysicsPESensor),
          new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty FreePositioningProperty = DependencyProperty.Register(
        "FreePositioning",
        typeof(bool?),
        typeof(ViewModelPhysicsPESensor),
        new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Override and Status are bool?, so either can hold null as well as true or false, and
        /// null is the default.
        /// </summary>
        public static readonly DependencyProperty OverrideProperty = DependencyProperty.Register(
         "Override",
         typeof(bool?),
         typeof(ViewModelPhysicsPESensor),
         new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty StatusProperty = DependencyProperty.Register(
          "Status",
          typeof(bool?),
          typeof(ViewModelPhysicsPESensor),
          new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty BeamVisibleProperty = DependencyProperty.Register(
        "BeamVisible",
        typeof(bool?),
        typeof(ViewModelPhysicsPESensor),
        new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// BeamColor and IndicatorsColor accept an IResourceColor or null; WPF rejects a value of
        /// any other type when it is set.
        /// </summary>
        public static readonly DependencyProperty BeamColorProperty = DependencyProperty.Register(
            "BeamColor",
            typeof(IResourceColor),
            typeof(ViewModelPhysicsPESensor),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty IndicatorsVisibleProperty = DependencyProperty.Register(
        "IndicatorsVisible",
        typeof(bool?),
        typeof(ViewModelPhysicsPESensor),
        new UIPropertyMetadata(null, OnPropertyValueChanged));


        public static readonly DependencyProperty IndicatorsColorProperty = DependencyProperty.Register(
            "IndicatorsColor",
            typeof(IResourceColor),
            typeof(ViewModelPhysicsPESensor),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Each of the 11 registered properties is listed exactly once below. A property added
        /// above but left out of this list is not refreshed by this method when the selection
        /// changes.
        /// </summary>
        protected override void OnSelectedObjectsChanged()
        {
            // The base runs first, so its own selection handling is finished before these values
            // are set.
            base.OnSelectedObjectsChanged();

            this.SetValue(ViewModelPhysicsPESensor.PathDistanceProperty);
            this.SetValue(ViewModelPhysicsPESensor.BeamWidthProperty);
            this.SetValue(ViewModelPhysicsPESensor.HeadSizeProperty);
            this.SetValue(ViewModelPhysicsPESensor.LengthProperty);
            this.SetValue(ViewModelPhysicsPESensor.FreePositioningProperty);
            this.SetValue(ViewModelPhysicsPESensor.OverrideProperty);
            this.SetValue(ViewModelPhysicsPESensor.StatusProperty);
            this.SetValue(ViewModelPhysicsPESensor.BeamVisibleProperty);
            this.SetValue(ViewModelPhysicsPESensor.BeamColorProperty);
            this.SetValue(ViewModelPhysicsPESensor.IndicatorsVisibleProperty);
            this.SetValue(ViewModelPhysicsPESensor.IndicatorsColorProperty);
        }
    }
}
