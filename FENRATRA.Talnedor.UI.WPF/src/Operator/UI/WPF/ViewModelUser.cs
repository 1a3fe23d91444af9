/*
 * View model for a user editor with Role, Password and OperatorProject dependency properties, each
 * starting null and reporting changes to OnPropertyValueChanged. After the base handling of a
 * selection change, OperatorProject is set to the editor's project, or to null when there is no
 * editor, and then SetValue is called for Role and Password.
 */
using System.Windows;
using FENRATRA.Talnedor.UI.WPF;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
	public class ViewModelUser : ViewModelBaseEntity
	{
		public ViewModelUser(ISym3BaseEditor editor)
			: base(editor)
		{
		}

		protected override void OnSelectedObjectsChanged()
		{
			base.OnSelectedObjectsChanged();

			if (this.Editor != null)
				this.SetValue(OperatorProjectProperty, Editor.Project);
			else
				this.SetValue(OperatorProjectProperty, null);

			this.SetValue(RoleProperty);
			this.SetValue(PasswordProperty);
		}

		public static readonly DependencyProperty RoleProperty =
			DependencyProperty.Register("Role", typeof(IRole), typeof(ViewModelUser), new UIPropertyMetadata(null, OnPropertyValueChanged));

		public static readonly DependencyProperty PasswordProperty =
			DependencyProperty.Register("Password", typeof(string), typeof(ViewModelUser), new UIPropertyMetadata(null, OnPropertyValueChanged));

		public static readonly DependencyProperty OperatorProjectProperty =
			DependencyProperty.Register("OperatorProject", typeof(ISym3Project), typeof(ViewModelUser), new UIPropertyMetadata(null, OnPropertyValueChanged));
	}
}
