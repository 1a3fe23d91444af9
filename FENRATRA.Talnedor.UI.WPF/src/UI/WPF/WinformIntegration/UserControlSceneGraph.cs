/*
 * Hosts a 3D scene graph inside a WinForms control, showing one user model, a unit cube and,
 * optionally, axes, all taken from the project's simulation context. SetModel either tears the
 * scene down or calls CreateScene. CreateScene builds the scene graph and a graphics context bound
 * to this control's Handle, loads the model prototype and its single instance, subscribes to the
 * model's PropertyChanged, and starts the timer. Each timer tick renders one frame while the
 * renderer is locked. Property changes are routed to setters that push offsets, angles, scale,
 * texture or part colours into that instance, and handle recreation destroys and rebuilds the
 * whole scene.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FENRATRA.Talnedor.Interfaces;
using FENRATRA.Talnedor.Core;

namespace FENRATRA.Talnedor.UI.WPF.WinformIntegration
{
    public partial class UserControlSceneGraph : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Holds the model being shown; PopulatePartNames rewrites its ModelParts list, and its
        /// PropertyChanged event is subscribed only while a scene exists.
        /// </summary>
        private IUserModel userModel;
        /// <summary>
        /// A null sceneGraph means no scene exists; the timer, SplitModelParts and DestroyScene all
        /// check it before touching the scene.
        /// </summary>
        private IMSceneGraph sceneGraph;
        /// <summary>
        /// Created against this control's Handle in CreateScene, so it is only valid for that
        /// handle and is rebuilt whenever the handle is recreated.
        /// </summary>
        private IMGraphicsContext graphicContext;
        private ISym3Project project;
        private IMModelPrototype prototype;
        /// <summary>
        /// The one drawn instance of prototype. It is recreated when part colours change or the
        /// parts are split, and position, scale and orientation are then reapplied to it.
        /// </summary>
        private IMModelInstance instance;
        private IMModelInstance unitCube;
        private IMModelInstance axis;
        private IMModelPrototype axesModelPrototype;
        private IMModelPartInstanceLabel labelX;
        private IMModelPartInstanceLabel labelY;
        private IMModelPartInstanceLabel labelZ;
        /// <summary>
        /// Kept in step with timer1.Enabled through IsRenderingEnabled, so turning rendering off
        /// also stops the frame ticks.
        /// </summary>
        private bool isRenderingEnabled;
        /// <summary>
        /// Only changed by the CubeVisible setter, and only when a cube exists; until then the
        /// getter reports this initial true.
        /// </summary>
        private bool cubeVisible = true;
        private bool axisVisible;
        /// <summary>
        /// Null when no project is set; otherwise the project is cast to Sym3BaseProject, and that
        /// cast throws InvalidCastException for any other ISym3Project.
        /// </summary>
        private ISimulationContext SimulationContext
        {
            get
            {
                if (project == null)
                    return null;
                return ((Sym3BaseProject)project).SimulationContext;
            }
        }

        public UserControlSceneGraph()
        {
            InitializeComponent();
            // Lets the Select and Focus calls in OnMouseDown actually give this control focus.
            SetStyle(ControlStyles.Selectable, true);
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x020A) // WM_MOUSEWHEEL, ignore it and DO NOT pass on.
            {
                m.Result = new IntPtr(1);
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (!Focused)
            {
                // Focus is taken only on a click that arrives while the control is unfocused; base
                // then raises MouseDown as usual.
                Select();
                Focus();
            }
            base.OnMouseDown(e);
        }

        protected override void DestroyHandle()
        {
            // RecreatingHandle is true only when the handle is being rebuilt, for example after a
            // style change, so the scene bound to the old handle is released. A final destroy does
            // not take this path.
            if (RecreatingHandle)
            {
                DestroyScene();
            }
            base.DestroyHandle();
        }

        protected override void CreateHandle()
        {
            base.CreateHandle();
            // The new Handle exists once base.CreateHandle returns, so a fresh graphics context
            // can be bound to it. On first creation RecreatingHandle is false and SetModel builds
            // the scene instead.
            if (RecreatingHandle && (project != null) && (userModel != null))
            {
                CreateScene(project, userModel);
            }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            if (project == null)
                return;
            if (SimulationContext == null)
                return;
            if (SimulationContext.Renderer == null)
                return;
            if (sceneGraph == null) // This can get called during destroy scene
                return;

            // The renderer is locked only for the length of RenderFrame; the ticks come from the
            // designer timer every 50 ms while rendering is enabled.
            SimulationContext.Renderer.IsRenderingLocked = true;
            sceneGraph.RenderFrame();
            SimulationContext.Renderer.IsRenderingLocked = false;

        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            // A middle-button double-click fits the view to the scene; other buttons only raise
            // the base event.
            if (e.Button == MouseButtons.Middle)
            {
                ZoomToExtent();
            }
        }

        public void SetModel(IUserModel userType)
        {
            if (userType == null)
            {
                DestroyScene();
                return;
            }

            // The model's BaseProject is cast to ISym3Project, which throws if it is another type.
            CreateScene((ISym3Project)userType.BaseProject, userType);
        }

        public void SplitModelParts()
        {
            if (project == null)
                return;
            if (SimulationContext == null)
                return;
            if (SimulationContext.Renderer == null)
                return;
            if (userModel == null)
                return;
            if (sceneGraph == null)
                return;
            if (prototype == null)
                return;
            // Proceeds only when the model is loaded unsplit, meaning exactly one part named
            // "All". For example, three parts, or one part named "Body", return with no change.
            if ((userModel.ModelParts.Count != 1) || (userModel.ModelParts[0].PartName != "All"))
                return;

            // This method was introduced as de-splitting the model causes a massive memory leak which can't be fixed!!!

            // Store the existing model part colour
            Color colour = userModel.ModelParts[0].ARGBColour;

            // Rendering stops before the instance and prototype are destroyed, so no tick draws a
            // half-torn scene.
            IsRenderingEnabled = false;
            if (instance != null)
            {
                instance.Destroy();
                instance = null;
            }
            prototype.Destroy();
            // The old part list has a single entry, so PopulatePartNames gives part 0 its stored
            // colour and every extra part the same saved colour. All split parts therefore start
            // with the previous single colour. If loading fails, instance stays null and only the
            // cube is drawn.
            prototype = sceneGraph.LoadModelPrototypeAndSplitParts(userModel.ModelFile);
            if (prototype != null)
            {
                PopulatePartNames(prototype, colour);
                instance = prototype.CreateModelInstance("Model", null);
                SetModelPosition();
                SetModelScale();
                SetModelOrientation();
                userModel.UpdateUserModel(userModel.Name);
            }
            IsRenderingEnabled = true;
        }

        public bool CubeVisible 
        {
            get
            {
                return cubeVisible;
            }

            set
            {
                // With no cube the value is dropped and the stored flag keeps its old value.
                if (unitCube != null)
                {
                    unitCube.SetVisible(value);
                    cubeVisible = value;
                }
            }
        }

        public bool AxisVisible
        {
            get
            {
                return axisVisible;
            }
            set
            {
                // The same rule as CubeVisible. The three labels are set together with axis in
                // CreateAxis, so they exist whenever axis does.
                if (axis != null)
                {
                    axis.SetVisible(value);
                    labelX.SetVisible(value);
                    labelY.SetVisible(value);
                    labelZ.SetVisible(value);
                    axisVisible = value;
                }
            }

        }

        public void ZoomToExtent()
        {
            if (graphicContext != null)
            {
                graphicContext.ZoomToExtent();
            }
        }

        private void CreateScene(ISym3Project project, IUserModel userType)
        {
            if (project == null)
                return;
            if (userType == null)
                return;

            this.project = project;
            // Before the swap the handler is unhooked from any previous model, so a model never
            // keeps a handler from an earlier scene.
            if (userModel != null)
                userModel.PropertyChanged -= userModel_PropertyChanged;
            userModel = userType;

            // project and userModel are stored even when the code returns here, so a later handle
            // recreation retries CreateScene with them.
            if (SimulationContext == null)
                return;
            // With 3D disabled, any existing scene is left in place and the new model gets no
            // PropertyChanged subscription.
            if (project.Is3dDisable)
                return;

            // userModel is already the new model here, so the unsubscribe inside DestroyScene runs
            // on a model that was never subscribed, which removes nothing.
            DestroyScene();

            sceneGraph = SimulationContext.CreateNewSceneGraph();
            // Reading Handle creates the window handle if it does not exist yet.
            graphicContext = sceneGraph.CreateGraphicsContext(Handle);
            graphicContext.SetBackgroundColor(247, 247, 254);
            CreateCube();

            // Load the model first before creating the instance
            if (System.IO.File.Exists(userType.ModelFile))
            {
                // The part count picks the load mode: more than one part loads split, exactly one
                // loads that named part, and zero loads "All".
                if (userType.ModelParts.Count > 1)
                {
                    prototype = sceneGraph.LoadModelPrototypeAndSplitParts(userType.ModelFile);
                }
                else if (userType.ModelParts.Count == 1)
                {
                    prototype = sceneGraph.LoadModelPrototype(userType.ModelFile, userType.ModelParts[0].PartName);
                }
                else
                {
                    prototype = sceneGraph.LoadModelPrototype(userType.ModelFile, "All");
                }

                if (prototype != null)
                {
                    // Light grey is the colour given to any part beyond those the model already
                    // lists.
                    PopulatePartNames(prototype, Color.FromArgb(240, 240, 240));
                    instance = prototype.CreateModelInstance("Model", null);
                    SetModelPosition();
                    SetModelScale();
                    SetModelOrientation();
                }
                else
                {
                    // Shown only when the file exists but cannot be loaded; a missing file gives
                    // no message and a scene holding just the cube.
                    MessageBox.Show("Invalid 3D model file!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            // Subscribed even when no model was loaded; the handlers check for a null instance or
            // prototype.
            userModel.PropertyChanged += userModel_PropertyChanged;
            IsRenderingEnabled = true;
        }

        private void DestroyScene()
        {
            // With no scene there is nothing to release. These guards also cover the call from
            // CreateScene on first use.
            if (sceneGraph == null)
                return;
            if (project == null)
                return;
            if (SimulationContext == null)
                return;

            IsRenderingEnabled = false;
            userModel.PropertyChanged -= userModel_PropertyChanged;
            if (instance != null)
            {
                instance.Destroy();
            }
            if (prototype != null)
            {
                prototype.Destroy();
            }
            if (unitCube != null)
            {
                unitCube.Destroy();
            }
            if (axis != null)
            {
                axesModelPrototype.Destroy();
            }
            // After the context releases the graph, every scene reference is nulled so the guards
            // in the tick, setters and CreateCube see no scene.
            SimulationContext.DestroySceneGraph(sceneGraph);
            sceneGraph = null;
            graphicContext = null;
            prototype = null;
            instance = null;
            unitCube = null;
            axis = null;
        }

        /// <summary>
        /// Colours are snapshotted by index, the part list is cleared, and one ModelPart is built
        /// per prototype part. For example, stored parts [red, blue] with a four-part prototype
        /// give red, blue, default, default, and a one-part prototype keeps just red.
        /// </summary>
        private void PopulatePartNames(IMModelPrototype prototype, Color defaultColour)
        {
            int numModelParts = (int)prototype.GetNumModelParts();

            // Previous colours
            var colours = new List<Color>();
            for (int ii = 0; ii < numModelParts; ++ii)
            {
                if (ii < userModel.ModelParts.Count)
                {
                    // Use the exising colour from the user model
                    colours.Add(userModel.ModelParts[ii].ARGBColour);
                }
                else
                {
                    // Use the default colour for all extra model parts created by the scene graph
                    colours.Add(defaultColour);
                }
            }
            userModel.ModelParts.Clear();

            for (int ii = 0; ii < numModelParts; ++ii)
            {
                IMModelPartPrototype modelPartPrototype = prototype.GetModelPartPrototype(ii);
                ModelPart modelPart = new ModelPart(null);
                modelPart.ARGBColour = colours[ii];
                modelPart.PartName = modelPartPrototype.GetName();
                modelPart.ModelRef = null;
                IMModelPartPrototype subSubPart = prototype.GetModelPartPrototype(ii);
                // Only parts whose prototype is non-null are coloured and added back to
                // ModelParts.
                if (subSubPart != null)
                {
                    // Channels run from 0 to 255 and are scaled to 0 to 1 floats; for example 240
                    // becomes about 0.941.
                    subSubPart.SetColour((float)modelPart.ARGBColour.R / 255, (float)modelPart.ARGBColour.G / 255, (float)modelPart.ARGBColour.B / 255, (float)modelPart.ARGBColour.A / 255);
                    userModel.ModelParts.Add(modelPart);
                }
            }
        }

        private void userModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Names not listed here are ignored.
            switch (e.PropertyName)
            {
                case "ModelParts":
                    UpdateModelParts();
                    break;

                case "XOffset":
                case "YOffset":
                case "ZOffset":
                    SetModelPosition();
                    break;

                case "Direction":
                case "Tilt":
                case "Roll":
                    SetModelOrientation();
                    break;

                case "ScaleX":
                case "ScaleY":
                case "ScaleZ":
                    SetModelScale();
                    break;

                case "TextureFile":
                    SetModelTexture();
                    break;
            }
        }

        private bool IsRenderingEnabled
        {
            get
            {
                return isRenderingEnabled;
            }
            set
            {
                isRenderingEnabled = value;
                timer1.Enabled = value;
            }
        }

        private void UpdateModelParts()
        {
            if (userModel == null)
                return;
            if (prototype == null)
                return;

            IsRenderingEnabled = false;
            List<string> names = new List<string>();
            List<string> refs = new List<string>();
            foreach (ModelPart ii in userModel.ModelParts)
            {
                names.Add(ii.PartName);
                refs.Add(ii.ModelRef);
            }

            // Colours are applied to the prototype parts by index, up to the model's part count.
            for (int ii = 0; ii < userModel.ModelParts.Count; ++ii)
            {
                IMModelPartPrototype subSubPart = prototype.GetModelPartPrototype(ii);
                if (subSubPart != null)
                {
                    Color colour = userModel.ModelParts[ii].ARGBColour;
                    subSubPart.SetColour((float)colour.R / 255, (float)colour.G / 255, (float)colour.B / 255, (float)colour.A / 255);
                }
            }

            if (instance != null)
            {
                instance.Destroy();
            }
            instance = null;
            // A new instance is made from the recoloured prototype, and the transforms that follow
            // are applied to it.
            instance = prototype.CreateModelInstance("Model", null);

            SetModelPosition();
            SetModelScale();
            SetModelOrientation();
            IsRenderingEnabled = true;
        }

        private void SetModelScale()
        {
            // These setters do nothing without an instance, and an instance only exists while
            // userModel is set.
            if (instance != null)
            {
                instance.SetScale(userModel.ScaleX, userModel.ScaleY, userModel.ScaleZ);
            }
        }

        private void SetModelOrientation()
        {
            if (instance != null)
            {
                instance.SetOrientationDeg(userModel.Direction, userModel.Tilt, userModel.Roll);
            }
        }

        private void SetModelPosition()
        {
            if (instance != null)
            {
                instance.SetPosition(userModel.XOffset, userModel.YOffset, userModel.ZOffset);
            }
        }
        private void SetModelTexture()
        {
            if (instance != null)
            {
                IMTexture texture = sceneGraph.CreateTexture();
                // A load error is swallowed, so the created texture is still applied and then
                // deleted even when the file could not be read.
                try
                {
                    texture.LoadFromFile(userModel.TextureFile);
                }
                catch
                { }

                instance.SetTexture(texture);
                sceneGraph.DeleteTexture(texture);
            }
        }


        private void CreateCube()
        {
            // The cube is built once per scene; DestroyScene nulls unitCube so the next scene
            // builds a new one.
            if (unitCube == null)
            {
                IMCubeGeometry cube = this.sceneGraph.CreateCubeGeometry();
                var cubeModelPrototype = sceneGraph.CreateModelPrototype();
                IMModelPartPrototype subPart = cubeModelPrototype.CreateModelPart("UnitCube");
                // The cube part is light grey with alpha 0.5.
                subPart.SetColour(0.8f, 0.8f, 0.8f, 0.5f);
                subPart.AddGeometry(cube);

                IMTexture texture = sceneGraph.CreateTexture();
                string path = System.Windows.Forms.Application.ExecutablePath;
                path = path.Remove(path.LastIndexOf(@"\"));
                texture.LoadFromFile(path + @"\Components\unitcube.png");
                subPart.SetTexture(texture);
                sceneGraph.DeleteTexture(texture);

                unitCube = cubeModelPrototype.CreateModelInstance("UnitCube", null);
                unitCube.SetSelectable(false);
            }
        }

        private void CreateAxis(string name, ref IMModelPrototype axesMp, float r, float g, float b)
        {
            IMLineGeometry line = sceneGraph.CreateLineGeometry();
            IMConeGeometry cone = sceneGraph.CreateConeGeometry();
            IMModelPartPrototype subPart = axesMp.CreateModelPart(name);
            subPart.SetColour(r, g, b, 1.0f);
            // The name alone chooses the direction: each axis is a unit line from the origin with
            // a cone at its tip. Any other name leaves the line and cone without set coordinates.
            if (name == "x_axis")
            {
                line.SetCoordinates(0, 0, 0, 1, 0, 0);
                cone.SetPosition(1, 0, 0);
                cone.SetOrientationDeg(0, -90, 0);
            }
            else if (name == "y_axis")
            {
                line.SetCoordinates(0, 0, 0, 0, 1, 0);
                cone.SetPosition(0, 1, 0);
                cone.SetOrientationDeg(0, 0, -90);
            }
            else if (name == "z_axis")
            {
                line.SetCoordinates(0, 0, 0, 0, 0, 1);
                cone.SetPosition(0, 0, 1);
            }
            line.SetLineWidth(2.0);
            cone.SetPositionOffset(1);
            cone.SetDimensions(0.04, 0.06);
            subPart.AddGeometry(line);
            subPart.AddGeometry(cone);
        }

        private void CreateAxis()
        {
            axesModelPrototype = sceneGraph.CreateModelPrototype();
            axesModelPrototype.SetRenderingHint(3); // sdGraphicsContext::RH_TRANSLUCENT

            CreateAxis("x_axis", ref this.axesModelPrototype, 1.0f, 0.0f, 0.0f);
            CreateAxis("y_axis", ref this.axesModelPrototype, 0.0f, 1.0f, 0.0f);
            CreateAxis("z_axis", ref this.axesModelPrototype, 0.0f, 0.0f, 1.0f);

            axis = axesModelPrototype.CreateModelInstance("3", null);

            float scale = 0.5f;
            // With scale 0.5 this gives 0.5 + 0.2 = 0.7, which is used as each label's distance
            // along its axis.
            float textOffsetDist = scale + scale * 0.4f;

            axis.SetScale(scale, scale, scale);
            IMModelPartInstance xPartInst = axis.GetModelPartInstance("x_axis");
            labelX = xPartInst.GetOrCreatePartLabel();
            labelX.SetText("X");
            labelX.SetFontColour(1.0f, 0.0f, 0.0f, 1.0f);
            labelX.SetOrigin(1);
            labelX.SetPosition(textOffsetDist, 0, 0);
            labelX.SetAsBillboard(true);
            labelX.SetVisible(false);

            IMModelPartInstance yPartInst = axis.GetModelPartInstance("y_axis");
            labelY = yPartInst.GetOrCreatePartLabel();
            labelY.SetText("Y");
            labelY.SetFontColour(0.0f, 1.0f, 0.0f, 1.0f);
            labelY.SetOrigin(1);
            labelY.SetPosition(0, textOffsetDist, 0);
            labelY.SetAsBillboard(true);
            labelY.SetVisible(false);

            IMModelPartInstance zPartInst = axis.GetModelPartInstance("z_axis");
            labelZ = zPartInst.GetOrCreatePartLabel();
            labelZ.SetText("Z");
            labelZ.SetFontColour(0.0f, 0.0f, 1.0f, 1.0f);
            labelZ.SetOrigin(1);
            labelZ.SetPosition(0, 0, textOffsetDist);
            labelZ.SetAsBillboard(true);
            labelZ.SetVisible(false);

            // The axis and labels start hidden, matching axisVisible's initial false; AxisVisible
            // shows them.
            axis.SetVisible(false);

            // Requires a graphicContext, so this must only run after CreateScene has built one.
            graphicContext.SetAxesModelInstance(axis);
        }
    }
}
