/*
 * View model for a role editor. Its nullable int AutoLogoutPeriod dependency property starts null
 * and reports changes to OnPropertyValueChanged, and after the base selection handling SetValue is
 * called for it.
 */
using System.Windows;
using FENRATRA.Talnedor.UI.WPF;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
	public class ViewModelRole : ViewModelBaseEntity
	{
		public ViewModelRole(ISym3BaseEditor editor)
			: base(editor)
		{
		}

		protected override void OnSelectedObjectsChanged()
		{
			base.OnSelectedObjectsChanged();

			this.SetValue(AutoLogoutPeriodProperty);
		}

		public static readonly DependencyProperty AutoLogoutPeriodProperty =
			DependencyProperty.Register("AutoLogoutPeriod", typeof(int?), typeof(ViewModelRole), new UIPropertyMetadata(null, OnPropertyValueChanged));
	}
}
