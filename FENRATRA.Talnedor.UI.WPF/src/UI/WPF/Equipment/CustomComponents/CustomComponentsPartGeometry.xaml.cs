/*
 * Sets the size expander header and the X, Y and Z scale labels from LanguageService, once, after
 * InitializeComponent has created those named elements.
 */
using System.Windows;
using System.Windows.Controls;
using FENRATRA.Talnedor.UI.WPF.Main;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.CustomComponents
{
    /// <summary>
    /// Interaction logic for CustomComponentsPartGeometry.xaml
    /// </summary>
    public partial class CustomComponentsPartGeometry : UserControlBase
    {
        #region Constructor

        public CustomComponentsPartGeometry()
        {
            this.InitializeComponent();

            UpdateUIText();
        }


        #endregion

        /// <summary>
        /// The texts are looked up by key and not refreshed after construction.
        /// </summary>
        private void UpdateUIText()
        {
            this.expSize.Header = LanguageService.Instance["StringSize"];
            this.tbScaleX.Text = LanguageService.Instance["StringScaleX"];
            this.tbScaleY.Text = LanguageService.Instance["StringScaleY"];
            this.tbScaleZ.Text = LanguageService.Instance["StringScaleZ"];
        }
    }
}
