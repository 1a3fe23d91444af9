namespace FENRATRA.Talnedor.UI.WPF.Equipment.PESensors
{
    /// <summary>
    /// The sensor's own geometry: where it sits along its path, its beam and head sizes and its
    /// length, edited through the panel's view model.
    /// </summary>
    public partial class PESensorsPartGeometry : UserControlBase
    {
        public PESensorsPartGeometry()
        {
            InitializeComponent();
            UpdateUIText();
        }

        private void UpdateUIText()
        {
            tbPathDistance.Text = LanguageService.Instance["StringPathDistance"];
            tbBeamWidth.Text = LanguageService.Instance["StringBeamWidth"];
            tbHeadSize.Text = LanguageService.Instance["StringHeadSize"];
            tbLength.Text = LanguageService.Instance["StringLength"];
            cbFreePositioning.Content = LanguageService.Instance["StringFreePositioning"];
        }
    }
}
