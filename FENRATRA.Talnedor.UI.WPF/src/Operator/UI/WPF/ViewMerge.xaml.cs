/*
 * Builds the localized editing panel for a merge element. The constructor creates the XAML
 * elements, labels them from LanguageService by key, and sets a ViewModelMerge built from the
 * given editor as DataContext. Besides the usual sections, the labels cover the side panels and
 * the optional extra sections at the merge start, start and end, each with a length field. On a
 * source change the base handling runs first, then the binding part is told.
 */
using System.Windows;

using FENRATRA.Talnedor.UI.WPF.Equipment.Merge;
using FENRATRA.Talnedor.UI.WPF;

namespace FENRATRA.Talnedor.Operator.UI.WPF {
	/// <summary>
	/// Interaction logic for ViewMerge.xaml
	/// </summary>
	public partial class ViewMerge : UserControlBase {
		public ViewMerge(ISym3BaseEditor editor) {
			InitializeComponent();
			// This follows InitializeComponent because the named elements it fills only exist once
			// the XAML has been loaded.
			UpdateUIText();

			this.DataContext = new ViewModelMerge(editor);
		}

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

			tbSurface.Text = LanguageService.Instance["StringSurface"];
			tbBase.Text = LanguageService.Instance["StringBase"];
			tbLine.Text = LanguageService.Instance["StringLine"];
			tbLineWidth.Text = LanguageService.Instance["StringLineWidth"];
			tbLeftSidePanel.Text = LanguageService.Instance["StringLeftSidePanel"];
			tbRightSidePanel.Text = LanguageService.Instance["StringRightSidePanel"];
			// The check boxes get their caption through Content rather than Text, and each one
			// sits beside the label of its matching length field.
			cbAddSectionAtMergeStart.Content = LanguageService.Instance["StringAddSectionAtMergeStart"];
			tbLengthAtMergeStart.Text = LanguageService.Instance["StringLengthAtMergeStart"];
			cbAddSectionAtEnd.Content = LanguageService.Instance["StringAddSectionAtEnd"];
			tbLengthSectionAtEnd.Text = LanguageService.Instance["StringLengthSectionAtEnd"];
			cbAddSectionAtStart.Content = LanguageService.Instance["StringAddSectionAtStart"];
			tbLengthSectionAtStart.Text = LanguageService.Instance["StringLengthSectionAtStart"];
		}
		/// <summary>
		/// The call to partBinding depends on the named element created in the constructor, so it
		/// assumes the view has been fully constructed.
		/// </summary>
		protected override void AfterSourceChange() {
			base.AfterSourceChange();

			partBinding.ForceAfterSourceChange();
		}
	}
}
