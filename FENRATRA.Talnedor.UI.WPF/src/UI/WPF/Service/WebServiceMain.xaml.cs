/*
 * Provides the editor panel for a web service and its view model. The control binds a
 * ViewModelWebService built on the same editor. The view model re-reads the callback name, port,
 * service ID and subsystem through SetValue on each selection change. Clicking the copy image puts
 * a script function stub on the clipboard, named after the callback text box.
 */
using System.Text;
using System.Windows;
using FENRATRA.Talnedor.UI.WPF.Shared;
using FENRATRA.Talnedor.Interfaces;
using System.Windows.Input;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace FENRATRA.Talnedor.UI.WPF.Service
{
	/// <summary>
	/// Interaction logic for WebServiceMain.xaml
	/// </summary>
	public partial class WebServiceMain : UserControlBase
	{
		public WebServiceMain(ISym3BaseEditor editor)
		{
			Editor = editor;
			InitializeComponent();
			// Unlike the database panel, no header text is set here after InitializeComponent.
			DataContext	= new ViewModelWebService(editor);
		}

		/// <summary>
		/// The stub uses the text box's current text, not the view model property. An empty box
		/// yields "function (sender,parameter) {". Doubled braces in the interpolated string
		/// produce one literal brace.
		/// </summary>
		private void ImageCopy_MouseDown(object sender, MouseButtonEventArgs e)
		{
			StringBuilder sb = new StringBuilder();
			string sFunctionName = tbCallbackFunctionName.Text;

			sb.AppendLine($"// sender: name of caller");
			sb.AppendLine($"// parameter:  string value containing all params and value sent through http request e.g. name1:value1,name2:value2");
			sb.AppendLine($"function {sFunctionName}(sender,parameter) {{");
			sb.AppendLine(@"}");
			
			// Clipboard.SetText replaces the clipboard text with the whole stub, including both
			// comment lines.
			Clipboard.SetText(sb.ToString());
		}
    }

    public class ViewModelWebService : ViewModelBaseEntity
	{
		#region Constructor
		public ViewModelWebService(ISym3BaseEditor editor) : base(editor)
		{
		}

		/// <summary>
		/// The order matches the registrations below. Each one must be listed here to follow the
		/// selection.
		/// </summary>
		protected override void OnSelectedObjectsChanged()
		{
			base.OnSelectedObjectsChanged();

			SetValue(CallbackFunctionNameProperty);
			SetValue(PortProperty);
			SetValue(ServiceIDProperty);
			SetValue(SubSystemProperty);
		}
		#endregion

		#region DependencyProperty
		//	READ_ONLY
		public static readonly DependencyProperty CallbackFunctionNameProperty	= DependencyProperty.Register("CallbackFunctionName"	, typeof(string)		, typeof(ViewModelWebService), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
		/// <summary>
		/// Port and ServiceID are nullable, so their default null value in the metadata is valid.
		/// </summary>
		public static readonly DependencyProperty PortProperty					= DependencyProperty.Register("Port"					, typeof(int?)			, typeof(ViewModelWebService), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
		public static readonly DependencyProperty ServiceIDProperty				= DependencyProperty.Register("ServiceID"				, typeof(int?)			, typeof(ViewModelWebService), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
		public static readonly DependencyProperty SubSystemProperty				= DependencyProperty.Register("SubSystem"				, typeof(ISubSystem)	, typeof(ViewModelWebService), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
		#endregion
	}

}
