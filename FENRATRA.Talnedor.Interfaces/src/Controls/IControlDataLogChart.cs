/*
 * Declares a data-log chart control's contract: a chart name and its visibility, plus dark theme,
 * print and export switches.
 */
namespace FENRATRA.Talnedor.Controls
{
    public interface IControlDataLogChart : IControlLogic
    {
        string ChartName { get; set; }
        bool ShowChartName { get; set; }
        bool IsDarkTheme { get; set; }
        bool IsPrintEnabled { get; set; }
        bool IsExportEnabled { get; set; }
    }
}
