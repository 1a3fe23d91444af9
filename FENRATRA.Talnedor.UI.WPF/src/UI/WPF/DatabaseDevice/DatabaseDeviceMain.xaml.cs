/*
 * Provides the editor panel for a database device and its view model. The control keeps the editor
 * and binds a ViewModelDatabaseDevice to the same editor. The view model refreshes its four
 * read-only dependency properties whenever the selection changes. The test button sends the first
 * selected object to the editor as an IDatabase.
 */
using System.Windows;
using FENRATRA.Talnedor.UI.WPF.Shared;
using FENRATRA.Talnedor.Interfaces;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace FENRATRA.Talnedor.UI.WPF.DatabaseDevice
{

	/// <summary>
	/// Interaction logic for DatabaseDeviceMain.xaml
	/// </summary>
	public partial class DatabaseDeviceMain : UserControlBase
	{
		public DatabaseDeviceMain(ISym3BaseEditor editor)
		{
			// Editor is set before InitializeComponent. UpdateUIText must follow
			// InitializeComponent, because expDatabase exists only after the XAML is loaded.
			Editor = editor;
			InitializeComponent();
			UpdateUIText();
			DataContext	= new ViewModelDatabaseDevice(editor);
		}

		void UpdateUIText()
		{
			expDatabase.Header = FENRATRA.LanguageService.Instance["StringDatabase"];
		}

		/// <summary>
		/// Nothing happens without an editor. If the first selected object is not an IDatabase,
		/// null is passed on.
		/// </summary>
		private void ButtonTestConnection_Click(object sender, RoutedEventArgs e)
		{
			if (Editor != null)
				Editor.ActionTestDatabaseConnection(FirstObject as IDatabase);
		}
	}

	public class ViewModelDatabaseDevice : ViewModelBaseEntity
	{
		#region Constructor
		public ViewModelDatabaseDevice(ISym3BaseEditor editor) : base(editor)
		{
		}

		/// <summary>
		/// The base handling of the selection runs first. A property registered below but not
		/// listed here is never passed to SetValue on a selection change.
		/// </summary>
		protected override void OnSelectedObjectsChanged()
		{
			base.OnSelectedObjectsChanged();

			SetValue(DatabaseProviderTypeProperty);
			SetValue(DatabaseIDProperty);
			SetValue(ConnectionStringProperty);
			SetValue(SubSystemProperty);
		}
		#endregion

		#region DependencyProperty
		//	READ_ONLY
		public static readonly DependencyProperty DatabaseProviderTypeProperty = DependencyProperty.Register("DatabaseProviderType", typeof(string), typeof(ViewModelDatabaseDevice),
																new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
		/// <summary>
		/// The nullable int type lets the null default in the metadata be valid. All four
		/// properties report changes through the shared OnPropertyValueChanged callback.
		/// </summary>
		public static readonly DependencyProperty DatabaseIDProperty = DependencyProperty.Register("DatabaseID", typeof(int?), typeof(ViewModelDatabaseDevice),
																new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
		public static readonly DependencyProperty ConnectionStringProperty = DependencyProperty.Register("ConnectionString", typeof(string), typeof(ViewModelDatabaseDevice),
																new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
		public static readonly DependencyProperty SubSystemProperty = DependencyProperty.Register("SubSystem", typeof(ISubSystem), typeof(ViewModelDatabaseDevice),
																new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
		#endregion
	}

}
