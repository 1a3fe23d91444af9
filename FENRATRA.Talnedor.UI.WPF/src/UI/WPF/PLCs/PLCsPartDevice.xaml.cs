/*
 * Builds the device part of the PLC editor and fills its four field labels with localized strings,
 * each looked up by key from the shared language service.
 */
using System.Windows.Controls;
using FENRATRA.Talnedor.UI.WPF.Shared;

namespace FENRATRA.Talnedor.UI.WPF.PLCs
{
    /// <summary>
    /// Device Part
    /// </summary>
    public partial class PLCsPartDevice : UserControlBase
    {
        #region Constructor

        /// <summary>
        /// Create instance of this class
        /// </summary>
        public PLCsPartDevice()
        {
            InitializeComponent();

            // Runs after InitializeComponent because the named text blocks it writes to exist only
            // once the markup has been loaded.
            UpdateUIText();
        }

        private void UpdateUIText()
        {
            tbIPAddress.Text = LanguageService.Instance["StringIPAddress"];
            tbID.Text = LanguageService.Instance["StringID2"];
            tbType.Text = LanguageService.Instance["StringType2"];
            tbConfiguration.Text = LanguageService.Instance["StringConfiguration"];
        }

        #endregion
    }
}
