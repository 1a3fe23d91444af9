using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using FENRATRA.SAF;
using FENRATRA.Talnedor.Reports;

namespace FENRATRA.Talnedor.Designer.UI
{
	/// <summary>
	/// Opens each 3D view and report of the project as a document of the application (a tab of
	/// the main window) and closes it again; the active view is the one of the active tab.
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
				return view == null ? null : m_views[view].UIContainerControl as IView3DHostControl;
			}
		}

		public object OpenViewTab(IView3D view)
		{
			if (view == null)
				return null;
			IDocument document;
			if (m_views.TryGetValue(view, out document))
				return document.UIContainerControl;
			UserControlView3D control = Factory.CreateViewUI(m_editor, view);
			document = FENRATRA.SAF.Factory.CreateDocument(control, view.Name);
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
			var control = document.UIContainerControl as Control;
			(control as IProjectable)?.DetachProject();
			m_application.CloseDocument(document);
			view.ManagedView = null;
			control?.Dispose();
		}

		public object OpenReportTab(IReport report)
		{
			if (report == null)
				return null;
			IDocument document;
			if (m_reports.TryGetValue(report, out document))
				return document.UIContainerControl;
			var control = new UserControlReport(report);
			document = FENRATRA.SAF.Factory.CreateDocument(control, report.Name);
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
