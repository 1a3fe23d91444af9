namespace FENRATRA.Talnedor.UI.WPF.Equipment.PESensors
{
    /// <summary>The sensor's state (blocked or clear), shown and set through the panel's view model.</summary>
    public partial class PESensorsPartOperation : UserControlBase
    {
        public PESensorsPartOperation()
        {
            InitializeComponent();
            cbStatus.Content = LanguageService.Instance["StringStatus"];
        }
    }
}
