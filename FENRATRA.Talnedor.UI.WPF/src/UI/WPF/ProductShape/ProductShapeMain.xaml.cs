/*
 * Code-behind and view model for the panel that edits a product shape: the control loads a 3D
 * model or PNG texture into the selected shape through file dialogs, redraws it in the scene graph
 * control, toggles the unit cube and axis with matching tooltips, and copies the model file out as
 * OBJ. The view model copies offset, rotation, scale and texture values from the selection into
 * dependency properties whenever the selection changes. It also tracks whether any equipment of
 * type name "Product" exists in the project, exposing this as HasNoInstance. It listens to the
 * project's equipment add and remove events between AttachProject and DetachProject so that this
 * flag stays current.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.Interfaces;
using FENRATRA.Talnedor.UI.WPF.WinformIntegration;
using Microsoft.Win32;
using Infragistics.Windows.DataPresenter;
using FENRATRA.Talnedor.Interop;
using FENRATRA.Talnedor.UI.WPF.Shared;
using FENRATRA.UI;

namespace FENRATRA.Talnedor.UI.WPF.ProductShape
{
    /// <summary>
    /// ProductShapeMain.xaml 的交互逻辑
    /// </summary>
    public partial class ProductShapeMain : UserControlBase
    {
        private ViewModelProductShape viewModel;
        /// <summary>
        /// Casts the base class's FirstObject, so it is null whenever the first selected object is
        /// not an IProductShape; AfterSourceChange checks for that before binding the grid.
        /// </summary>
        private IProductShape ProductShape { get { return FirstObject as IProductShape; } }

        public ProductShapeMain(ISym3BaseEditor editor)
        {
            // InitializeComponent must run first because UpdateUIText and the toggle setup below
            // use the named elements it creates.
            InitializeComponent();
            UpdateUIText();

            viewModel = new ViewModelProductShape(editor);
            DataContext = viewModel;

            // Setting IsChecked in code does not raise Click, so the scene's CubeVisible is only
            // pushed from this state when AfterSourceChange calls UpdateCubeVisibility.
            ButtonShowHideUnitCube.IsChecked = true;
            UpdateToolTip();
        }

        private void UpdateUIText()
        {
            this.expModel.Header = LanguageService.Instance["StringModel"];
            this.tbButtonSelect.Text = LanguageService.Instance["StringBrowse"];
            this.tb3Disdisabled.Text = LanguageService.Instance["String3Disdisabled"];
            this.tbButtonSplit.Text = LanguageService.Instance["StringSplitModelParts"];
            // Headers are set by display index, so column 0 gets the name text and column 1 the
            // color text; reordering the columns in XAML would swap them.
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

            ButtonExtractModel.ToolTip = LanguageService.Instance["StringExtract3DModel"];
        }

        /// <summary>
        /// Each tooltip names the action the next click performs, so a visible cube shows the
        /// "hide" text and a hidden one the "show" text.
        /// </summary>
        private void UpdateToolTip()
        {
            if (sceneGraphControl.CubeVisible)
            {
                ButtonShowHideUnitCube.ToolTip = LanguageService.Instance["StringHideUnitCube"];
            }
            else
            {
                ButtonShowHideUnitCube.ToolTip = LanguageService.Instance["StringShowUnitCube"];
            }

            if (sceneGraphControl.AxisVisible)
            {
                ButtonShowHideAxis.ToolTip = LanguageService.Instance["StringHideAxis"];
            }
            else
            {
                ButtonShowHideAxis.ToolTip = LanguageService.Instance["StringShowAxis"];
            }
        }

        private void Button_Click_SelectModelFile(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Title = LanguageService.Instance["StringOpenModelFile"];
            openFileDialog.Filter = "3D Model File (*.3ds, *.obj, *.dxf, *.dae)|*.3ds;*.obj;*.dxf;*.dae|All Files|*.*";

            if (openFileDialog.ShowDialog() == true)
            {
                // The new file replaces the shape's model, and the part list from the previous
                // model is emptied; the grid shows that same collection once AfterSourceChange has
                // bound it.
                ProductShape.SetModelFromFile(openFileDialog.FileName, false);
                ProductShape.ModelParts.Clear();

                // 刷新模型
                sceneGraphControl.SetModel(ProductShape);

                // Runs after the scene is refreshed, passing the shape's current name.
                ProductShape.UpdateUserModel(ProductShape.Name);
            }
        }

        private void Button_Click_SpliltModelParts(object sender, RoutedEventArgs e)
        {
            // The scene graph control does the splitting on the model it was last given through
            // SetModel.
            sceneGraphControl.SplitModelParts();
        }

        private void Button_Click_BrowseTexture(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            // Only PNG images are offered by the filter below.
            openFileDialog.Title = openFileDialog.Title = LanguageService.Instance["StringOpenImageFile"];
            openFileDialog.Filter = "Image Files(*.png)|*.png";

            if (openFileDialog.ShowDialog() == true)
            {
                // The path is handed to the shape; no copy or check happens here.
                ProductShape.SetTextureFromFile(openFileDialog.FileName);
            }
        }

        private void ButtonShowHideUnitCube_Click(object sender, RoutedEventArgs e)
        {
            UpdateCubeVisibility();
        }

        private void UpdateCubeVisibility()
        {
            // IsChecked is a nullable bool, so Value throws InvalidOperationException if the
            // toggle is ever left indeterminate.
            sceneGraphControl.CubeVisible = ButtonShowHideUnitCube.IsChecked.Value;
            UpdateToolTip();
        }

        private void ButtonShowHideAxis_Click(object sender, RoutedEventArgs e)
        {
            UpdateAxisVisibility();
        }

        private void UpdateAxisVisibility()
        {
            sceneGraphControl.AxisVisible = ButtonShowHideAxis.IsChecked.Value;
            UpdateToolTip();
        }

        private void ButtonExtractModel_Click(object sender, RoutedEventArgs e)
        {
            // Guards the copy below: with no model file on disk, an error message is shown and no
            // save dialog opens.
            if (!File.Exists(ProductShape.ModelFile))
            {
                System.Windows.MessageBox.Show(LanguageService.Instance["StringMoModelFileToExport"], LanguageService.Instance["StringError"], MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            SaveFileDialog sf = new SaveFileDialog();
            sf.Title = "Model file";
            sf.Filter = "OBJ Files(*.obj)|*.obj";
            // The suggested file name defaults to the shape's name.
            sf.FileName = ProductShape.Name;
            if (sf.ShowDialog() == true)
            {
                try
                {
                    // The overwrite flag is true, so an existing file at the chosen path is
                    // replaced. Any failure is reported by the message box and then swallowed.
                    File.Copy(ProductShape.ModelFile, sf.FileName, true);
                }
                catch (Exception)
                {
                    System.Windows.MessageBox.Show(LanguageService.Instance["StringExportModelFileFailed"], LanguageService.Instance["StringError"], MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        public override void OnClear()
        {
            base.OnClear();
            // Passing null empties the scene when the panel is cleared.
            sceneGraphControl.SetModel(null);
        }

        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();
            // Rebinds the scene to the new source, which may be null, then re-applies both toggle
            // states because the freshly set model would otherwise not reflect the buttons.
            sceneGraphControl.SetModel(ProductShape);

            UpdateCubeVisibility();
            UpdateAxisVisibility();

            // With a null source the grid keeps whatever ItemsSource it had before.
            if (ProductShape != null)
            {
                dataGrid.ItemsSource = ProductShape.ModelParts;
            }
        }
    }

    /// <summary>
    /// Exposes the selected shape's visual and texture values as dependency properties, plus the
    /// HasNoInstance flag computed from the project's equipment.
    /// </summary>
    public class ViewModelProductShape : ViewModelBaseEntity
    {
        #region dependency properties

        /// <summary>
        /// Every editable value is a nullable double defaulting to null, and all of them share the
        /// base OnPropertyValueChanged callback so edits flow back through the base class.
        /// </summary>
        public static readonly DependencyProperty XOffsetProperty = DependencyProperty.Register("XOffset",
           typeof(double?), typeof(ViewModelProductShape), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty YOffsetProperty = DependencyProperty.Register("YOffset",
           typeof(double?), typeof(ViewModelProductShape), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty ZOffsetProperty = DependencyProperty.Register("ZOffset",
           typeof(double?), typeof(ViewModelProductShape), new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty DirectionProperty = DependencyProperty.Register("Direction",
           typeof(double?), typeof(ViewModelProductShape), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty TiltProperty = DependencyProperty.Register("Tilt",
           typeof(double?), typeof(ViewModelProductShape), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty RollProperty = DependencyProperty.Register("Roll",
           typeof(double?), typeof(ViewModelProductShape), new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty ScaleXProperty = DependencyProperty.Register("ScaleX",
           typeof(double?), typeof(ViewModelProductShape), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty ScaleYProperty = DependencyProperty.Register("ScaleY",
           typeof(double?), typeof(ViewModelProductShape), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty ScaleZProperty = DependencyProperty.Register("ScaleZ",
           typeof(double?), typeof(ViewModelProductShape), new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty TextureFileProperty = DependencyProperty.Register("TextureFile",
           typeof(string), typeof(ViewModelProductShape), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Defaults to true and has no change callback, so writes from the view are not pushed
        /// anywhere.
        /// </summary>
        public static readonly DependencyProperty HasNoInstanceProperty = DependencyProperty.Register("HasNoInstance",
           typeof(bool), typeof(ViewModelProductShape), new UIPropertyMetadata(true));
        #endregion

        public ViewModelProductShape(ISym3BaseEditor editor) : base(editor)
        { }

        protected override void OnSelectedObjectsChanged()
        {
            // The base update runs first so FirstObject reflects the new selection before each
            // property is reloaded from it.
            base.OnSelectedObjectsChanged();

            // IObjVisual			
            SetValue(XOffsetProperty);
            SetValue(YOffsetProperty);
            SetValue(ZOffsetProperty);

            SetValue(DirectionProperty);
            SetValue(TiltProperty);
            SetValue(RollProperty);			

            SetValue(ScaleXProperty);
            SetValue(ScaleYProperty);
            SetValue(ScaleZProperty);

            // IUserModel			
            SetValue(TextureFileProperty);

            CheckHasNoInstance();
        }

        /// <summary>
        /// Recomputes HasNoInstance: it stays true unless a project with equipment exists, the
        /// first selected object is a product shape, and at least one "Product" equipment is found.
        /// For example, one product in the project gives false.
        /// </summary>
        private void CheckHasNoInstance()
        {
            bool value = true;

            if (Project != null && Project.Equipment != null)
            {
                var p = FirstObject as IProductShape;
                if (p != null)
                {
                    List<IBaseEquipment> prodEquips = Project.Equipment.EquipmentByTypeName("Product");
                    if (prodEquips != null && prodEquips.Count > 0)
                    {
                        value = false;
                        // Side effect: once a product exists the shape is marked non-renamable,
                        // and nothing in this method sets it back to true.
                        p.IsRenamable = false;
                    }
                }
            }

            SetValue(HasNoInstanceProperty, value);
        }

        public override bool AttachProject(IBaseProject project)
        {
            // The base attach runs first so that Project is set before subscribing; one handler
            // serves both events.
            bool result = base.AttachProject(project);
            if (Project != null)
            {
                Project.Equipment.OnObjectsAdded += Equipment_OnObjectsAddedRemoved;
                Project.Equipment.OnObjectsRemoved += Equipment_OnObjectsAddedRemoved;
            }
            return result;
        }

        public override bool DetachProject()
        {
            if (Project != null)
            {
                // Unsubscribes before the base detach, while Project still refers to the attached
                // project.
                Project.Equipment.OnObjectsAdded -= Equipment_OnObjectsAddedRemoved;
                Project.Equipment.OnObjectsRemoved -= Equipment_OnObjectsAddedRemoved;
            }
            return base.DetachProject();
        }

        /// <summary>
        /// Any single IProduct among the added or removed objects triggers one recheck; objects
        /// that are not IBaseEquipment become null from the cast and fail the type test.
        /// </summary>
        private void Equipment_OnObjectsAddedRemoved(System.Collections.ICollection value)
        {
            bool prodChanged = false;
            foreach (object obj in value)
            {
                if (obj as IBaseEquipment is IProduct)
                {
                    prodChanged = true;
                }
            }

            if (prodChanged)
            {
                CheckHasNoInstance();
            }
        }
    }
}
