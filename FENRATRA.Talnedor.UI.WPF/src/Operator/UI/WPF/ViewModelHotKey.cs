/*
 * View model behind the hot-key editor. It exposes the current project and the selected hot key's
 * key, up and down actions, and key-press event-log settings as dependency properties. All of them
 * are reloaded whenever the editor's selection changes.
 */
using System.Windows;
using FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
	public class ViewModelHotKey : FENRATRA.Talnedor.UI.WPF.ViewModelBaseEntity
	{
		#region Attributes

		/// <summary>
		/// Every property here uses OnPropertyValueChanged as its change callback. The project
		/// property is filled from Editor.Project rather than from the selection.
		/// </summary>
		public static readonly DependencyProperty OperatorProjectProperty = DependencyProperty.Register("OperatorProject", typeof(ISym3Project), typeof(ViewModelHotKey), new UIPropertyMetadata(null, OnPropertyValueChanged));
		public static readonly DependencyProperty KeyProperty = DependencyProperty.Register("Key", typeof(HotKeyType?), typeof(ViewModelHotKey), new UIPropertyMetadata(null, OnPropertyValueChanged));
		public static readonly DependencyProperty ActionUpProperty = DependencyProperty.Register("ActionUp", typeof(IBaseAction), typeof(ViewModelHotKey), new UIPropertyMetadata(null, OnPropertyValueChanged));
		public static readonly DependencyProperty ActionDownProperty = DependencyProperty.Register("ActionDown", typeof(IBaseAction), typeof(ViewModelHotKey), new UIPropertyMetadata(null, OnPropertyValueChanged));
		public static readonly DependencyProperty OnKeyPressedEventLogEnabledProperty = DependencyProperty.Register("OnKeyPressedEventLogEnabled", typeof(bool?), typeof(ViewModelHotKey), new UIPropertyMetadata(null, OnPropertyValueChanged));
		public static readonly DependencyProperty OnKeyPressedEventLogTextProperty = DependencyProperty.Register("OnKeyPressedEventLogText", typeof(string), typeof(ViewModelHotKey), new UIPropertyMetadata(null, OnPropertyValueChanged));
		#endregion

		#region Construction
		public ViewModelHotKey(ISym3BaseEditor editor) : base(editor)
		{

		}
		#endregion

		#region Functions

		/// <summary>
		/// The base refresh runs first. Then the project is set, or cleared to null when there is
		/// no editor. Finally each hot-key property is reloaded through the base class's
		/// single-argument SetValue.
		/// </summary>
		protected override void OnSelectedObjectsChanged()
		{
			base.OnSelectedObjectsChanged();

			if (Editor != null)
				SetValue(OperatorProjectProperty, Editor.Project);
			else
				SetValue(OperatorProjectProperty, null);

			// Main
			SetValue(KeyProperty);
			SetValue(ActionUpProperty);
			SetValue(ActionDownProperty);
			SetValue(OnKeyPressedEventLogEnabledProperty);
			SetValue(OnKeyPressedEventLogTextProperty);
		}

		#endregion
	}
}
