/*
 * Describes a 3D view tab that stores a background colour and an active camera. It pushes the
 * camera's state into an optional rendering view whenever either one is attached or the camera
 * reports a change. A private snapshot of the camera's lock and projection settings is refreshed
 * after each push and supplies the previous value when a change is recorded for undo. An internal
 * camera stands in whenever no other camera is assigned, and only that camera is written to and
 * read from XML.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;
using FENRATRA.Attributes;
using FENRATRA.Undo;

namespace FENRATRA.Talnedor
{
    public class View : Sym3BaseObject, IView3D
    {
        /// <summary>
        /// Snapshot of the camera's settings as last applied. Camera_PropertyChanged reads the old
        /// value of a tracked property from it before the snapshot is refreshed.
        /// </summary>
        protected class ViewControlState
        {
            public bool BlockRotation { get; set; }
            public bool BlockTranslation { get; set; }
            public bool BlockZoom { get; set; }
            public ProjectionType Projection { get; set; }
            public IResourceMenu Menu { get; set; }
        }

        private Color m_backgroundColor = Color.FromArgb(255, 247, 247, 254);
        /// <summary>
        /// Rendering view that settings are pushed to; it is null while none is attached, and many
        /// methods then return early or use the stored fields.
        /// </summary>
        private IMView3D m_managedView;
        /// <summary>
        /// Created in the constructor and never reassigned. It is the fallback active camera and
        /// the camera that gets serialised.
        /// </summary>
        private ICamera m_internalCamera;
        /// <summary>
        /// Currently active camera, which may come from outside; its PropertyChanged event is
        /// subscribed while it is active.
        /// </summary>
        private ICamera m_camera;
        private ViewControlState _currentValues;

        /// <summary>
        /// The snapshot is created before Camera is assigned, because assigning a camera subscribes
        /// to its changes, and both the change handler and SaveControlState write to the snapshot.
        /// </summary>
        public View(IBaseProject project)
            : base(project)
        {
            m_internalCamera = new Camera(project);
            _currentValues = new ViewControlState();
            Camera = m_internalCamera;
            ViewType = View3DType.Edit;
        }

        public override string Name
        {
            get => base.Name;
            set
            {
                if (ManagedView != null)
                    ManagedView.ViewName = value;
                base.Name = value;
            }
        }

        public override string TypeName
        {
            get { return "View"; }
        }

        public override int ImageOpenedIndex
        {
            get { return 5; }
        }

        public override int ImageClosedIndex
        {
            get { return 4; }
        }

        public override string ToXmlString()
        {
            ToolXmlFormatterHelper _helper = new ToolXmlFormatterHelper("View");

            _helper.AddString(base.ToXmlString());

            // Opened is written only when true. A missing element on load leaves IsOpened as it
            // was, which is false for a new view.
            if (IsOpened)
                _helper.AddElement("Opened", IsOpened);

            _helper.AddElement("BackgroundColor", m_backgroundColor);

            // The camera is always saved; while a managed view exists, the view's current matrix
            // is copied into it first.
            if (m_internalCamera != null)
            {
                if (m_managedView != null)
                    m_internalCamera.ViewData = m_managedView.Matrix;
                _helper.AddString(m_internalCamera.ToXmlString());
            }
            return _helper.ToString();
        }

        public override void FromXmlString(string xmlText)
        {
            IToolXmlToObjectHelper _helper = new ToolXmlToObjectHelper(xmlText);
            FromXmlString(_helper);
        }

        public override void FromXmlString(XElement rootElement)
        {
            IToolXmlToObjectHelper _helper = new ToolXmlToObjectHelper(rootElement);
            FromXmlString(_helper);
        }

        /// <summary>
        /// Each element is optional, and a missing one keeps the current value. IsOpened is set
        /// directly, so no tab events are raised. The camera data goes into the internal camera
        /// even when another camera is active.
        /// </summary>
        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            base.FromXmlString(helper);
            if (helper.Exists("Opened"))
                IsOpened = helper.GetBoolean("Opened");

            if (helper.Exists("BackgroundColor"))
                m_backgroundColor = helper.GetColor("BackgroundColor");

            if (m_internalCamera != null)
            {
                if (helper.Exists("Camera"))
                    m_internalCamera.FromXmlString(helper.GetXElement("Camera"));
            }
        }

        public override object Image16
        {
            get { return FENRATRA.Resources.SharedResources.Talnedor_3DDesign_16; }
        }

        public override object Image32
        {
            get { return FENRATRA.Resources.SharedResources.Talnedor_3DDesign_32; }
        }

        /// <summary>
        /// While a rendering view is attached, the getter reports that view's colour. The setter
        /// updates both the stored field and the view, and the field is what gets saved.
        /// </summary>
        [Browsable(true)]
        [Category("Style")]
        [DisplayName("Background Color")]
        public Color BackgroundColor
        {
            get
            {
                if (m_managedView == null)
                    return m_backgroundColor;
                else
                    return m_managedView.BackgroundColor;
            }
            set
            {
                m_backgroundColor = value;
                if (m_managedView != null)
                    m_managedView.BackgroundColor = value;
            }
        }

        public View3DType ViewType { get; set; }

        /// <summary>
        /// Attaching a view first applies the active camera's settings and then the stored
        /// background colour; setting null only detaches the view.
        /// </summary>
        public IMView3D ManagedView
        {
            get { return m_managedView; }
            set
            {
                m_managedView = value;
                if (m_managedView != null)
                {
                    UpdateView();
                    m_managedView.BackgroundColor = m_backgroundColor;
                }
            }
        }

        /// <summary>
        /// Reassigning the same camera only refreshes the view. Otherwise the change handler moves
        /// from the old camera to the new one. Null selects the internal camera, so the active
        /// camera is not left null.
        /// </summary>
        public ICamera Camera
        {
            get { return m_camera; }
            set
            {
                if (m_camera == value)
                {
                    UpdateView();
                    return;
                }

                if (Camera != null)
                {
                    Camera.PropertyChanged -= Camera_PropertyChanged;
                }

                m_camera = value;
                if (m_camera == null)
                {
                    m_camera = m_internalCamera;
                }
                if (Camera != null)
                {
                    Camera.PropertyChanged += Camera_PropertyChanged;
                }
                UpdateView();
            }
        }

        /// <summary>
        /// Does nothing until both a rendering view and a camera exist. Rendering is switched off
        /// while the matrix, projection, layers, layer transforms and manipulator locks are copied
        /// from the camera. The snapshot is then refreshed, so later changes are compared against
        /// these values.
        /// </summary>
        public void UpdateView()
        {
            if (m_managedView == null)
                return;
            if (m_camera == null)
                return;

            Sym3Project.IsRenderingEnabled = false;

            m_managedView.Matrix = m_camera.ViewData;
            m_managedView.SetProjectionType((int)m_camera.Projection, m_camera.OrthoInTopViewOnly);
            m_managedView.SetLayers(m_camera.Layers);
            m_managedView.SetLayerTransformations(m_camera.Transforms.ToList<IMLayerTransformation>(), false);
            m_managedView.BlockManipulator(m_camera.BlockRotation, m_camera.BlockTranslation, m_camera.BlockZoom);
            SaveControlState();

            Sym3Project.IsRenderingEnabled = true;
        }

        public void Locate(IBaseEquipment equipment)
        {
            if (equipment == null)
                return;
            if (ManagedView == null)
                return;

            List<IMComponent3D> elements = new List<IMComponent3D>();
            elements.Add(equipment.ManagedComponent3D);
            ManagedView.ZoomToComponents(elements);
        }

        /// <summary>
        /// Selects the equipment whenever a view exists, but follows it only when its type is a
        /// basic shape.
        /// </summary>
        public void FollowBasicShape(IBaseEquipment equipment)
        {
            if (equipment == null)
                return;
            if (ManagedView == null)
                return;

            equipment.Selected = true;
            if (equipment.TypeEquipment is IEquipmentTypeBasicShape)
                ManagedView.FollowProduct();
        }

        public void FollowProduct()
        {
            if (ManagedView == null)
                return;

            ManagedView.FollowProduct();
        }

        #region IApplicationTab Members

        public event TabEventHandler OnTabOpened;
        public event TabEventHandler OnTabClosed;
        public event TabEventHandler OnTabClosing;

        public bool IsOpened { get; private set; }

        /// <summary>
        /// Handlers run before IsOpened becomes true and receive null event arguments.
        /// </summary>
        public void Open()
        {
            if (OnTabOpened != null)
                OnTabOpened(this, null);

            IsOpened = true;
        }

        /// <summary>
        /// A closing handler that sets Cancel keeps the tab open and makes this method return
        /// false. Otherwise IsOpened is cleared before the closed event fires.
        /// </summary>
        public bool Close()
        {
            CancelEventArgs args = new CancelEventArgs();
            if (OnTabClosing != null)
                OnTabClosing(this, args);

            if (args.Cancel)
                return false;

            IsOpened = false;

            if (OnTabClosed != null)
                OnTabClosed(this, null);

            return true;
        }

        public Rectangle? PreferredBounds { get; set; }

        #endregion

        /// <summary>
        /// En este m todo se controlan las propiedades del view que quiero incluir en el undo , esta propiedad se usa en el Undo de Blocks, 
        /// porque con un click sobre los botones de "manipulador" para darle un efecto de isometrica izquierda hay que ejecutar otras acciones sobre el view 
        /// </summary>
        void Camera_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to these names are recorded for undo; the view updates below depend on
            // the name alone.
            string[] propertyNameTracked = new string[] { "BlockRotation", "BlockTranslation", "BlockZoom", "Projection","Menu" };

            if (m_managedView == null)
                return;

            // Rendering stays off while the view is updated and is switched back on at the end.
            Sym3Project.Renderer.IsRenderingEnabled = false;

            //Se controlan los cambios para el undo , haciendo backups de las propiedades para ver si han cambiado.
            if (UndoManager.Instance != null && UndoManager.Instance.Enabled && propertyNameTracked.Contains( e.PropertyName))
            {
                BaseObject boCamera = m_camera as BaseObject;
                // Example: BlockZoom goes from false to true. The camera now reports true while
                // the snapshot still holds false, so false is recorded as the value before and
                // true as the value after.
                object oldValue = m_camera.GetPropertyValue(e.PropertyName); 
                object newValue = _currentValues.GetPropertyValue(e.PropertyName);  

                // Registers the change with the cached snapshot as old value and the camera's
                // current value as new value, then commits at once with a label naming the
                // camera's current value.
                if (boCamera != null)
                    boCamera.TrackUndoChange(e.PropertyName, newValue, oldValue);
                UndoManager.Instance.Commit(String.Format("Set {0}.{1} to {2}", Name, e.PropertyName, oldValue));
            }

            //Aqui se actualizan las propiedades del view , en caso de que se pulsen algunos de estos botones.
            if (e.PropertyName == "Projection")
            {
                // A Projection change and an OrthoInTopViewOnly change both reapply the projection
                // together with the current ortho flag.
                m_managedView.SetProjectionType((int)m_camera.Projection, m_camera.OrthoInTopViewOnly);
            }
            if (e.PropertyName == "OrthoInTopViewOnly")
            {
                m_managedView.SetProjectionType((int)m_camera.Projection, m_camera.OrthoInTopViewOnly);
            }
            else if (e.PropertyName == "Visible")
            {
                m_managedView.SetLayers(m_camera.Layers);
            }
            else if (e.PropertyName == "Layer Transformations")
            {
                m_managedView.SetLayerTransformations(m_camera.Transforms.ToList<IMLayerTransformation>(), false);
            }

            if ((e.PropertyName == "BlockRotation") || (e.PropertyName == "BlockTranslation") || (e.PropertyName == "BlockZoom"))
            {
                m_managedView.BlockManipulator(m_camera.BlockRotation, m_camera.BlockTranslation, m_camera.BlockZoom);
            }
            // The snapshot is refreshed after every change, tracked or not, so it stays equal to
            // the camera and the next undo record gets the right previous value.
            SaveControlState();

            Sym3Project.Renderer.IsRenderingEnabled = true;
        }

        private void SaveControlState()
        {
            // Registers the internal camera with the undo manager when one exists, even while an
            // outside camera is active; the snapshot values come from the active camera.
            UndoManager.Instance?.TrackObject(m_internalCamera);

            _currentValues.BlockRotation    = m_camera.BlockRotation;
            _currentValues.BlockTranslation = m_camera.BlockTranslation;
            _currentValues.BlockZoom        = m_camera.BlockZoom;
            _currentValues.Projection       = m_camera.Projection;
            _currentValues.Menu             = m_camera.Menu;
        }
    }
}
