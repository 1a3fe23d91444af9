/*
 * Provides the WPF editor panel for an equipment type whose look comes from a 3D model file. The
 * constructor localizes every caption, installs a ViewModelMyEquipmentTypeFromShape as DataContext
 * and pre-checks the unit-cube toggle. The button handlers open file dialogs and pass the chosen
 * paths to the selected object, reached through MyEquipment, while sceneGraphControl draws that
 * object. The cube and axis toggles copy their checked state into sceneGraphControl and then
 * reword their tooltips. AfterSourceChange rebinds the scene, the toggles and the parts grid
 * whenever the edited object changes, and OnClear empties the scene.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.IO;
using FENRATRA.Talnedor.Equipment;

namespace FENRATRA.Talnedor.UI.WPF.EquipmentTypes
{
    /// <summary>
    /// Interaction logic for MyEquipmentTypeFromShape.xaml
    /// </summary>
    public partial class MyEquipmentTypeFromShape : UserControlBase
    {
        /// <summary>
        /// Created once in the constructor and used only as DataContext, so XAML bindings resolve
        /// against it.
        /// </summary>
        private ViewModelMyEquipmentTypeFromShape viewModel;

        public MyEquipmentTypeFromShape(ISym3BaseEditor editor)
            : base()
        {
            // Must run before UpdateUIText, because the named elements it fills are created here
            // and would still be null otherwise.
            InitializeComponent();

            UpdateUIText();

            this.viewModel = new ViewModelMyEquipmentTypeFromShape(editor);
            this.DataContext = this.viewModel;

            // Setting IsChecked in code raises no Click, so CubeVisible is not changed yet;
            // AfterSourceChange later pushes this checked state into the scene through
            // UpdateCubeVisibility.
            this.ButtonShowHideUnitCube.IsChecked = true;
            UpdateToolTip();
        }

        private void UpdateUIText()
        {
            this.expModel.Header = LanguageService.Instance["StringModel"];
            this.tbButtonSelect.Text = LanguageService.Instance["StringBrowse"];
            this.tb3Disdisabled.Text = LanguageService.Instance["String3Disdisabled"];
            this.tbButtonSplit.Text = LanguageService.Instance["StringSplitModelParts"];

            // Headers are assigned by current display position, so this assumes the name column is
            // shown first and the color column second.
            this.dataGrid.ColumnFromDisplayIndex(0).Header = LanguageService.Instance["StringName"];
            this.dataGrid.ColumnFromDisplayIndex(1).Header = LanguageService.Instance["StringColor"];

            this.expanderVisual.Header = LanguageService.Instance["StringVisual"];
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

            this.ButtonExtractModel.ToolTip = LanguageService.Instance["StringExtract3DModel"];

        }

        /// <summary>
        /// Null when there is no first object or it is not ITypeMyEquipmentFromShape; the click
        /// handlers below dereference it directly, so they rely on such an object being selected.
        /// </summary>
        private ITypeMyEquipmentFromShape MyEquipment
        {
            get
            {
                return FirstObject as ITypeMyEquipmentFromShape;
            }
        }

        /// <summary>
        /// Each tooltip names the action a click would take: with the cube visible it reads as
        /// hide, otherwise as show.
        /// </summary>
        private void UpdateToolTip()
        {
            if (this.sceneGraphControl.CubeVisible)
            {
                this.ButtonShowHideUnitCube.ToolTip = LanguageService.Instance["StringHideUnitCube"];
            }
            else
            {
                this.ButtonShowHideUnitCube.ToolTip = LanguageService.Instance["StringShowUnitCube"];

            }

            if (this.sceneGraphControl.AxisVisible)
            {
                this.ButtonShowHideAxis.ToolTip = LanguageService.Instance["StringHideAxis"];
            }
            else
            {
                this.ButtonShowHideAxis.ToolTip = LanguageService.Instance["StringShowAxis"];
            }

        }

        private void Button_Click_SelectModelFile(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog();
            dialog.Title = dialog.Title = LanguageService.Instance["StringOpenModelFile"];
            dialog.Filter = "3D Model File (*.3ds, *.obj, *.dxf, *.dae)|*.3ds;*.obj;*.dxf;*.dae|All Files|*.*";
            if (dialog.ShowDialog() == true)
            {
                // The old ModelParts are cleared after the new model is loaded and before the
                // scene is rebuilt, so the parts grid never lists parts left over from the
                // previous model.
                this.MyEquipment.SetModelFromFile(dialog.FileName, false);
                this.MyEquipment.ModelParts.Clear();
                this.sceneGraphControl.SetModel(this.MyEquipment);
                this.MyEquipment.UpdateUserModel(this.MyEquipment.Name);
            }
        }

        private void Button_Click_SpliltModelParts(object sender, RoutedEventArgs e)
        {
            this.sceneGraphControl.SplitModelParts();
        }

        private void Button_Click_BrowseTexture(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog();
            dialog.Title = dialog.Title = LanguageService.Instance["StringOpenImageFile"];
            // Only PNG files can be picked as a texture.
            dialog.Filter = "Image Files(*.png)|*.png";
            if (dialog.ShowDialog() == true)
            {
                this.MyEquipment.SetTextureFromFile(dialog.FileName);
            }
        }

        private void Button_Click_BrowsePreviewImage(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog();
            dialog.Title = "Open Image File";
            dialog.Filter = "Image Files(*.png)|*.png";
            if (dialog.ShowDialog() == true)
            {
                this.MyEquipment.SetPreviewImageFromFile(dialog.FileName);
            }
        }

        private void ButtonShowHideUnitCube_Click(object sender, RoutedEventArgs e)
        {
            UpdateCubeVisibility();
        }

        private void UpdateCubeVisibility()
        {
            // IsChecked is read through .Value, so the toggle must hold true or false, never null.
            this.sceneGraphControl.CubeVisible = this.ButtonShowHideUnitCube.IsChecked.Value;
            UpdateToolTip();
        }

        private void ButtonShowHideAxis_Click(object sender, RoutedEventArgs e)
        {
            UpdateAxisVisibility();
        }

        private void UpdateAxisVisibility()
        {
            this.sceneGraphControl.AxisVisible = this.ButtonShowHideAxis.IsChecked.Value;
            UpdateToolTip();
        }

        private void ButtonExtractModel_Click(object sender, RoutedEventArgs e)
        {
            // File.Exists also returns false for a null or empty path, so an object with no model
            // file ends here with an error and no save dialog.
            if (!File.Exists(this.MyEquipment.ModelFile))
            {
                MessageBox.Show(LanguageService.Instance["StringMoModelFileToExport"], LanguageService.Instance["StringError"], MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            var dialog = new SaveFileDialog();
            dialog.Title = "Model file";
            dialog.Filter = "OBJ Files(*.obj)|*.obj";
            // The equipment name is offered as the default file name, and the filter limits the
            // target to .obj.
            dialog.FileName = this.MyEquipment.Name;
            if (dialog.ShowDialog() == true)
            {
                try
                {
                    // The third argument lets the copy overwrite an existing target; any exception
                    // from the copy is caught and reported in a message box only.
                    File.Copy(this.MyEquipment.ModelFile, dialog.FileName, true);
                }
                catch (Exception)
                {
                    MessageBox.Show(LanguageService.Instance["StringExportModelFileFailed"], LanguageService.Instance["StringError"], MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
            }
        }

        public override void OnClear()
        {
            base.OnClear();
            // Runs after the base clear, so the scene is emptied once the control's own state is
            // reset.
            this.sceneGraphControl.SetModel(null);
        }

        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();
            // Reapplying both toggles after SetModel keeps the new scene in step with the buttons,
            // including the cube state checked in the constructor, and refreshes both tooltips.
            this.sceneGraphControl.SetModel(this.MyEquipment);

            UpdateCubeVisibility();
            UpdateAxisVisibility();

            if (this.MyEquipment != null)
            {
                // When the new source is not this equipment type, the grid keeps whatever
                // ItemsSource it had before.
                this.dataGrid.ItemsSource = this.MyEquipment.ModelParts;
            }
        }
    }
}
