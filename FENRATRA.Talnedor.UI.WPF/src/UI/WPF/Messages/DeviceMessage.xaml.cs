/*
 * Shows the properties of a device message and builds a handler stub for it. Whenever the
 * selection changes, the view model refreshes the message's ID, message type, handler name and
 * input flag. It also loads the project's data types as choices for the message type. Clicking the
 * image puts an empty script function, named after the selected message's handler, on the
 * clipboard, with comments describing its three parameters.
 */
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
using System.Text;
using System.Collections.ObjectModel;

namespace FENRATRA.Talnedor.UI.WPF.Messages
{
    /// <summary>
    /// Interaction logic for DeviceMessage.xaml
    /// </summary>
    public partial class DeviceMessage : UserControlBase
    {
        public DeviceMessage(ISym3BaseEditor editor)
		{
            this.Editor = editor;
            this.InitializeComponent();
            this.UpdateUIText();

            this.DataContext = new DeviceMessageViewModel(editor);
        }

        private void UpdateUIText()
        {
            expGeneral.Header = LanguageService.Instance["StringGeneral"];
            tbTypeID.Text = LanguageService.Instance["StringTypeID"];
            tbDataType.Text = LanguageService.Instance["StringDataType"];
            tbScriptHandler.Text = LanguageService.Instance["StringScriptHandler"];
            tbInput.Text = LanguageService.Instance["StringInput"];
        }

        /// <summary>
        /// For a handler named onData, the clipboard gets the three comment lines, then "function
        /// onData(message, header, device) {" and "}", each followed by a line break. An empty
        /// handler name yields "function (message, header, device) {".
        /// </summary>
        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            StringBuilder codeStr = new StringBuilder();
            string functionName = (this.FirstObject as IDeviceMessage).HandlerFunction;

            codeStr.AppendLine("// message (type object): an instance of a message type");
            codeStr.AppendLine("// header (type Header): An instance of the ‘Header’ type associated with the incoming message");
            codeStr.AppendLine("// device (type string): The name of the device that received the message");

            codeStr.AppendLine("function "+functionName+"(message, header, device) {");
            codeStr.AppendLine("}");

            Clipboard.SetText(codeStr.ToString());
        }
    }

    public class DeviceMessageViewModel : ViewModelBaseEntity
    {
        public DeviceMessageViewModel(ISym3BaseEditor editor)
			: base(editor)
		{
		}

        protected override void OnSelectedObjectsChanged()
        {
            base.OnSelectedObjectsChanged();
			
			this.SetValue(DeviceMessageIDProperty);
            this.SetValue(MessageTypeProperty);
            this.SetValue(HandlerFunctionProperty);
            this.SetValue(InputProperty);
            // The choice list is read from Editor.Project on every selection change, so it
            // includes data types added since the last change.
            this.SetValue(DataTypeCollectionProperty, this.Editor.Project.DataTypes.Objects);
		}

        /// <summary>
        /// Defaults shown before a message is loaded are ID 0, no message type, an empty handler
        /// name and Input false.
        /// </summary>
        public static readonly DependencyProperty DeviceMessageIDProperty = DependencyProperty.Register("DeviceMessageID", typeof(int?), typeof(DeviceMessageViewModel), new UIPropertyMetadata(0, OnPropertyValueChanged));
        public static readonly DependencyProperty DataTypeCollectionProperty = DependencyProperty.Register("DataTypeCollection", typeof(ObservableCollection<IBaseObject>), typeof(DeviceMessageViewModel), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty MessageTypeProperty = DependencyProperty.Register("MessageType", typeof(IBaseObject), typeof(DeviceMessageViewModel), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty HandlerFunctionProperty = DependencyProperty.Register("HandlerFunction", typeof(string), typeof(DeviceMessageViewModel), new UIPropertyMetadata("", OnPropertyValueChanged));
        public static readonly DependencyProperty InputProperty = DependencyProperty.Register("Input", typeof(bool?), typeof(DeviceMessageViewModel), new UIPropertyMetadata(false, OnPropertyValueChanged));
    }
}
