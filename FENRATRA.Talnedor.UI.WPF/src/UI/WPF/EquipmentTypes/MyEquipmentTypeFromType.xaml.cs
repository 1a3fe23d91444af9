/*
 * Editor panel for an equipment type derived from another type. It labels its preview-image
 * controls, binds to a ViewModelMyEquipmentTypeFromType created for the editor, and hands a PNG
 * chosen by the user to the selected object as its preview image.
 */
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.DataPresenter;


namespace FENRATRA.Talnedor.UI.WPF.EquipmentTypes
 {
    /// <summary>
    /// Interaction logic for MyEquipmentTypeFromType.xaml
    /// </summary>
    public partial class MyEquipmentTypeFromType : UserControlBase
    {
        private ViewModelMyEquipmentTypeFromType viewModel = null;
        public MyEquipmentTypeFromType(ISym3BaseEditor editor)
        {
            InitializeComponent();
            UpdateUIText();
            viewModel = new ViewModelMyEquipmentTypeFromType(editor);
            DataContext = viewModel;
        }

        private void viewAddRemove_OnClose(string propertyName)
        {
            
        }
        private void viewAddRemove_OnAdd(string propertyName)
        {

        }

        private void UpdateUIText()
        {
            this.tbPreviewImage.Text = LanguageService.Instance["StringPreviewImage"];
            this.tbButtonBrowsePreviewImage.Text = LanguageService.Instance["StringBrowse"];
        }

        /// <summary>
        /// Null when FirstObject is absent or is not a type-based equipment object; the browse
        /// handler uses it without a check.
        /// </summary>
        private ITypeMyEquipmentFromType MyEquipment
        {
            get
            {
                return FirstObject as ITypeMyEquipmentFromType;
            }
        }

        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();

            _ = CurrentProject;
        }
        private void Button_Click_BrowsePreviewImage(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Title = "Open Image File";
            dlg.Filter = "Image Files(*.png)|*.png";

            // Only a confirmed dialog (true, not false or null) sends the file to the selected
            // object.
            if (dlg.ShowDialog() == true)
            {
                MyEquipment.SetPreviewImageFromFile(dlg.FileName);
            }
        }
        private void buttonAddRemove_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
