/*
 * Sets the back-face checkbox label cbBackFace from LanguageService once, when the control is
 * constructed.
 */
using FENRATRA.Talnedor.UI.WPF;
using System.Windows;
using System.Windows.Controls;


namespace FENRATRA.Talnedor.Operator.UI.WPF
{
	/// <summary>
	/// Interaction logic for PartVisualDisplayBackFace.xaml
	/// </summary>
	public partial class PartVisualDisplayBackFace : UserControlBase
	{
		public PartVisualDisplayBackFace()
		{
			InitializeComponent();

			UpdateUIText();
		}

		private void UpdateUIText()
		{
			cbBackFace.Content = LanguageService.Instance[@"StringDisplayBackFace"];
		}
	}
}
