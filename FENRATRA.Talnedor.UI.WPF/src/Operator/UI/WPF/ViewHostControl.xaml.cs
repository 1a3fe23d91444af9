/*
 * Sets up an editor panel for an assembly path, a class name and a parameters string. Captions are
 * localized, and a ViewModelHostControl built from the editor becomes the DataContext. The Browse
 * button lets the user pick a .dll, whose path is written into that view model. The view model
 * holds three string dependency properties, each null by default, and passes them to SetValue
 * after the base selection handler runs.
 */
using Microsoft.Win32;
using System.Windows;
using FENRATRA.Talnedor.UI.WPF;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    /// <summary>
    /// ViewHostControl.xaml 的互動邏輯
    /// </summary>
    public partial class ViewHostControl : UserControlBase
    {
        /// <summary>
        /// InitializeComponent precedes UpdateUIText because the named elements UpdateUIText writes
        /// to exist only afterwards.
        /// </summary>
        public ViewHostControl(ISym3BaseEditor editor) 
        {
            InitializeComponent();

            UpdateUIText();

            this.DataContext = new ViewModelHostControl(editor);
        }

        private void UpdateUIText()
        {
            expGeneral.Header = LanguageService.Instance["StringGeneral"];
            tbAssemblyFullName.Text = LanguageService.Instance["StringAssemblyFullName"];
            buttonBrowse.ToolTip = LanguageService.Instance["StringBrowse"];
            tbClassName.Text = LanguageService.Instance["StringClassName"];
            tbParameters.Text = LanguageService.Instance["StringParameters"];

            expLayout.Header = LanguageService.Instance["StringLayout"];

            expVisual.Header = LanguageService.Instance["StringVisual"];
            cbVisible.Content = LanguageService.Instance["StringVisible"];

            expBinding.Header = LanguageService.Instance["StringBinding"];     
        }
        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();
        }

        /// <summary>
        /// Microsoft.Win32.OpenFileDialog.ShowDialog returns a nullable bool. Only true, meaning
        /// the user confirmed a file, goes on; cancelling leaves the stored path unchanged. The
        /// path is written with the two-argument SetValue directly onto the DataContext, so the
        /// cast requires the DataContext to still be the ViewModelHostControl set in the
        /// constructor.
        /// </summary>
        private void buttonBrowse_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDlg = new OpenFileDialog();
            openFileDlg.DefaultExt = ".dll";
            openFileDlg.Title = "Assembly";
            // The filter uses the description|pattern form, so the dialog lists only files ending
            // in .dll.
            openFileDlg.Filter = "Assembly (.dll)|*.dll";

            var dialogResult = openFileDlg.ShowDialog();

            if (dialogResult != null && dialogResult == true)
            {
                string pathName = openFileDlg.FileName;

                (this.DataContext as ViewModelHostControl).SetValue(ViewModelHostControl.AssemblyPathNameProperty, pathName);
            }
        }
    }

    #region ViewModelHostControl 

    public class ViewModelHostControl : ViewModelControl
    {
        public ViewModelHostControl(ISym3BaseEditor editor) : base(editor)
        {
        }

        protected override void OnSelectedObjectsChanged()
        {
            base.OnSelectedObjectsChanged();

            SetValue(AssemblyPathNameProperty);
            SetValue(ClassNameProperty);
            SetValue(ParametersProperty);
        }
        #region Property

        public static readonly DependencyProperty AssemblyPathNameProperty = DependencyProperty.Register("AssemblyPathName", typeof(string), typeof(ViewModelHostControl), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty ClassNameProperty = DependencyProperty.Register("ClassName", typeof(string), typeof(ViewModelHostControl), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty ParametersProperty = DependencyProperty.Register("Parameters", typeof(string), typeof(ViewModelHostControl), new UIPropertyMetadata(null, OnPropertyValueChanged));
        #endregion
    }
    #endregion
}
