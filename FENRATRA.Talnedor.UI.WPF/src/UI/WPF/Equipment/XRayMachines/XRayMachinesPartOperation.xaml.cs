/*
 * Localises the mode label at construction and fills the mode combo box with two fixed choices
 * when a project is first attached, selecting the first. Detaching does nothing.
 */
using System.Windows;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.XRayMachines
{
	public partial class XRayMachinesPartOperation : UserControlBase
	{
		public XRayMachinesPartOperation()
		{
			InitializeComponent();
			UpdateUIText();
		}

		private void UpdateUIText()
		{
			tbMode.Text = LanguageService.Instance["StringMode"];
		}

		public override bool AttachProject(IBaseProject project)
		{
			// The count check stops repeated attaches from adding the entries again and from
			// resetting the current selection.
			if (comboMode.Items.Count == 0)
			{
				comboMode.Items.Add("Simulation");
				comboMode.Items.Add("External Control");
				comboMode.SelectedIndex = 0;
			}

			return true;
		}

		public override bool DetachProject()
		{
			return true;
		}
	}
}
