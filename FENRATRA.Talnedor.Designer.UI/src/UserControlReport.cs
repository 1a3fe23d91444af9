using System.Windows.Forms;
using FENRATRA.Talnedor.Reports;

namespace FENRATRA.Talnedor.Designer.UI
{
	/// <summary>A report's tab: its counters with their latest values, updated as the report notifies its views.</summary>
	public class UserControlReport : UserControl, IReportViewObserver, IProjectable
	{
		private readonly IReport m_report;
		private readonly ListView m_list;
		private IBaseProject m_project;

		public UserControlReport(IReport report)
		{
			m_report = report;
			Name = "UserControlReport";
			m_list = new ListView { Name = "listViewCounters", Dock = DockStyle.Fill, View = System.Windows.Forms.View.Details, FullRowSelect = true };
			m_list.Columns.Add("Counter", 250);
			m_list.Columns.Add("Value", 120);
			Controls.Add(m_list);
			Controls.Add(new Label { Dock = DockStyle.Top, Text = report.Title ?? report.Name, Height = 24 });
			report.AddViewObserver(this);
			UpdateView();
		}

		public void UpdateView()
		{
			if (IsHandleCreated && InvokeRequired)
			{
				BeginInvoke(new MethodInvoker(UpdateView));
				return;
			}
			m_list.Items.Clear();
			foreach (IReportCounter counter in m_report.Counters)
				m_list.Items.Add(new ListViewItem(new[] { counter.Name, counter.CurrentValue.Value.ToString("0.###") }));
		}

		public bool AttachProject(IBaseProject project)
		{
			m_project = project;
			return true;
		}

		public bool DetachProject()
		{
			m_project = null;
			return true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				m_report.RemoveViewObserver(this);
			base.Dispose(disposing);
		}
	}
}
