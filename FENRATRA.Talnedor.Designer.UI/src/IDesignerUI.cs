using System;
using FENRATRA.Talnedor.Reports;

namespace FENRATRA.Talnedor.Designer.UI
{
	/// <summary>
	/// The Designer's document area for one project: its 3D views and reports as tabs.
	/// </summary>
	public interface IDesignerUI : IDisposable
	{
		/// <summary>The view of the active tab, or the last view opened; null when none is open.</summary>
		IView3D ActiveView3D { get; }

		IView3DHostControl ActiveView3DHostControl { get; }

		/// <summary>Opens a tab for the view and gives back its control.</summary>
		object OpenViewTab(IView3D view);

		void CloseViewTab(IView3D view);

		/// <summary>Opens a tab for the report and gives back its control.</summary>
		object OpenReportTab(IReport report);

		void CloseReportTab(IReport report);
	}
}
