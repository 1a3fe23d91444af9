using System.Drawing;
using System.Windows.Forms;

namespace FENRATRA.Talnedor.UI.Forms
{
	/// <summary>
	/// Asked for a new project: the distance unit (metric or imperial) and, where offered,
	/// whether the project keeps a version history.
	/// </summary>
	public class FormDistanceUnitChoice : Form
	{
		private readonly RadioButton m_metric;
		private readonly RadioButton m_imperial;
		private readonly CheckBox m_history;

		public FormDistanceUnitChoice()
		{
			Text = "New Project";
			Name = "FormDistanceUnitChoice";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(300, 160);

			var group = new GroupBox { Text = "Distance unit", Location = new Point(12, 8), Size = new Size(276, 70) };
			m_metric = new RadioButton { Name = "radioButtonMetric", Text = "Metric (metres)", Location = new Point(12, 20), AutoSize = true, Checked = true };
			m_imperial = new RadioButton { Name = "radioButtonImperial", Text = "Imperial (feet)", Location = new Point(12, 42), AutoSize = true };
			group.Controls.AddRange(new Control[] { m_metric, m_imperial });
			m_history = new CheckBox { Name = "checkBoxProjectHistory", Text = "Keep a version history of the project", Location = new Point(14, 86), AutoSize = true };
			var ok = new Button { Name = "buttonOK", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(132, 124), Size = new Size(75, 24) };
			var cancel = new Button { Name = "buttonCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(213, 124), Size = new Size(75, 24) };
			Controls.AddRange(new Control[] { group, m_history, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
		}

		public DistanceUnit Unit
		{
			get { return m_imperial.Checked ? DistanceUnit.Imperial : DistanceUnit.Metric; }
			set
			{
				m_imperial.Checked = value == DistanceUnit.Imperial;
				m_metric.Checked = !m_imperial.Checked;
			}
		}

		public bool EnableProjectHistory
		{
			get { return m_history.Checked; }
			set { m_history.Checked = value; }
		}
	}
}
