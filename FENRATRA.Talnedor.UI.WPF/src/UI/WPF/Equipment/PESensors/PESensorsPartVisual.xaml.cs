/*
 * Backs the part visual panel: the constructor fills its texts from the language service after
 * InitializeComponent, and each source change decides again whether myPartVisualLayer shows.
 */
using FENRATRA.Talnedor.Equipment;
using System.Windows;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.PESensors
{
	public partial class PESensorsPartVisual : UserControlBase
	{
		/// <summary>Cosntructor.</summary>
		public PESensorsPartVisual()
		{
			InitializeComponent();
			UpdateUIText();
		}

		void UpdateUIText()
		{
			tbBeam.Text = FENRATRA.LanguageService.Instance[nameof(FENRATRA.Talnedor.Localize.Language.StringBeam)];
			tbIndicators.Text = FENRATRA.LanguageService.Instance[nameof(FENRATRA.Talnedor.Localize.Language.StringIndicators)];
			expAdvanced.Header = FENRATRA.LanguageService.Instance[nameof(FENRATRA.Talnedor.Localize.Language.StringAdvanced)];
		}

		protected override void AfterSourceChange()
		{
			base.AfterSourceChange();
			// check if editor and hide visual layer
			if (ViewModel.Project != null)
			{
				// Only a true value collapses the layer and any other value shows it, while a null
				// Project leaves the visibility as it was.
				if (((FENRATRA.IBaseProject)ViewModel.Project).IsMyEquipmentEditorProject == true)
				{
					myPartVisualLayer.Visibility = Visibility.Collapsed;
				}
				else
				{
					myPartVisualLayer.Visibility = Visibility.Visible;
				}
			}
		}
	}
}
