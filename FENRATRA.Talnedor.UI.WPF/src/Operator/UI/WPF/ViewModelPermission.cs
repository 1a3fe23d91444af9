/*
 * View model for a permission editor. Its string Text dependency property starts null and reports
 * changes to OnPropertyValueChanged, and after the base selection handling SetValue is called for
 * it.
 */
using System.Windows;
using FENRATRA.Talnedor.UI.WPF;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
	public class ViewModelPermission : ViewModelBaseEntity
	{
		public ViewModelPermission(ISym3BaseEditor editor)
			: base(editor)
		{
		}

		protected override void OnSelectedObjectsChanged()
		{
			base.OnSelectedObjectsChanged();

			this.SetValue(TextProperty);
		}

		public static readonly DependencyProperty TextProperty =
			DependencyProperty.Register("Text", typeof(string), typeof(ViewModelPermission), new UIPropertyMetadata(null, OnPropertyValueChanged));
	}
}
