/*
 * Defines the Designer project, which sets up the simulation context and the Designer's set of
 * managers on top of the shared base project. The constructor only records whether a simulation
 * context is wanted and starts mirroring user properties. Init must run after construction and
 * after IsLicensed is set: it calls the base Init, optionally creates the simulation context and
 * scene graph wrapper, and creates and registers each manager through Factory. It then subscribes
 * observer events, initialises component categories and raises OnSimulationContextChanged. The
 * Integrator project derives from this class and adds its own managers after this Init completes.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.Schema;
using FENRATRA.Talnedor.Exceptions;
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Properties;
using SchemaLevel = FENRATRA.Talnedor.Properties.Settings.SchemaLevel;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Represents a Talnedor Designer project
    /// </summary>
    [Sym3EditableObjectAttribute(EditableObjectStatus.AlwaysOpen)]
    public class Sym3DesignerProject : Sym3BaseProject
    {
        /// <summary>
        /// Read only inside Init, so it must be set before Init is called for the report manager to
        /// be created; changing it afterwards has no effect.
        /// </summary>
        public bool IsLicensed = false;

        /// <summary>
        /// Create a new Sym3DesignerProject
        /// </summary>
        /// <param name="units">The project's distance units</param>
        /// <param name="createSimulationContext">flag return by parser, indicates whether to create SimulationContext</param>
        public Sym3DesignerProject (DistanceUnit units, bool createSimulationContext = true)
            : base(units)
        {
            // Init reads this to decide whether to create a simulation context and scene graph
            // wrapper.
            m_createSimulationContext = createSimulationContext;
            // Keeps "ProductGenerator" user properties in step with "Product" user properties;
            // events for any other owner type are ignored.
            userPropertyManager.OnUserPropertyEvent += (s, e) =>
            {
                if (e.UserProperty.OwnerTypeName == "Product")
                {
                    if (e.EventType == UserPropertyEventType.Add)
                    {
                        // Adding a Product property creates a ProductGenerator property of the
                        // same type and copies its name and description across; if New returns
                        // null nothing is copied.
                        var addProp = userPropertyManager.New(e.UserProperty.PropertyType, "ProductGenerator");
                        if(addProp != null){
                            addProp.Name = e.UserProperty.Name;
                            addProp.Description = e.UserProperty.Description;
                        }
                    } 
                    else if (e.EventType == UserPropertyEventType.Remove)
                    {
                        // ProductGenerator properties are matched to Product properties by name
                        // only, so with duplicate names Find takes the first one and removes only
                        // that one.
                        var removeProp = userPropertyManager.GetByOwnerTypeName("ProductGenerator").Find(x => x.Name == e.UserProperty.Name);
                        if (removeProp != null)
                        {
                            userPropertyManager.Remove(removeProp);
                        }
                    } 
                    else if (e.EventType == UserPropertyEventType.Rename)
                    {
                        // Matched by the old name, because the Product property has already been
                        // renamed when the event arrives.
                        var renameProp = userPropertyManager.GetByOwnerTypeName("ProductGenerator").Find(x => x.Name == e.OldName);
                        if (renameProp != null)
                        {
                            renameProp.Name = e.NewName;
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Raised once, at the very end of Init, after every manager exists.
        /// </summary>
        public override event SimulationContextChanged OnSimulationContextChanged;

        public override void Init(bool disable3d = false, bool experimentalMode = false)
        {
            // The base Init runs first, so the base managers exist before the Designer managers
            // below are created.
            base.Init(disable3d);

            m_currentProjectVersion = Sym3BaseProject.PROJECT_WRITE_VERSION;

            // When false, no simulation context and no scene graph wrapper are created here.
            if (m_createSimulationContext)
            {
                //create simulatio context
                simulationContext = Factory.CreateSimulationContext(this, disable3d);
                //apply simulation context settings
                if (simulationContext != null)
                {
                    // Copies the project's stored physics settings into the new context; skipped
                    // if the factory returned null.
                    simulationContext.SetPhysicsFloorZLevel(m_PhysicsFloorZLevel);
                    simulationContext.setPESensorDefaultHeight(m_PESensorDefaultHeight);
                    simulationContext.SetEncoderUpdateRateMS(m_EncoderUpdateRateMS);
                }
                // Created whenever a context was requested, even if the factory returned null.
                wrapperSceneGraph = new SceneGraph.SceneGraphWrapper(this);
            }

            //Talnedor Desinger only
            colorManager = Factory.CreateColorManager(this);
            AddManager(colorManager);

            userEquipmentTypeManager = Factory.CreateUserEquipmentManager(this);
            AddManager(userEquipmentTypeManager);
            productShapeManager = Factory.CreateProductShapeManager(this);
            AddManager(productShapeManager);
            // Some managers below, such as the property change, action and product managers and
            // the flashing color service, are only stored in fields and are not passed to
            // AddManager.
            systemPropertyManager = Factory.CreateSystemPropertyManager(this); //add system properties
            AddManager(systemPropertyManager);
            propertyChangeManager = Factory.CreatePropertyChangeManager(this);
            resourceMenuManager = Factory.CreateResourceMenuManager(this);
            AddManager(resourceMenuManager);

            actionManager = Factory.CreateActionManager(this);
            productManager = Factory.CreateProductManager(this);
            viewManager = Factory.CreateViewManager(this);
            AddManager(viewManager);

            component3DManager = Factory.CreateComponent3DManager(this);
            AddManager(component3DManager);

            flashingColorService = Factory.CreateFlashingColorService(this);

            // Without a licence the report manager field is left unset.
            if (IsLicensed)
            {
                reportManager = Factory.CreateReportManager(this);
                AddManager(reportManager);
            }

            logicalProcessorManager = Factory.CreateLogicalProcessor(this);
            AddManager(logicalProcessorManager);

            // Runs after all managers exist, so observers can attach to them.
            SubscribeObserverEvent();

            if (typeManager != null)
                typeManager.InitComponentCategories();

            // Subscribers receive the project once it is fully initialised.
            if(OnSimulationContextChanged != null)
                OnSimulationContextChanged(this);
        }

        /// <summary>
        /// Get the Product Version Display Name
        /// </summary>
        public override string DisplayTypeName
        {
            get { return "Talnedor Designer"; }
        }
        /// <summary>
        /// Get the Product Type
        /// </summary>
        public override Sym3SuiteProduct Product
        {
            get { return Sym3SuiteProduct.Sym3Designer; }
        }
        /// <summary>
        /// Get the Corresponding product string
        /// </summary>
        public override string ConfigString
        {
            // The Designer has no configuration string; the Operator project returns one.
            get { return ""; }
        }
        /// <summary>
        /// Get the Extension of the Product
        /// </summary>
        public override string ProductExtension
        {
            get { return "s3d"; }
        }
        /// <summary>
        /// Get the product folder path
        /// </summary>
        public override string ProductPath
        {
            // Backslash-delimited relative folder, e.g. "\Talnedor\Talnedor Designer\".
            get { return "\\Talnedor\\Talnedor Designer\\"; }
        }

        #region IBaseObject Members

        public override object Image16
        {
            get { return Talnedor.Properties.Resources.System_Designer_16; }
        }

        public override object Image32
        {
            get { return Talnedor.Properties.Resources.System_Designer_32; }
        }

        #endregion
    }
}
