/*
 * Sets up the PE sensor editor view. After the XAML loads, it fills expander headers and labels
 * from LanguageService, then sets a ViewModelPESensor built on the given editor as the
 * DataContext. On a source change, the base handling runs first and then partBinding is forced to
 * refresh.
 */
using System.Windows;
using System.Windows.Controls;


using FENRATRA.Talnedor.UI.WPF.Equipment.PESensors;
using FENRATRA.Talnedor.UI.WPF.Shared;
using FENRATRA.Talnedor.UI.WPF;
using FENRATRA.Talnedor.Interfaces;


namespace FENRATRA.Talnedor.Operator.UI.WPF
{
	/// <summary>
	/// Interaction logic for ViewPESensor.xaml
	/// </summary>
	public partial class ViewPESensor : UserControlBase
	{
		public ViewPESensor(ISym3BaseEditor editor)
		{
			InitializeComponent();

			UpdateUIText();

			// The view model is assigned after the texts are set, and child elements inherit it
			// through the WPF DataContext.
			DataContext = new ViewModelPESensor(editor);
		}

		private void UpdateUIText()
		{
			expGeneral.Header = FENRATRA.LanguageService.Instance[@"StringGeneral"];
			tbTemplate.Text = FENRATRA.LanguageService.Instance[@"StringTemplate"];
			tbMenu.Text = FENRATRA.LanguageService.Instance[@"StringMenu"];
			expAdvanced.Header = FENRATRA.LanguageService.Instance[@"StringAdvanced"];
			expUDP.Header = FENRATRA.LanguageService.Instance[@"StringUserProperties"];
			expBinding.Header = FENRATRA.LanguageService.Instance[@"StringBinding"];
			expanderGeometry.Header = FENRATRA.LanguageService.Instance[@"StringGeometry"];
			expanderVisual.Header = FENRATRA.LanguageService.Instance[@"StringVisual"];
			expSize.Header = FENRATRA.LanguageService.Instance[@"StringSize"];
			tbPathDistance.Text = FENRATRA.LanguageService.Instance[@"StringPathDistance"];
			tbBeamWidth.Text = FENRATRA.LanguageService.Instance[@"StringBeamWidth"];
			tbHeadSize.Text = FENRATRA.LanguageService.Instance[@"StringHeadSize"];
			tbLength.Text = FENRATRA.LanguageService.Instance[@"StringLength"];
			tbBeam.Text = FENRATRA.LanguageService.Instance[@"StringBeam"];
			tbIndicators.Text = FENRATRA.LanguageService.Instance[@"StringIndicators"];
		}

		protected override void AfterSourceChange()
		{
			base.AfterSourceChange();

			// Called after the base handling, so partBinding refreshes once the base class has
			// processed the new source.
			partBinding.ForceAfterSourceChange();
		}
	}
}
