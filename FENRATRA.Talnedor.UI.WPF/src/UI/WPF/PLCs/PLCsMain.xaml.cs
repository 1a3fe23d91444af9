using System.Windows;
using System.Windows.Input;
using FENRATRA.Talnedor.Interfaces;
using FENRATRA.Talnedor.UI.WPF.Shared;
using System.Text;
using FENRATRA.UI;

namespace FENRATRA.Talnedor.UI.WPF.PLCs
{
    /// <summary>
    /// Part functionality for Device Objects
    /// </summary>
    public partial class PLCsMain : UserControlBase
    {
        #region Constructor

        /// <summary>
        /// Create instance of this class
        /// </summary>
        public PLCsMain(ISym3BaseEditor editor)
        {
            // Editor is assigned before InitializeComponent so that handlers raised during loading
            // can see it.
            this.Editor = editor;
            InitializeComponent();

            // Labels come from LanguageService, so they must be set after InitializeComponent has
            // created the named elements.
            UpdateUIText();

            this.DataContext = new ViewModelPLC(editor);
        }

        private void UpdateUIText()
        {
            expDevice.Header = LanguageService.Instance["StringDevice"];
            expPing.Header = LanguageService.Instance["StringPing"];
            tbButtonPLCIPPing.Text = LanguageService.Instance["StringPLCIPPing"];
            tbButtonPLCMessagePing.Text = LanguageService.Instance["StringPLCMessagePing"];
        }

        #endregion


        #region Event Handlers

        /// <summary>
        /// Handler for IP Ping button click
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event arguments</param>
        private void ButtonIPPing_Click(object sender, RoutedEventArgs e)
        {
            // With no editor there is nothing to forward the ping to, so the click is ignored.
            if (Editor == null) { return; }

            // FirstObject is passed with an "as" cast, so a selection that is not an IDevice
            // reaches the editor as null.
            Editor.ActionDevicePingIP(this.FirstObject as IDevice);
        }

        /// <summary>
        /// Handler for Message Ping button click
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event arguments</param>
        private void ButtonMessagePing_Click(object sender, RoutedEventArgs e)
        {
            if (Editor == null) { return; }

            Editor.ActionDevicePingMessage(this.FirstObject as IDevice);
        }

        /// <summary>
        /// Handler for mouse pressed over the copy image; copies a handler stub to the clipboard
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event arguments</param>
        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Builds a script function stub whose name is the device's configured handler, with
            // parameters device, data and length, and puts it on the clipboard as plain text.
            StringBuilder code = new StringBuilder();
            // The direct cast throws if FirstObject is not an IDevice, unlike the ping handlers,
            // which pass null instead.
            string handler = ((IDevice)FirstObject).OnMessageReceivedHandler;
            code.AppendLine("// device: name of device");
            code.AppendLine("// data: array of integer representing the ASCII value (value between 0 and 255)");
            code.AppendLine("// length: size of the data array");
            // When the handler name is null or empty, the stub reads "function (device, data,
            // length) {" with no name.
            code.AppendLine("function " + handler + "(device, data, length) {");
            code.AppendLine("}");
            Clipboard.SetText(code.ToString());
        }

        #endregion
    }
}
