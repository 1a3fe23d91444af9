using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using FENRATRA.SAF;
using FENRATRA.Talnedor.Reports;

namespace FENRATRA.Talnedor.Designer.UI
{
	/// <summary>
	/// Opens each 3D view and report of the project as a document of the application (a tab of
	/// the main window: a form holding the view's or report's control) and closes it again; the
	/// active view is the one of the active tab.
	/// </summary>
	public class DesignerProjectUI : IDesignerUI
	{
		private readonly ISym3BaseEditor m_editor;
		private readonly IApplication m_application;
		private readonly Dictionary<IView3D, IDocument> m_views = new Dictionary<IView3D, IDocument>();
		private readonly Dictionary<IReport, IDocument> m_reports = new Dictionary<IReport, IDocument>();
		private IView3D m_lastView;

		public DesignerProjectUI(ISym3BaseEditor editor, IApplication application)
		{
			m_editor = editor;
			m_application = application;
		}

		public IView3D ActiveView3D
		{
			get
			{
				IDocument active = m_application.GetActiveDocument();
				IView3D view = m_views.FirstOrDefault(p => p.Value == active).Key;
				return view ?? (m_lastView != null && m_views.ContainsKey(m_lastView) ? m_lastView : m_views.Keys.LastOrDefault());
			}
		}

		public IView3DHostControl ActiveView3DHostControl
		{
			get
			{
				IView3D view = ActiveView3D;
				return view == null ? null : ContentOf(m_views[view]) as IView3DHostControl;
			}
		}

		public object OpenViewTab(IView3D view)
		{
			if (view == null)
				return null;
			IDocument document;
			if (m_views.TryGetValue(view, out document))
				return ContentOf(document);
			UserControlView3D control = Factory.CreateViewUI(m_editor, view);
			document = FENRATRA.SAF.Factory.CreateDocument(Holder(control, view.Name), view.Name);
			m_views[view] = document;
			m_lastView = view;
			m_application.OpenDocument(document);
			return control;
		}

		public void CloseViewTab(IView3D view)
		{
			IDocument document;
			if (view == null || !m_views.TryGetValue(view, out document))
				return;
			m_views.Remove(view);
			Control control = ContentOf(document);
			(control as IProjectable)?.DetachProject();
			m_application.CloseDocument(document);
			view.ManagedView = null;
			(document.UIContainerControl as Control)?.Dispose();
		}

		public object OpenReportTab(IReport report)
		{
			if (report == null)
				return null;
			IDocument document;
			if (m_reports.TryGetValue(report, out document))
				return ContentOf(document);
			var control = new UserControlReport(report);
			document = FENRATRA.SAF.Factory.CreateDocument(Holder(control, report.Name), report.Name);
			m_reports[report] = document;
			m_application.OpenDocument(document);
			return control;
		}

		public void CloseReportTab(IReport report)
		{
			IDocument document;
			if (report == null || !m_reports.TryGetValue(report, out document))
				return;
			m_reports.Remove(report);
			m_application.CloseDocument(document);
			(document.UIContainerControl as Control)?.Dispose();
		}

		/// <summary>The form a tab of the main window shows: the control, filling it.</summary>
		private static Form Holder(Control control, string title)
		{
			control.Dock = DockStyle.Fill;
			var form = new Form { Text = title, FormBorderStyle = FormBorderStyle.None, ShowInTaskbar = false };
			form.Controls.Add(control);
			return form;
		}

		private static Control ContentOf(IDocument document)
		{
			var form = document.UIContainerControl as Form;
			return form == null || form.Controls.Count == 0 ? null : form.Controls[0];
		}

		/// <summary>Closes every tab this project opened.</summary>
		public void Dispose()
		{
			foreach (IView3D view in m_views.Keys.ToList())
				CloseViewTab(view);
			foreach (IReport report in m_reports.Keys.ToList())
				CloseReportTab(report);
		}
	}
}
