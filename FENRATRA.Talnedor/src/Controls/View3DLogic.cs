/*
 * Models a 3D view control that holds child controls, a camera and a background colour chosen by
 * Guid from the project, and flags that block rotation, translation and zoom. The camera and
 * colour are stored only as ids and are looked up on every read. Their setters move the
 * PropertyChanged subscription to the new object, and the camera setter also resolves the camera's
 * Target text. Loading from XML sets only the ids, so EndSerialization assigns Camera and
 * BackgroundColor to themselves to hook the events once the project is ready. Child controls are
 * written under a Controls element and recreated one by one on load.
 */
using FENRATRA.Attributes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Attributes;
using FENRATRA.Talnedor.Properties;

namespace FENRATRA.Talnedor.Controls
{
    using FENRATRA.Talnedor.Properties; // before the namespace FENRATRA.Resources
    [Sym3Control(TYPE_NAME, DISPLAY_NAME, "ImageComponent3DPanel16", "ImageComponent3DPanel32")]
    [Sym3Toolbox, Sym3Templatable]
    public class View3DLogic : ControlLogic, IControlView3D
    {
        public const string TYPE_NAME = "ControlView3D";
        public override string TypeName
        {
            get { return TYPE_NAME; }
        }

        public const string DISPLAY_NAME = "3D View";
        public override string DisplayTypeName
        {
            get { return DISPLAY_NAME; }
        }

        public override object Image32
        {
            get { return Resources.ImageComponent3DPanel32; }
        }
        
        public override object Image16
        {   
            get { return Resources.ImageComponent3DPanel16; }
        }

        /// <summary>
        /// Whatever child is passed in, this removes the last entry of m_controls; with no children
        /// it does nothing.
        /// </summary>
        public override void DeleteUndoableChildObject(IUndoableChildObject undoableChildObject)
        {
            if (m_controls.Count > 0)
            {
                int index = m_controls.Count - 1;
                RemoveControl(this[index]);
            }
        }

        public override void RecreateUndoableChildObject(IUndoableChildObject undoableChildObject)
        {
            // Rebuilds a child from the name and XML held in the undo record.
            NewControlFromXml(undoableChildObject.ChildName, undoableChildObject.Xml);
        }

        /// <summary>
        /// Only the camera's Guid is kept; the Camera getter looks the object up in
        /// Sym3Project.Cameras on every read.
        /// </summary>
        private Guid? m_camera = null;
        /// <summary>
        /// Holds the resolved text of the camera's Target, and is empty when no camera is set.
        /// </summary>
        private string m_cameraTarget = "";
        public View3DLogic(IBaseProject project, IWindow window) : base(project, window)
        {
        }

