using FENRATRA.Talnedor.Interfaces;
using FENRATRA.Undo;

using Infragistics.Controls.Editors;

using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using static FENRATRA.ToolMath;

namespace FENRATRA.Talnedor.UI.WPF
{
    #region ViewCamera Class
    /// <summary>
    /// ViewCamera.xmal custom control XAML helpers
    /// </summary>
    public partial class ViewCamera : UserControlBase
    {
        #region Fields
        /// <summary>
        /// ViewModel for the camera
        /// </summary>
        private ViewModelCamera viewModelCamera;

        /// <summary>
        /// Collection for old transform data
        /// </summary>
        private ObservableCollection<ILayerTransformation> m_OldLayerTransform;

        /// <summary>
        /// Hash code for old transform data
        /// </summary>
        private int m_OldTransformHash;
        #endregion

        #region Constructors

        #region ViewCamera
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="editor"></param>
        public ViewCamera(ISym3BaseEditor editor)
        {
            // Initialise UI
            InitializeComponent();

            // The localised text is set before the DataContext is attached. The column headers are
            // addressed by display index, so reordering the grid columns needs matching changes
            // here. Indices 2 to 4 get no header from this code.
            UpdateUIText();

            // Connect view model
            if (viewModelCamera != null) viewModelCamera.OnSelectionChanged -= new OnSelectionChangedHandler(viewModel_OnSelectionChanged);
            // The constructor is the only place that assigns viewModelCamera, so the unsubscribe
            // line just above does nothing at construction. It only matters if this wiring is
            // moved to code that runs more than once.
            viewModelCamera = new ViewModelCamera(editor);
            this.DataContext = viewModelCamera;
            viewModelCamera.OnSelectionChanged += new OnSelectionChangedHandler(viewModel_OnSelectionChanged);
        }
        #endregion
        #endregion

        #region Methods

        #region UpdateUIText
        /// <summary>
        /// Update UI text
        /// </summary>
        private void UpdateUIText()
        {
            // Each lookup uses a resource key. A missing key shows whatever the language service
            // returns for it.
            expGeneral.Header = LanguageService.Instance["StringGeneral"];
            tbProjection.Text = LanguageService.Instance["StringProjection"];
            cbOnlyapplyintopview.Content = LanguageService.Instance["StringOnlyapplyintopview"];
            tbTarget.Text = LanguageService.Instance["StringTarget"];

            expLayers.Header = LanguageService.Instance["StringLayers"];

            // ColumnFromDisplayIndex follows the current display order, not the declaration order.
            dataGrid.ColumnFromDisplayIndex(0).Header = LanguageService.Instance["StringName2"];
            dataGrid.ColumnFromDisplayIndex(1).Header = LanguageService.Instance["StringVisible"];
            dataGrid.ColumnFromDisplayIndex(5).Header = LanguageService.Instance["StringRotationCentreX"];
            dataGrid.ColumnFromDisplayIndex(6).Header = LanguageService.Instance["StringRotationCentreY"];
            dataGrid.ColumnFromDisplayIndex(7).Header = LanguageService.Instance["StringRotationCentreZ"];
            dataGrid.ColumnFromDisplayIndex(8).Header = LanguageService.Instance["StringDirection"];
            dataGrid.ColumnFromDisplayIndex(9).Header = LanguageService.Instance["StringTilt"];
            dataGrid.ColumnFromDisplayIndex(10).Header = LanguageService.Instance["StringRoll"];
            dataGrid.ColumnFromDisplayIndex(11).Header = LanguageService.Instance["StringScaleX"];
            dataGrid.ColumnFromDisplayIndex(12).Header = LanguageService.Instance["StringScaleY"];
            dataGrid.ColumnFromDisplayIndex(13).Header = LanguageService.Instance["StringScaleZ"];

            btnApplyViewToCamera.Content = LanguageService.Instance["StringApplyViewToCamera"];
            btnApplyViewToCamera.ToolTip = LanguageService.Instance["StringApplyViewToCameraTooltip"];

            btnSetViewToCamera.Content = LanguageService.Instance["StringSetViewToCamera"];
            btnSetViewToCamera.ToolTip = LanguageService.Instance["StringSetViewToCameraTooltip"];
        }
        #endregion

        #region Event Handlers

        #region viewModel_OnSelectionChanged
        /// <summary>
        /// ViewModel selection has changed
        /// </summary>
        private void viewModel_OnSelectionChanged()
        {
            // This can fire before the view model exists, so it returns early in that case.
            if (viewModelCamera is null) return;

            //camera layers data grid

            ICamera cam = viewModelCamera.FirstObject as ICamera;
            if (cam != null)
            {
                // A new snapshot is taken for each newly selected camera, so an undo never mixes
                // transforms from two cameras.
                dataGrid.ItemsSource = cam.Transforms;
                // When the selection is not an ICamera, the snapshot is dropped, and
                // AfterOperation then records nothing.
                BeforeOperation();
            }
            else
                m_OldLayerTransform = null;
        }
        #endregion

        #region DataGrid_CurCellChange
        /// <summary>
        /// Layer data grid cell value changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGrid_CurCellChange(object sender, EventArgs e)
        {
            // This runs on every cell change. Only a change to the serialised transforms creates
            // an undo step.
            AfterOperation("Update Camera Layer Transformation");
        }
        #endregion

