/*
 * Holds the values a PLC device editor binds to: eight dependency properties for the device's
 * type, IP address, ID, configuration, logical processor, subsystem and message-handler settings,
 * all registered with the same OnPropertyValueChanged callback. When the selection changes, the
 * base class handles the change first, then the DeviceTypes choice list is filled once from the
 * first selected object, and then each of the eight properties is refreshed through the
 * one-argument SetValue. The choice list starts with a "(None)" entry followed by the device's own
 * types.
 */
using System.Collections.Generic;
using System.Windows;
using FENRATRA.Talnedor.Interfaces;
using FENRATRA.UI;

namespace FENRATRA.Talnedor.UI.WPF.PLCs
{
    public class ViewModelPLC : ViewModelBaseEntity
    {
        #region DependencyProperties

        public static readonly DependencyProperty DeviceTypeProperty = DependencyProperty.Register(
            "DeviceType", typeof(string), typeof(ViewModelPLC), new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty IPAddressProperty = DependencyProperty.Register(
            "IPAddress", typeof(string), typeof(ViewModelPLC), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// DeviceID and, further down, UseOnMessageReceivedHandler are nullable (int? and bool?),
        /// so their default value is null rather than 0 or false.
        /// </summary>
        public static readonly DependencyProperty DeviceIDProperty = DependencyProperty.Register(
            "DeviceID", typeof(int?), typeof(ViewModelPLC), new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty ConfigDataProperty = DependencyProperty.Register(
            "ConfigData", typeof(string), typeof(ViewModelPLC), new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty LogicalProcessorProperty = DependencyProperty.Register(
            "LogicalProcessor", typeof(ILogicalProcessor), typeof(ViewModelPLC), new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty SubSystemProperty = DependencyProperty.Register(
            "SubSystem", typeof(ISubSystem), typeof(ViewModelPLC), new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty UseOnMessageReceivedHandlerProperty = DependencyProperty.Register(
            "UseOnMessageReceivedHandler", typeof(bool?), typeof(ViewModelPLC), new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty OnMessageReceivedHandlerProperty = DependencyProperty.Register(
            "OnMessageReceivedHandler", typeof(string), typeof(ViewModelPLC), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// The default list instance in the metadata is one object shared by every ViewModelPLC,
        /// so each instance assigns its own list in the constructor.
        /// </summary>
        public static readonly DependencyProperty DeviceTypesProperty = DependencyProperty.Register(
            nameof(DeviceTypes), typeof(List<object>), typeof(ViewModelPLC), new UIPropertyMetadata(new List<object>()));

        /// <summary>
        /// Set to true only after InitDeviceTypes has found a device and filled the list; it stays
        /// false while the first selected object is not an IDevice, so the fill is tried again on
        /// the next selection change.
        /// </summary>
        private bool initialized = false;

        private NullString nullString = new NullString();

        #endregion

        #region Constructor

        /// <summary>
        /// Create instance of this class.
        /// </summary>
        public ViewModelPLC(ISym3BaseEditor editor)
            :base(editor)
        {
            // InitDeviceTypes adds to this list, so it has to exist before the first selection
            // change arrives.
            DeviceTypes = new List<object>();
        }

        protected override void OnSelectedObjectsChanged()
        {
            base.OnSelectedObjectsChanged();

            // The list is filled on the first change where FirstObject is an IDevice and never
            // again, so later selections keep the type list of that first device.
            if(! initialized)
            {
                InitDeviceTypes();
            }

            // All eight bound properties are refreshed on every selection change, whether or not
            // the type list was filled on this call.
            SetValue(DeviceTypeProperty);
            SetValue(IPAddressProperty);
            SetValue(DeviceIDProperty);
            SetValue(ConfigDataProperty);
            SetValue(LogicalProcessorProperty);
            SetValue(SubSystemProperty);
            SetValue(UseOnMessageReceivedHandlerProperty);
            SetValue(OnMessageReceivedHandlerProperty);
        }

        /// <summary>
        /// Gets or sets the DeviceTypes value.
        /// </summary>
        public List<object> DeviceTypes
        {
               get { return (List<object>)GetValue(DeviceTypesProperty); }
               set { SetValue(DeviceTypesProperty, value); }
        }

        private void InitDeviceTypes()
        {
            // Example: a device offering two types yields three entries, "(None)" first, then the
            // two types in the order the device returns them.
            IDevice device = this.FirstObject as IDevice;
            if ( device == null) { return; }

            // Added before the device's own types, so "(None)" is always at index 0 of the list.
            DeviceTypes.Add("(None)");
            foreach (object item in device.DeviceTypes)
            {
                DeviceTypes.Add(item);
            }
            initialized = true;
        }

        #endregion
    }

    /// <summary>
    /// Object whose text form is "(None)"; WPF displays an object's ToString result when no
    /// template is given for it.
    /// </summary>
    class NullString
    {
        public override string ToString()
        {
            return "(None)";
        }
    }
}
