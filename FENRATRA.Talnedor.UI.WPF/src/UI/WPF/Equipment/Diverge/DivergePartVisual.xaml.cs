/*
 * Code-behind for the visual section of a diverge. It builds its XAML controls and then labels the
 * surface, base, line, line width and both side panel entries with text from the language service.
 */
#region Using Directives

using FENRATRA.Talnedor.UI.WPF.Shared;
using System.Xml.Serialization;
using System.Windows.Controls;

#endregion // Using Directives

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Diverge
{
    /// <summary>
    /// Class to contain visual resource section of diverge
    /// </summary>
    public partial class DivergePartVisual : UserControlBase
    {
        #region Constructors

        public DivergePartVisual()
        {
            InitializeComponent();
            UpdateUIText();
        }

        #endregion Constructors

        #region Private Methods

        /// <summary>
        /// The text is set only here at construction, so the labels keep the language that was
        /// active when the control was created.
        /// </summary>
        void UpdateUIText()
        {
            tbSurface.Text = LanguageService.Instance["StringSurface"];
            tbBase.Text = LanguageService.Instance["StringBase"];
            tbLine.Text = LanguageService.Instance["StringLine"];
            tbLineWidth.Text = LanguageService.Instance["StringLineWidth"];
            tbLeftSidePanel.Text = LanguageService.Instance["StringLeftSidePanel"];
            tbRightSidePanel.Text = LanguageService.Instance["StringRightSidePanel"];
        }

        #endregion Private Methods
    }
}
