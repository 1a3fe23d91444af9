/*
 * Hosts the photoeye sensor panel. The constructor builds the XAML tree, fills the expander
 * headers from the language service and binds a new ViewModelPESensor over the editor.
 * AttachProject then hides the part visual layer for Editor projects.
 */
using FENRATRA.Talnedor.Equipment;
using System.Windows;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.PESensors
{
	public partial class PESensorsMain : UserControlBase
	{
		public PESensorsMain(ISym3BaseEditor editor)
		{
			InitializeComponent();
			// Must follow InitializeComponent, because that call creates the named expanders this
			// method writes to.
			UpdateUIText();
			// data context
			DataContext = new ViewModelPESensor(editor);
		}

		void UpdateUIText()
		{
			// expanders
			expanderOperation.Header = FENRATRA.LanguageService.Instance[nameof(FENRATRA.Talnedor.Localize.Language.StringOperation)];
			expanderGeometry.Header = FENRATRA.LanguageService.Instance[nameof(FENRATRA.Talnedor.Localize.Language.StringGeometry)];
			expanderVisual.Header = FENRATRA.LanguageService.Instance[nameof(FENRATRA.Talnedor.Localize.Language.StringVisual)];
			expUDP.Header = FENRATRA.LanguageService.Instance[nameof(FENRATRA.Talnedor.Localize.Language.StringUserProperties)];
		}

		public override bool AttachProject(FENRATRA.IBaseProject project)
		{
			// The base result is returned unchanged; the Editor check only adds a visibility
			// change.
			bool result = base.AttachProject(project);
			// check if designer and disable part visual layer
			if (project.Product == FENRATRA.Sym3SuiteProduct.Editor)
			{
				// Only collapsed here; nothing in this class sets it back to Visible.
				partVisual.myPartVisualLayer.Visibility = Visibility.Collapsed;
			}
			return result;
		}
	}
}