        #region BeforeOperation
        /// <summary>
        /// Before operation for caputring the camera layer transform 
        /// undo information (if needed) into m_OldLayerTransform
        /// and create an undo operation (if needed).
        /// </summary>
        private void BeforeOperation()
        {
            // An operation is opened before the snapshot, so the later Commit closes an operation
            // that covers this edit.
            UndoManager.Instance?.NewOperation();

            // BeforeOperation assumes the selected object is a Camera, and the loop dereferences
            // it without a check.
            Camera? camera = viewModelCamera.FirstObject as Camera;

            // extract the copy of all camera layer transformation data present at beginning of operation 
            m_OldLayerTransform = new ObservableCollection<ILayerTransformation>();
            // The items are deep-copied through an XML round trip, so later edits to the live
            // transforms do not change the stored old state.
            string oldTransformXml = "";
            foreach (LayerTransform i in camera!.Transforms)
            {
                LayerTransform itemCopy = new LayerTransform();
                oldTransformXml += i.ToXmlString();
                itemCopy.FromXmlString(i.ToXmlString());
                m_OldLayerTransform.Add(itemCopy);
            }
            // Changes are detected by comparing hashes of the joined XML. Two different XML
            // strings with the same hash would count as no change.
            m_OldTransformHash = oldTransformXml.GetHashCode();
        }
        #endregion

        #region AfterOperation
        /// <summary>
        /// After operation for checking any changes to camera layer transform data were made,
        /// undo info exists and record any undoable action
        /// </summary>
        private void AfterOperation(string operationDescription)
        {
            // no old transform data to check
            if (m_OldLayerTransform is null) return;

            // extract the copy of all camera layer transformation data present at end of operation 
            Camera? camera = viewModelCamera.FirstObject as Camera;
            // The same copy method is used as in BeforeOperation, so the old and new hashes are
            // comparable.
            ObservableCollection<ILayerTransformation> newLayerTransform = new ObservableCollection<ILayerTransformation>();
            string newTransformXml = "";
            foreach (LayerTransform i in camera!.Transforms)
            {
                LayerTransform itemCopy = new LayerTransform();
                newTransformXml += i.ToXmlString();
                itemCopy.FromXmlString(i.ToXmlString());
                newLayerTransform.Add(itemCopy);
            }
            int newHash = newTransformXml.GetHashCode();

            // An unchanged hash means no undo entry and no commit, and the open operation stays as
            // it is.
            if (m_OldTransformHash != newHash)
            {
                // The old and new collections are copies, so undo and redo do not depend on later
                // changes to the live transforms.
                camera?.TrackUndoChange("Transforms",m_OldLayerTransform,newLayerTransform);
                UndoManager.Instance?.Commit(operationDescription);

                // if user changes item again, we are ready for current new change to be 
                // flagged correctly so pre-create an operation record
                BeforeOperation();
            }
        }
        #endregion

        #region btnApplyViewToCamera_Click
        /// <summary>
        /// Click event handler for Apply view to camera button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnApplyViewToCamera_Click(object sender, RoutedEventArgs e)
        {
            // Both handlers need an operator editor and a selected Camera, and they do nothing
            // without either.
            ISym3OperatorEditor editor = CurrentEditor as ISym3OperatorEditor; 
            ICamera? camera = viewModelCamera?.FirstObject as Camera;
            if (editor is null || camera is null) return;

            IView3DData cameraView = editor.Design3DView.ManagedView.Matrix;
            // The view matrix holds rotation in radians, and the camera properties are in degrees,
            // so pi/2 is stored as 90.
            viewModelCamera!.SetPropertyValue("RotateX", RadianToDegree(cameraView.RotateX));
            viewModelCamera.SetPropertyValue("RotateY", RadianToDegree(cameraView.RotateY));
            viewModelCamera.SetPropertyValue("RotateZ", RadianToDegree(cameraView.RotateZ));
            viewModelCamera.SetPropertyValue("TranslateX", cameraView.TranslateX);
            viewModelCamera.SetPropertyValue("TranslateY", cameraView.TranslateY);
            viewModelCamera.SetPropertyValue("TranslateZ", cameraView.TranslateZ);
            // Angle, Distance and Scale go straight onto the camera instead of through the view
            // model. The panel shows them only after OnSelectedObjectsChanged runs again.
            camera.Angle = cameraView.Angle;
            camera.Distance = cameraView.Distance;
            camera.ScaleX = cameraView.ScaleX;
            camera.ScaleY = cameraView.ScaleY;
            camera.ScaleZ = cameraView.ScaleZ;
        }
        #endregion

        #region btnSetViewToCamera_Click
        /// <summary>
        /// Click event handler for Set view to camera button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSetViewToCamera_Click(object sender, RoutedEventArgs e)
        {
            ISym3OperatorEditor editor = CurrentEditor as ISym3OperatorEditor;
            ICamera? camera = viewModelCamera?.FirstObject as Camera;
            if (editor is null || camera is null) return;

            // This is the reverse direction: the camera's ViewData replaces the 3D view's matrix.
            editor.Design3DView.ManagedView.Matrix = camera.ViewData;
        }
        #endregion

        #endregion
        #endregion
    }
    #endregion
}
