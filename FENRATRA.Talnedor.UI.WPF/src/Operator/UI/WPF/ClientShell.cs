/*
 * Shows a draggable dialog that lists client configurations held by a ConfigurationManager, which
 * serves as the window's data context, and lets the user create, edit, delete or start one.
 * Starting a configuration stores its file name in ConfigFileName and closes the window with
 * DialogResult true, while Exit closes it with false. The Edit, Delete and Start buttons are
 * enabled only while the list has a selected configuration. Button captions and tooltips are
 * looked up in LanguageService.
 */
namespace FENRATRA.Talnedor.Operator.UI.WPF
{
	using FENRATRA.Talnedor.Operator.Runtime;
	using FENRATRA.Talnedor.Operator.UI.WPF.Model;
	using System;
	using System.Reflection;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;

	public partial class ClientShell : System.Windows.Window
	{
		/// <summary>
		/// The same client is handed to the ConfigurationManager and is used to open the settings
		/// view.
		/// </summary>
		private ISym3OperatorClient client;

		private Model.ConfigurationManager manager;

		public ClientShell(ISym3OperatorClient client)
		{
			this.client = client;
			this.InitializeComponent();
			// Any left-button press on the window's surface starts a window drag; DragMove needs
			// the left button held down, hence the button check.
			this.MouseDown += (sender, e) =>
			{
				if (e.ChangedButton == MouseButton.Left)
					this.DragMove();
			};
			// The manager becomes the DataContext, so the window's bindings read the configuration
			// list from it.
			this.manager = new Model.ConfigurationManager(client, this.Dispatcher);
			this.DataContext = this.manager;
			// Shows the localized version label followed by the executing assembly's version
			// number.
			this.tbVersion.Text = LanguageService.Instance["StringVersion"] + " " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
			// Runs after InitializeComponent because the buttons exist only from then on; with no
			// initial selection, Edit, Delete and Start start out disabled.
			this.UpdateButtons();
			this.UpdateUIText();
		}

		private void UpdateUIText()
		{
			this.buttonExit.Content = LanguageService.Instance["StringExit"];
			this.buttonExit.ToolTip = LanguageService.Instance["StringExitTooltip"];

			this.buttonSettings.Content = LanguageService.Instance["StringSettings2"];
			this.buttonEdit.Content = LanguageService.Instance["StringEdit"];
            this.buttonEdit.ToolTip = LanguageService.Instance["StringEditTooltip"];
			this.buttonNew.Content = LanguageService.Instance["StringNew"];
			this.buttonNew.ToolTip = LanguageService.Instance["StringNewTooltip"];
			this.buttonDelete.Content = LanguageService.Instance["StringDelete"];
			this.buttonDelete.ToolTip = LanguageService.Instance["StringDeleteTooltip"];
			this.buttonStart.Content = LanguageService.Instance["StringStart"];
			this.buttonStart.ToolTip = LanguageService.Instance["StringStartTooltip"];

			this.LabelConfig.Content = LanguageService.Instance["StringConfig"];
			this.TextBlockNoConfig.Text = LanguageService.Instance["StringTextBlockNoConfig"];
		}

		public string ConfigFileName { get; private set; }

		/// <summary>
		/// Null when nothing is selected or the selected item is not a ClientConfiguration.
		/// </summary>
		internal Model.ClientConfiguration CurrentConfiguration 
		{ 
			get { return list.SelectedItem as Model.ClientConfiguration; } 
		} 

		#region Event Handlers

		private void Button_Click_New(object sender, RoutedEventArgs e)
		{
			var newconfig = this.NewConfiguration();
			// Selecting the new entry makes it CurrentConfiguration and triggers the selection
			// handler that refreshes the buttons.
			this.list.SelectedItem = newconfig;
			newconfig.HasOperatorServer = true;
			newconfig.HasAlarmServer = true;
			this.EditConfiguration(newconfig);
		}

		private void Button_Click_Delete(object sender, RoutedEventArgs e)
		{
			// Only Yes deletes; No and Cancel leave the list as it is, but the buttons are
			// refreshed in every case.
			if (MessageBox.Show(LanguageService.Instance["StringAskDelete"], LanguageService.Instance["StringAskDeleteTitle"], MessageBoxButton.YesNoCancel, MessageBoxImage.Question) == MessageBoxResult.Yes)
				this.DeleteConfiguration(this.CurrentConfiguration);
			this.UpdateButtons();
		}

		private void Button_Click_Edit(object sender, RoutedEventArgs e)
		{
			this.EditConfiguration(this.CurrentConfiguration);
		}

		private void Button_Click_Start(object sender, RoutedEventArgs e)
		{
			this.ExecuteConfiguration(this.CurrentConfiguration);
		}

		private void Button_Click(object sender, RoutedEventArgs e)
		{
			this.client.ShowSettings();
		}

		private void configurations_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			// With no selection ExecuteConfiguration returns at once, so the window stays open.
			this.ExecuteConfiguration(this.CurrentConfiguration);
		}

		private void Button_Click_Exit(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
			this.Close();
		}

		private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			this.UpdateButtons();
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Enables/disables buttons Edit and Start.
		/// They should be disabled when nothing is selected in the list.
		/// </summary>
		private void UpdateButtons()
		{
			this.buttonNew.IsEnabled = true;
			this.buttonEdit.IsEnabled = (this.CurrentConfiguration != null);
			this.buttonDelete.IsEnabled = (this.CurrentConfiguration != null);
			this.buttonStart.IsEnabled = (this.CurrentConfiguration != null);
		}

		/// <summary>
		/// Executes given configuration.
		/// </summary>
		private void ExecuteConfiguration(Model.ClientConfiguration c)
		{
			if (c == null) return;
			// Stored before closing so the caller can read the chosen file once the dialog has
			// returned true.
			this.ConfigFileName = c.ConfigFile;
			this.DialogResult = true;
			this.Close();
		}

		/// <summary>
		/// Edits given configuration.
		/// </summary>
		private void EditConfiguration(Model.ClientConfiguration c)
		{
			var dlg = new ViewEditConfig(c);
			dlg.Owner = this;
			// Blocks until the edit dialog closes; its result is not used.
			dlg.ShowDialog();
		}

		private ClientConfiguration NewConfiguration()
		{
			return this.manager.NewConfiguration();
		}

		private void DeleteConfiguration(Model.ClientConfiguration c)
		{
			this.manager.RemoveConfiguration(c);
		}

		#endregion
	}
}
