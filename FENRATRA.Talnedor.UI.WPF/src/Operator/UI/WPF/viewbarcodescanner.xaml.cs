/*
 * Property panel for a barcode scanner entity. The constructor loads the XAML, fills the localized
 * captions, then binds the controls to a ViewModelBarcodeScanner built around the editor. When the
 * edited source changes, the binding section is told to refresh as well.
 */
using System.Windows;
using System.Windows.Controls;
using FENRATRA.Talnedor.Core;
using FENRATRA.Talnedor.Interfaces;
using FENRATRA.Talnedor.UI.WPF;
using FENRATRA.Talnedor.UI.WPF.Equipment.BarcodeScanners;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
	public partial class ViewBarcodeScanner : UserControlBase
	{
		public ViewBarcodeScanner(ISym3BaseEditor editor)
		{
			InitializeComponent();
			// Captions are assigned after InitializeComponent, because the named elements such as
			// expGeneral and tbTemplate exist only once the XAML is loaded.
			UpdateUIText();
			DataContext = new ViewModelBarcodeScanner(editor);
		}

		private void UpdateUIText()
		{
			expGeneral.Header = LanguageService.Instance["StringGeneral"];
			tbTemplate.Text = LanguageService.Instance["StringTemplate"];
			tbMenu.Text = LanguageService.Instance["StringMenu"];
			expConnections.Header = LanguageService.Instance["StringConnections"];
			expGeometry.Header = LanguageService.Instance["StringGeometry"];
			expVisual.Header = LanguageService.Instance["StringVisual"];
			tbSource.Text = LanguageService.Instance["StringSource"];
			tbSourceDistance.Text = LanguageService.Instance["StringSourceDistance"];
			tbSourcePE.Text = LanguageService.Instance["StringSourcePESensor"];
			expSize.Header = LanguageService.Instance["StringSize"];
			tbHeight.Text = LanguageService.Instance["StringHeight"];
			tbWidth.Text = LanguageService.Instance["StringWidth"];
			tbLength.Text = LanguageService.Instance["StringLength"];
			expAdvanced.Header = LanguageService.Instance["StringAdvanced"];
			expUDP.Header = LanguageService.Instance["StringUserProperties"];
			expBinding.Header = LanguageService.Instance["StringBinding"];
		}

		protected override void AfterSourceChange()
		{
			base.AfterSourceChange();
			// The base handling runs first. Then the binding section is forced through its own
			// source-change step, so it shows the new selection too.
			partBinding.ForceAfterSourceChange();
		}
	}
}
