using System;
using System.Drawing;
using System.Windows.Forms;

namespace FENRATRA.Talnedor.Designer.UI.Forms
{
	/// <summary>Asks the date and time of day a simulation starts at.</summary>
	public class FormSimulationStartTime : Form
	{
		private readonly DateTimePicker m_picker;

		public FormSimulationStartTime()
		{
			Text = "Start Simulation At";
			Name = "FormSimulationStartTime";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(300, 90);
			Controls.Add(new Label { Text = "Start time:", AutoSize = true, Location = new Point(12, 18) });
			m_picker = new DateTimePicker { Name = "dateTimePickerStart", Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy-MM-dd HH:mm:ss", Location = new Point(90, 14), Width = 196, Value = DateTime.Today };
			var ok = new Button { Name = "buttonOK", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(130, 54), Size = new Size(75, 24) };
			var cancel = new Button { Name = "buttonCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(211, 54), Size = new Size(75, 24) };
			Controls.AddRange(new Control[] { m_picker, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
		}

		public DateTime StartTime
		{
			get { return m_picker.Value; }
			set { m_picker.Value = value; }
		}
	}
}