        protected override void Clone(IControlLogic sourceControl)
        {
            base.Clone(sourceControl);

            if(sourceControl is IControlView3D view3D == false)
            {
                return;
            }

            Camera = view3D.Camera;
            BlockRotation = view3D.BlockRotation;
            BlockTranslation = view3D.BlockTranslation;
            BlockZoom = view3D.BlockZoom;

            BackgroundColor = view3D.BackgroundColor;
            TooltipEnabled = view3D.TooltipEnabled;
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Camera")]
        public ICamera Camera
        {
            get
            {
                // Returns null when no id is stored, when the project has no camera list, or when
                // GetById finds nothing that is an ICamera.
                if (m_camera.HasValue == false)
                {
                    return null;
                }

                if (Sym3Project.Cameras == null)
                {
                    return null;
                }

                return Sym3Project.Cameras.GetById(m_camera.Value) as ICamera;
            }
            set
            {
                // The old camera is unsubscribed before the id changes. After that point Camera
                // resolves to the new camera, and the old handler could no longer be reached.
                if (Camera != null)
                {
                    Camera.PropertyChanged -= new PropertyChangedEventHandler(camera_PropertyChanged);
                }

                if (value == null)
                {
                    m_camera = null;
                }
                else
                {
                    m_camera = value.Id;
                }

                // Camera is looked up again here. An id whose camera is not in the project
                // therefore leaves no subscription and an empty target.
                if (Camera != null)
                {
                    Camera.PropertyChanged += new PropertyChangedEventHandler(camera_PropertyChanged);
                    // This writes the field directly, so no CameraTarget notification is raised
                    // here; SetCamera assigns through the property, which does notify.
                    m_cameraTarget = TextVariables.Resolve(this.Sym3Project, null, Camera.Target, Camera, null);
                }
                else
                {
                    m_cameraTarget = "";
                }

                NotifyPropertyChanged("Camera");
            }
        }



        /// <summary>
        /// The private setter raises a notification on every assignment, with no equality check.
        /// </summary>
        public string CameraTarget
        {
            get { return m_cameraTarget; }
            private set
            {
                m_cameraTarget = value;
                NotifyPropertyChanged("CameraTarget");
            }
        }

        private bool _BlockRotation;
        public bool BlockRotation
        {
            get { return _BlockRotation; }
            set
            {
                if (_BlockRotation == value)
                {
                    return;
                }
                _BlockRotation = value;
                NotifyPropertyChanged("BlockRotation");
            }
        }

        private bool _BlockTranslation;
        public bool BlockTranslation
        {
            get { return _BlockTranslation; }
            set
            {
                if (_BlockTranslation == value)
                {
                    return;
                }
                _BlockTranslation = value;
                NotifyPropertyChanged("BlockTranslation");
            }
        }

        private bool _BlockZoom;
        public bool BlockZoom
        {
            get { return _BlockZoom; }
            set
            {
                if (_BlockZoom == value)
                {
                    return;
                }
                _BlockZoom = value;
                NotifyPropertyChanged("BlockZoom");
            }
        }

        [Browsable(true)]
        [DisplayName("Background Color")]
        [Sym3Templatable(true)]
        public IResourceColor BackgroundColor
        {
            get
            {
                if (BackgroundColorId.HasValue == false)
                {
                    return null;
                }

                if (Sym3Project == null)
                {
                    return null;
                }

                if (Sym3Project.Colors == null)
                {
                    return null;
                }

                return Sym3Project.Colors.GetById(BackgroundColorId.Value) as IResourceColor;
            }
            set
            {
                // This follows the same pattern as Camera: detach from the old colour first,
                // because BackgroundColor is recomputed from BackgroundColorId on each read.
                if (BackgroundColor != null)
                {
                    BackgroundColor.PropertyChanged -= new PropertyChangedEventHandler(BackgroundColor_PropertyChanged);
                }

                if (value == null)
                {
                    BackgroundColorId = null;
                }
                else
                {
                    BackgroundColorId = value.Id;
                }

                NotifyPropertyChanged("BackgroundColor");
                UpdatePreviewWindow();

                if (BackgroundColor != null)
                {
                    BackgroundColor.PropertyChanged += new PropertyChangedEventHandler(BackgroundColor_PropertyChanged);
                }
            }
        }

        /// <summary>
        /// FromXmlString sets this directly, which skips the BackgroundColor setter and its
        /// subscription.
        /// </summary>
        public Guid? BackgroundColorId { get; set; }

        /// <summary>
        /// The setter already resolves Target with a null caller. This method resolves it again,
        /// passing the given caller to TextVariables.Resolve, and assigns the result through
        /// CameraTarget so a change notification is raised.
        /// </summary>
        public void SetCamera(ICamera camera, object caller = null)
        {
            Camera = camera;

            if (Camera != null)
            {
                CameraTarget = TextVariables.Resolve(this.Sym3Project, null, Camera.Target, Camera, caller);
            }
            else
            {
                CameraTarget = "";
            }
        }

        private bool _TooltipEnabled = true;
        public bool TooltipEnabled
        {
            get { return _TooltipEnabled; }
            set
            {
                if (_TooltipEnabled ==  value)
                {
                    return;
                }

                _TooltipEnabled = value;
                NotifyPropertyChanged("TooltipEnabled");
            }
        }

        /// <summary>
        /// Locked is true only when all three flags are set; for example, rotation and translation
        /// blocked but zoom free gives false. Setting it writes all three flags, each of which
        /// notifies only if it changed, and then always raises Locked.
        /// </summary>
        public bool Locked
        {
            get
            {
                return BlockRotation && BlockTranslation && BlockZoom;
            }
            set
            {
                BlockRotation = value;
                BlockTranslation = value;
                BlockZoom = value;

                NotifyPropertyChanged("Locked");
            }
        }

        #region Implement IStorable
        public override void FromXmlString(string xmlText)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            FromXmlString(helper);
        }

