namespace FENRATRA.Talnedor.Reports
{
    /// <summary>
    /// Interface to a class who observes a report
    /// </summary>
    public interface IReportViewObserver
    {
        /// <summary>
        /// Notify view observers when needed so that they can update the view
        /// </summary>
        void UpdateView();
    }
}
