/*
 * Builds a reduced property view with only Layout and Visual sections, backed by a
 * ViewModelControlShape that is created from the editor the view receives. Unlike the panel view
 * model, this one derives from ViewModelControl, and it adds no behaviour of its own.
 */
using System.Windows;
using System.Windows.Controls;
using FENRATRA.Talnedor.UI.WPF;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    /// <summary>
    /// ViewControlShape.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ViewControlShape : UserControlBase
    {
        /// <summary>
        /// ViewControlShape
        /// </summary>
        /// <param name="editor"></param>
        public ViewControlShape(ISym3BaseEditor editor)
        {
            // The named expanders exist only after InitializeComponent has run.
            this.InitializeComponent();
            this.UpdateUIText();
            this.DataContext = new ViewModelControlShape(editor);
        }

        /// <summary>
        /// Only two expander headers are localized here.
        /// </summary>
        void UpdateUIText()
        {
            this.expLayout.Header = LanguageService.Instance["StringLayout"];
            this.expVisual.Header = LanguageService.Instance["StringVisual"];
        }
    }

    /// <summary>
    /// ViewModelControlShape
    /// </summary>
    public class ViewModelControlShape : ViewModelControl
    {
        /// <summary>
        /// ViewModelControlShape
        /// </summary>
        /// <param name="editor"></param>
        public ViewModelControlShape(ISym3BaseEditor editor) : base(editor)
        {
        }

        /// <summary>
        /// OnSelectedObjectsChanged
        /// </summary>
        protected override void OnSelectedObjectsChanged()
        {
            // Forwards unchanged to ViewModelControl.
            base.OnSelectedObjectsChanged();
        }
    }
}
