/*
 * Edits the settings of an alarm display control in a WPF property panel, with a
 * ViewModelControlAlarmDisplay as its data context. The constructor localizes the labels and fills
 * the font and prefilter combos, and AttachProject later supplies the action definitions for the
 * action combo. When the source changes, UpdateAction reads the stored selection-changed action
 * and rebuilds its editor. When the user picks an entry, SetAction stores a new action instance
 * and rebuilds the same editor. Both paths end in CreateUI, which creates the action's own control
 * by reflection from an assembly that is already loaded.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using FENRATRA.Talnedor.Controls;
using FENRATRA.Talnedor.UI.WPF;
using ComboBox = System.Windows.Controls.ComboBox;
using UserControl = System.Windows.Controls.UserControl;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
	public partial class ViewControlAlarmDisplay : UserControlBase
	{
		/// <summary>
		/// True while code sets the action combo's selection, so comboBoxAction1_SelectionChanged
		/// ignores that change instead of replacing the stored action with a new instance.
		/// </summary>
		private bool lockcombo;

		public ViewControlAlarmDisplay(ISym3BaseEditor editor)
		{
			InitializeComponent();
			UpdateUIText();
			// ViewModelAlarmDisplay reads this back with an "as" cast, so it yields null if the
			// data context is later replaced by an object of another type.
			DataContext = new ViewModelControlAlarmDisplay(editor);

			InitSystemFonts();
			comboFont.ItemsSource = AllFonts;

			// Clearing first leaves exactly these seven labels, with "No Filter" at index 0.
			comboEnumFilter.Items.Clear();
			comboEnumFilter.Items.Add("No Filter");
			comboEnumFilter.Items.Add("On or Unacknowledged");
			comboEnumFilter.Items.Add("On and Unacknowledged");
			comboEnumFilter.Items.Add("Off or Acknowledged");
			comboEnumFilter.Items.Add("Off and Acknowledged");
			comboEnumFilter.Items.Add("On");
			comboEnumFilter.Items.Add("Unacknowledged");
		}

		private void UpdateUIText()
		{
			expGeneral.Header = LanguageService.Instance["StringGeneral"];
			tbMenu.Text = LanguageService.Instance["StringMenu"];
			expBehavior.Header = LanguageService.Instance["StringBehavior"];
			tbPrefilter.Text = LanguageService.Instance["StringPrefilter"];
			cbUserFiltering.Content = LanguageService.Instance["StringUserFiltering"];
			cbUserGrouping.Content = LanguageService.Instance["StringUserGrouping"];
			tbMaxRows.Text = LanguageService.Instance["StringMaxRows"];
			tbMaxDays.Text = LanguageService.Instance["StringMaxDays"];
			expLayout.Header = LanguageService.Instance["StringLayout"];
			expVisual.Header = LanguageService.Instance["StringVisual"];
			cbVisible.Content = LanguageService.Instance["StringVisible"];
			tbDateTimeFormat.Text = LanguageService.Instance["StringDateTimeFormat"];
			expBorder.Header = LanguageService.Instance["StringBorder"];
			tbBorderThickness.Text = LanguageService.Instance["StringBorderThickness"];
			tbBorderColor.Text = LanguageService.Instance["StringBorderColor"];
			expFont.Header = LanguageService.Instance["StringFont"];
			tbFamily.Text = LanguageService.Instance["StringFamily"];
			tbSize.Text = LanguageService.Instance["StringSize"];
			expActions.Header = LanguageService.Instance["StringActions"];
			tbOnSelectionChanged.Text = LanguageService.Instance["StringOnSelectionChanged"];
			expBinding.Header = LanguageService.Instance["StringBinding"];
		}

		protected override void AfterSourceChange()
		{
			base.AfterSourceChange();
			// Runs after the base handling so the action editor and combo show the action of the
			// newly selected object.
			UpdateAction(gridActionOnActive, comboBoxAction1, ViewModelControlAlarmDisplay.OnSelectionChangedActionProperty);
		}

		public override bool AttachProject(FENRATRA.IBaseProject project)
		{
			if (project != null)
			{
				// A null project skips this step and leaves the previous action list in the combo.
				comboBoxAction1.ItemsSource = ((ISym3Project)project).ActionService.ActionDefinitions;
			}
			return base.AttachProject(project);
		}

		protected ViewModelControlAlarmDisplay ViewModelAlarmDisplay => DataContext as ViewModelControlAlarmDisplay;

		private void UpdateAction(Grid grid, ComboBox combo, DependencyProperty dp)
		{
			if (ViewModelAlarmDisplay == null)
			{
				return;
			}

			// The cast yields null when the property holds no IBaseAction, and CreateUI then
			// leaves the grid empty.
			var action = ViewModelAlarmDisplay.GetValue(dp) as IBaseAction;
			CreateUI(grid, action);

			lockcombo = true;
			if (action == null)
			{
				// With no action the first item of the combo is selected, and lockcombo keeps that
				// selection from creating an action.
				combo.SelectedIndex = 0;
			}
			else
			{
				combo.SelectedItem = action.ActionDefinition;
			}
			lockcombo = false;
		}

		private void CreateUI(Grid grid, IBaseAction action)
		{
			if (grid == null)
			{
				return;
			}

			grid.Children.Clear();
			if (action == null)
			{
				return;
			}

			if (action.UserInterfaceAssemblyName == null)
			{
				return;
			}

			if (action.UserInterfaceWPFControlName == null)
			{
				return;
			}

			// GetAssembly searches only the assemblies already loaded into the AppDomain, so an
			// action whose UI assembly is not loaded gets no editor.
			Assembly assembly = GetAssembly(action.UserInterfaceAssemblyName);
			if (assembly == null)
			{
				return;
			}

			// CreateInstance returns null when the type name is not found, which is handled below;
			// a type that is found but is not a UserControl makes this cast throw.
			var uc = (UserControl)assembly.CreateInstance(action.UserInterfaceWPFControlName);
			if (uc == null)
			{
				return;
			}
			// The created control edits the action object itself and receives the current editor
			// through Tag.
			uc.DataContext = action;
			uc.Tag = CurrentEditor;

			if (uc is IActionCaller)
			{
				((IActionCaller)uc).Caller = ViewModelAlarmDisplay.FirstObject;
			}

			if (uc is FENRATRA.IProjectable)
			{
				((FENRATRA.IProjectable)uc).AttachProject(CurrentProject);
			}

			grid.Children.Add(uc);
		}

		private Assembly GetAssembly(string assemblyTypeName)
		{
			foreach (Assembly assembly in System.AppDomain.CurrentDomain.GetAssemblies())
			{
				// Compares only the simple name, ignoring version and culture, so the first loaded
				// assembly with a matching name is returned.
				if (assembly.GetName().Name == assemblyTypeName)
					return assembly;
			}
			return null;
		}

		private void comboBoxAction1_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (lockcombo)
			{
				return;
			}
			SetAction(gridActionOnActive, comboBoxAction1, ViewModelControlAlarmDisplay.OnSelectionChangedActionProperty);
		}

		private void SetAction(Grid grid, ComboBox combo, DependencyProperty dp)
		{
			if (ViewModelAlarmDisplay == null)
			{
				return;
			}
			if (BaseProject == null)
			{
				return;
			}

			var definition = combo.SelectedItem as IActionDefinition;
			// The selected definition is always turned into a fresh instance, so settings of the
			// previously stored action are not carried over.
			var action = ((ISym3Project)BaseProject).ActionService.NewActionInstance(definition);
			ViewModelAlarmDisplay.SetValue(dp, action);
			CreateUI(grid, action);
		}
	}
}