        public override void FromXmlString(XElement rootElement)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);
            FromXmlString(helper);
        }

        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            if (helper.Exists("Camera"))
            {
                // Only the id is stored here; the subscription and CameraTarget are set later by
                // EndSerialization.
                m_camera = helper.GetGuid("Camera");
            }

            if (helper.Exists("BlockRotation"))
            {
                // These assignments go through the property setters, so loading raises a
                // notification for each flag that changes.
                BlockRotation = helper.GetBoolean("BlockRotation");
            }
            if (helper.Exists("BlockTranslation"))
            {
                BlockTranslation = helper.GetBoolean("BlockTranslation");
            }
            if (helper.Exists("BlockZoom"))
            {
                BlockZoom = helper.GetBoolean("BlockZoom");
            }

            if (helper.Exists("BackgroundColorId"))
            {
                BackgroundColorId = helper.GetGuid("BackgroundColorId");
            }
            if (helper.Exists("TooltipEnabled"))
            {
                TooltipEnabled = helper.GetBoolean("TooltipEnabled");
            }
            // Locked is read after the three flags, so a stored true sets all three and a stored
            // false clears all three. ToXmlString never writes Locked, so this step applies only
            // to XML that already contains it.
            if (helper.Exists("Locked"))
            {
                Locked = helper.GetBoolean("Locked");
            }

            if (Locked)
            {
                BlockRotation = true;
                BlockTranslation = true;
                BlockZoom = true;
            }

            // Children can sit under either Components or Controls. Components is used when both
            // are present, and ToXmlString writes Controls.
            XElement componentsXml = helper.GetXElement("Components");
            if (componentsXml == null)
            {
                componentsXml = helper.GetXElement("Controls");
            }

            if (componentsXml != null)
            {
                IEnumerable<XElement> controlXml = from c in componentsXml.Elements()
                                  select c;

                foreach (XElement xmlComponent in controlXml)
                {
                    // Each child element's name is passed to NewControlFromXml as the first
                    // argument, in the same place RecreateUndoableChildObject passes ChildName.
                    NewControlFromXml(xmlComponent.Name.ToString(), xmlComponent);
                }
            }


            base.FromXmlString(helper);
        }


        public override string ToXmlString()
        {
            // The root element is named by TypeName, that is ControlView3D.
            ToolXmlFormatterHelper format = new ToolXmlFormatterHelper(TypeName);
            format.AddString(base.ToXmlString());

            // The camera is omitted when unset, so after a reload m_camera stays null.
            if (m_camera.HasValue)
            {
                format.AddElement("Camera", m_camera.Value);
            }

            format.AddElement("BlockRotation", BlockRotation);
            format.AddElement("BlockTranslation", BlockTranslation);
            format.AddElement("BlockZoom", BlockZoom);

            format.AddElement("BackgroundColorId", BackgroundColorId);
            format.AddElement("TooltipEnabled", TooltipEnabled);

            // Each child writes its own XML, which is wrapped in a Controls element only when at
            // least one child exists.
            if (m_controls.Count > 0)
            {
                format.AddString("<Controls>");

                foreach (IControlLogic o in m_controls)
                {
                    format.AddString(o.ToXmlString());
                }

                format.AddString("</Controls>");
            }


            return format.ToString();
        }

        public override void EndSerialization()
        {
            base.EndSerialization();

            // The self-assignments run the setters. They resolve the stored ids against the
            // now-loaded project, subscribe to the found objects and compute CameraTarget.
            Camera = Camera;

            BackgroundColor = BackgroundColor;
        }
        #endregion Implement IStorable


        private void camera_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A Target change only refreshes CameraTarget. Any other camera property change is
            // raised again as a change of this control under the same name.
            if (e.PropertyName == "Target")
            {
                CameraTarget = TextVariables.Resolve(this.Sym3Project, null, Camera.Target, Camera, null);
                return;
            }

            NotifyPropertyChanged(e.PropertyName);
        }

        private void BackgroundColor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any change inside the colour object is reported as a change of BackgroundColor
            // itself.
            NotifyPropertyChanged("BackgroundColor");
        }
    }
}
