/*
 * Edits a custom equipment type's preview image and icons by letting the user pick PNG files and
 * passing each chosen path to the selected type. The selected object comes from the base control's
 * FirstObject and is used only as an ITypeMyEquipmentFromType. The view model built in the
 * constructor serves as the DataContext and is also kept in a field.
 */
using FENRATRA.Talnedor.UI.WPF.Shared;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.IO;

namespace FENRATRA.Talnedor.UI.WPF.EquipmentTypes
{
    /// <summary>
    /// Interaction logic for MyEquipmentTypeFromType2.xaml
    /// </summary>
    public partial class MyEquipmentTypeFromType2 : UserControlBase
    {
        public MyEquipmentTypeFromType2(ISym3BaseEditor editor)
        {
            this.InitializeComponent();

            this.UpdateUIText();

            this.viewModel = new ViewModelMyEquipmentTypeFromType(editor);
            this.DataContext = this.viewModel;

        }

        private void UpdateUIText()
        {
            expanderGeneral.Header = LanguageService.Instance["StringGeneral"];
            tbPreviewImage.Text = LanguageService.Instance["StringPreviewImage"];
            tbButtonBrowsePreviewImage.Text = LanguageService.Instance["StringBrowse"];
            tbIcon32.Text = LanguageService.Instance["StringIcon"];
            tbButtonBrowseIcon32.Text = LanguageService.Instance["StringBrowse"];

        }

        private ITypeMyEquipmentFromType MyEquipment
        {
            get { return this.FirstObject as ITypeMyEquipmentFromType; }
        }

        private void Button_Click_BrowsePreviewImage(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Title = "Open Image File";
            openFileDialog.Filter = "Image Files(*.png)|*.png";

            // ShowDialog returns true only when a file was confirmed; on cancel nothing is
            // changed.
            if (openFileDialog.ShowDialog() == true)
            {
                this.MyEquipment.SetPreviewImageFromFile(openFileDialog.FileName);
            }
        }

        private void ButtonBrowseIcon32_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Title = "Open Icon File - 32x32 pixels";
            openFileDialog.Filter = "Image Files(*.png)|*.png";

            // The same chosen file goes to both the 16- and 32-pixel icon setters, so one image
            // supplies both sizes.
            if (openFileDialog.ShowDialog() == true)
            {
                this.MyEquipment.SetCustomIcon16FromFile(openFileDialog.FileName);
                this.MyEquipment.SetCustomIcon32FromFile(openFileDialog.FileName);
            }
        }
        /// <summary>
        /// OnClear and AfterSourceChange only defer to the base class.
        /// </summary>
        public override void OnClear()
        {
            base.OnClear();
        }

        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();
        }

        private ViewModelMyEquipmentTypeFromType viewModel;
    }
}
