/*
 * Builds the localized editing panel for a transfer element. The constructor creates the XAML
 * elements and fills their headers and labels from LanguageService by key. It then sets a
 * ViewModelHTRTransfer, built from the given editor, as the DataContext so the XAML bindings
 * resolve against it. When the source changes, the override runs the base handling and then
 * forwards the change to the embedded binding part.
 */
using System.Windows;

using FENRATRA.Talnedor.UI.WPF.Equipment.HTRTransfer;
using FENRATRA.Talnedor.UI.WPF;

namespace FENRATRA.Talnedor.Operator.UI.WPF {
	/// <summary>
	/// Interaction logic for ViewHTRTransfer.xaml
	/// </summary>
	public partial class ViewHTRTransfer : UserControlBase {
		public ViewHTRTransfer(ISym3BaseEditor editor) {
			InitializeComponent();
			// InitializeComponent has to run first because it creates the named elements that
			// UpdateUIText writes to; calling UpdateUIText earlier would find them null.
			UpdateUIText();

			this.DataContext = new ViewModelHTRTransfer(editor);
		}

		/// <summary>
		/// The texts are assigned directly rather than bound, so they are set once for each view
		/// instance when it is constructed.
		/// </summary>
		private void UpdateUIText() {
			expGeneral.Header = LanguageService.Instance["StringGeneral"];
			tbTemplate.Text = LanguageService.Instance["StringTemplate"];
			tbMenu.Text = LanguageService.Instance["StringMenu"];

			expUDP.Header = LanguageService.Instance["StringUserProperties"];
			expBinding.Header = LanguageService.Instance["StringBinding"];

			expKinematics.Header = LanguageService.Instance["StringKinematics"];

			expConnections.Header = LanguageService.Instance["StringConnections"];

			expGeometry.Header = LanguageService.Instance["StringGeometry"];

			expVisual.Header = LanguageService.Instance["StringVisual"];

			tbSource.Text = LanguageService.Instance["StringSource"];
			tbTransferConveyor.Text = LanguageService.Instance["StringTransferConveyor"];
			tbStraightDestination.Text = LanguageService.Instance["StringStraightDestination"];
			tbRightDestination.Text = LanguageService.Instance["StringRightDestination"];
			tbLeftDestination.Text = LanguageService.Instance["StringLeftDestination"];

			tbSurface.Text = LanguageService.Instance["StringSurface"];
			tbBase.Text = LanguageService.Instance["StringBase"];
			tbLine.Text = LanguageService.Instance["StringLine"];
			tbLineWidth.Text = LanguageService.Instance["StringLineWidth"];
		}

		protected override void AfterSourceChange() {
			base.AfterSourceChange();

			partBinding.ForceAfterSourceChange();
		}
	}
}
