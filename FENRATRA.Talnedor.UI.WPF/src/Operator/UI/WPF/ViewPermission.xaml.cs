/*
 * Hosts the permission editor view: InitializeComponent builds the XAML content, then a
 * ViewModelPermission wrapping the given editor becomes the DataContext its bindings read.
 */
using System.Windows.Controls;
using System.Windows;
using FENRATRA.Talnedor.UI.WPF;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
	/// <summary>
	/// Interaction logic for ViewPermission.xaml
	/// </summary>
	public partial class ViewPermission : UserControlBase
	{
		#region constructors & destructor

		public ViewPermission(ISym3BaseEditor editor)
		{
			this.InitializeComponent();

			this.DataContext = new ViewModelPermission(editor);
		}

		#endregion
	}
}
