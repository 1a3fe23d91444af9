/*
 * Editor panel for an equipment type built from an imported 3D model file. It labels its controls
 * through the language service, binds to a view model created for the given editor, and turns
 * button clicks into calls on the selected object. That object is read through MyEquipment, which
 * is null when the selection is of another kind; the click handlers call it without a check, so
 * they expect a matching object to be selected. After each source change the parts grid is pointed
 * at that object's ModelParts, and model import replaces the model, empties its parts and rebuilds
 * it.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using System.IO;

using Infragistics.Windows.DataPresenter;
using System.Drawing.Imaging;

namespace FENRATRA.Talnedor.UI.WPF.EquipmentTypes
 {
    /// <summary>
    /// Interaction logic for MyEquipmentTypeFromShape2.xaml
    /// </summary>
    public partial class MyEquipmentTypeFromShape2 : UserControlBase
    {
        private ViewModelMyEquipmentTypeFromShape viewModel = null;
        /// <summary>
        /// UpdateUIText must follow InitializeComponent, because the named elements it writes to
        /// exist only after the XAML has loaded.
        /// </summary>
        public MyEquipmentTypeFromShape2(ISym3BaseEditor editor)
        {
            InitializeComponent();
            UpdateUIText();
            viewModel = new ViewModelMyEquipmentTypeFromShape(editor);
            DataContext = viewModel;
        }

        /// <summary>
        /// The grid columns are found by display index, so 0 gets the name header and 1 gets the
        /// color header; reordering the columns in XAML changes which column receives which text.
        /// </summary>
        private void UpdateUIText()
        {
            this.expModel.Header = LanguageService.Instance["StringParts"];
            this.dataGrid.ColumnFromDisplayIndex(0).Header = LanguageService.Instance["StringName"];
            this.dataGrid.ColumnFromDisplayIndex(1).Header = LanguageService.Instance["StringColor"];
            this.expanderVisual.Header = LanguageService.Instance["StringVisual"];
            this.expanderGeneral.Header = LanguageService.Instance["StringGeneral"];
            this.tbXOffset.Text = LanguageService.Instance["StringXOffset"];
            this.tbYOffset.Text = LanguageService.Instance["StringYOffset"];
            this.tbZOffset.Text = LanguageService.Instance["StringZOffset"];
            this.tbDirection.Text = LanguageService.Instance["StringDirection"];
            this.tbTilt.Text = LanguageService.Instance["StringTilt"];
            this.tbRoll.Text = LanguageService.Instance["StringRoll"];
            this.tbScaleX.Text = LanguageService.Instance["StringScaleX"];
            this.tbScaleY.Text = LanguageService.Instance["StringScaleY"];
            this.tbScaleZ.Text = LanguageService.Instance["StringScaleZ"];
            this.tbTexture.Text = LanguageService.Instance["StringTexture"];
            this.tbButtonBrowse.Text = LanguageService.Instance["StringBrowse"];
            this.tbPreviewImage.Text = LanguageService.Instance["StringPreviewImage"];
            this.tbButtonBrowsePreviewImage.Text = LanguageService.Instance["StringBrowse"];
            this.tbIcon32.Text = LanguageService.Instance["StringIcon"];
            this.tbButtonBrowseIcon32.Text = LanguageService.Instance["StringBrowse"];

        }

        /// <summary>
        /// The as-cast yields null when FirstObject is missing or is not a shape-based equipment
        /// type.
        /// </summary>
        private ITypeMyEquipmentFromShape MyEquipment
        {
            get
            {
                return FirstObject as ITypeMyEquipmentFromShape;
            }
        }

        private void Button_Click_SelectModelFile(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Title = dlg.Title = LanguageService.Instance["StringOpenModelFile"];
            dlg.Filter = "3D Model File (*.3ds, *.obj, *.dxf, *.dae)|*.3ds;*.obj;*.dxf;*.dae|All Files|*.*";

            // ShowDialog returns bool?, so comparing with true treats both cancel and null as "do
            // nothing".
            if (dlg.ShowDialog() == true)
            {
                // The order matters: the new file is loaded first, then the old part list is
                // emptied, and then the model is rebuilt under the object's current name.
                MyEquipment.SetModelFromFile(dlg.FileName, false);
                MyEquipment.ModelParts.Clear();
                MyEquipment.UpdateUserModel(MyEquipment.Name);
            }
        }
        private void Button_Click_SpliltModelParts(object sender, RoutedEventArgs e)
        {
        }

        private void Button_Click_BrowseTexture(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Title = dlg.Title = LanguageService.Instance["StringOpenImageFile"];
            dlg.Filter = "Image Files(*.png)|*.png";

            if (dlg.ShowDialog() == true)
            {
                MyEquipment.SetTextureFromFile(dlg.FileName);
            }
        }

        private void Button_Click_BrowsePreviewImage(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Title = "Open Image File";
            dlg.Filter = "Image Files(*.png)|*.png";

            if (dlg.ShowDialog() == true)
            {
                MyEquipment.SetPreviewImageFromFile(dlg.FileName);
            }
        }
        /// <summary>
        /// The one chosen PNG is passed to both the 16 and the 32 pixel icon setters.
        /// </summary>
        private void ButtonBrowseIcon32_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
			dlg.Title = "Open Icon File - 32x32 pixels";
			dlg.Filter = "Image Files(*.png)|*.png";

			if (dlg.ShowDialog() == true)
			{
				MyEquipment.SetCustomIcon16FromFile(dlg.FileName);
				MyEquipment.SetCustomIcon32FromFile(dlg.FileName);
            }
        }
        private void ButtonExtractModel_Click(object sender, RoutedEventArgs e)
        {
            // File.Exists returns false for a null, empty or missing path, so export stops with an
            // error message before the dialog opens.
            if (!File.Exists(MyEquipment.ModelFile))
            {
                MessageBox.Show(LanguageService.Instance["StringMoModelFileToExport"], LanguageService.Instance["StringError"],
                                MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.Title = "Model file";
            dlg.Filter = "OBJ Files(*.obj)|*.obj";
            // The save dialog starts with the object's name as the suggested file name.
            dlg.FileName = MyEquipment.Name;

            if (dlg.ShowDialog() == true)
            {
                try
                {
                    // The overwrite flag replaces any existing file at the target, and any
                    // exception from the copy is reported with the same generic error message.
                    File.Copy(MyEquipment.ModelFile, dlg.FileName, true);
                }
                catch (Exception)
                {
                    MessageBox.Show(LanguageService.Instance["StringExportModelFileFailed"], LanguageService.Instance["StringError"],
                                    MessageBoxButton.OK, MessageBoxImage.Error);
                }

            }
        }

        public override void OnClear()
        {
            base.OnClear();

        }

        /// <summary>
        /// The base call runs first so that FirstObject reflects the new selection; if the new
        /// object is not of this kind, the grid keeps its previous ItemsSource.
        /// </summary>
        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();
            if (MyEquipment != null)
            {
                dataGrid.ItemsSource = MyEquipment.ModelParts;
            }
        }
    }
}
