/*
 * Builds the Operator project, whose manager set depends on its context type, and creates the
 * simulation context in a separate step. Init creates data, type, tag, device and messaging
 * managers for every context type, and adds the display, user, alarm, resource and script managers
 * only when the context is not HMIDatalogger. CreateSimulationContext is called later with a
 * configuration string; it builds the context only once, subscribes observers for non-datalogger
 * contexts and then creates the 3D component and template managers. ConfigString returns the
 * string stored by that call.
 */
using System;
using System.CodeDom;
using System.Windows.Forms;
using FENRATRA.Talnedor.Exceptions;
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Properties;
using FENRATRA.Talnedor.SceneGraph;
using FENRATRA.Talnedor.ResourceManager;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Talnedor Operator Project Logic
    /// </summary>
    public class Sym3OperatorProject : Sym3BaseProject
    {
        /// <summary>
        /// The context type is stored before Init, which reads it to decide which managers to
        /// create.
        /// </summary>
        public Sym3OperatorProject(ContextType type, DistanceUnit units, bool createSimulationContext = true)
            : base(units)
        {
            m_createSimulationContext = createSimulationContext;
            this.contextType = type;
        }

        /// Init all Operator managers
        public override void Init(bool disable3d = false, bool experimentalMode = false)
        {
            // The Operator Init does not create a simulation context; that happens in
            // CreateSimulationContext.
            base.Init(disable3d);

            databaseManager = Factory.CreateDatabaseManager(this);
            AddManager(databaseManager);

            userEquipmentTypeManager = Factory.CreateUserEquipmentManager(this);
            AddManager(userEquipmentTypeManager);
            productShapeManager = Factory.CreateProductShapeManager(this);
            AddManager(productShapeManager);
            colorManager = Factory.CreateColorManager(this);
            AddManager(colorManager);

            logicalProcessorManager = Factory.CreateLogicalProcessor(this);
            AddManager(logicalProcessorManager);
            textManager = Factory.CreateTextManager(this);
            AddManager(textManager);
            languageManager = Factory.CreateLanguageManager(this);
            AddManager(languageManager);

            // An HMIDatalogger context gets none of the display, user, alarm, resource or client
            // script managers in this block, so those fields stay unset for it.
            if (contextType != ContextType.HMIDatalogger)
            {
                resourceImageManager = Factory.CreateResourceImageManager(this);
                AddManager(resourceImageManager);
                resourceAudioManager = Factory.CreateResourceAudioManager(this);
                AddManager(resourceAudioManager);
                // The resource map manager is registered but not kept in a field.
                AddManager(new ResourceMapManager(this));
                permissionManager = Factory.CreatePermissionManager(this);
                AddManager(permissionManager);
                frameManager = Factory.CreateFrameManager(this);
                AddManager(frameManager);
                windowManager = Factory.CreateWindowManager(this);
                AddManager(windowManager);
                cameraManager = Factory.CreateCameraManager(this);
                AddManager(cameraManager);
                resourceMenuManager = Factory.CreateResourceMenuManager(this);
                AddManager(resourceMenuManager);

                roleManager = Factory.CreateRoleManager(this);
                AddManager(roleManager);
                userManager = Factory.CreateUserManager(this);
                AddManager(userManager);
                alarmManager = Factory.CreateAlarmManager(this);
                AddManager(alarmManager);
                alarmPriorityManager = Factory.CreateAlarmPriorityManager(this);
                AddManager(alarmPriorityManager);

                // As in the Designer, the action manager and flashing color service are created
                // but not passed to AddManager.
                actionManager = Factory.CreateActionManager(this);
                flashingColorService = Factory.CreateFlashingColorService(this);

                hotKeyManager = Factory.CreateHotKeyManager(this);
                AddManager(hotKeyManager);

                clientScriptManager = Factory.CreateClientScriptManager(this);
                AddManager(clientScriptManager);
            }

            // Managers from here on are created for every context type, including HMIDatalogger.
            serverScriptManager = Factory.CreateServerScriptManager(this);
            AddManager(serverScriptManager);

            //tagManager
            tagManager = Factory.CreateTagManager(this);
            AddManager(tagManager);

            dataSourceManager = Factory.CreateDataSourceManager(this);
            AddManager(dataSourceManager);

            datalogManager = Factory.CreateDatalogManager(this);
            AddManager(datalogManager);

            deviceManager = Factory.CreatePLCManager(this);
            AddManager(deviceManager);

            webServiceManager = Factory.CreateWebServiceManager(this);
            AddManager(webServiceManager);

            userDefinedTypeManager = Factory.CreateUserDefinedTypeManager(this);
            AddManager(userDefinedTypeManager);
            // The user defined type manager follows simulation state changes from here on.
            OnSimulationStateChanged += userDefinedTypeManager.OnSimulationStateChanged;

            //Communications
            messageManager = Factory.CreateMessageManager(this);
            AddManager(messageManager);
            deviceIOManager = Factory.CreatePLCDeviceIOManager(this);
            AddManager(deviceIOManager);

            //component type manager needs an initial category
            typeManager.InitComponentCategories();
        }

        /// <summary>
        /// Call after Init; if a context already exists nothing happens, not even the config string
        /// update or manager creation.
        /// </summary>
        public void CreateSimulationContext(string config)
        {
            //was created during the parse, don't create again
            if (simulationContext == null)
            {
                // Stored before the context is built so ConfigString can return it.
                this.configString = config;
                //create simulatio context
                if (m_createSimulationContext)
                {
                    // A failure is shown in a message box and not rethrown, so observers and
                    // component managers are still set up with a null context.
                    try
                    {
                        simulationContext = Factory.CreateSimulationContext(this, Is3dDisable);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }

                //HMI Datalogger doesn't need observers which are subscribe to context change events
                if (contextType != ContextType.HMIDatalogger)
                {
                    //apply simulation context settings
                    SubscribeObserverEvent();
                }

                // Runs once per project, because the null check above stops a second pass.
                CreateComponentManagers();
            }
        }

        /// <summary>
        /// Creates the 3D component and template managers; it is public, so a second call would
        /// create and register new instances.
        /// </summary>
        public void CreateComponentManagers()
        {
            component3DManager = Factory.CreateComponent3DManager(this);
            AddManager(component3DManager);
            templateManager = Factory.CreateTemplateManager(this);
            // The template manager must be registered before it re-subscribes to equipment types.
            AddManager(templateManager);
            //templatemanagesr subscribe equipment type previously, now does not own the native objects, we need subscribe again.
            templateManager.SubscribeMyEquipmentTypes();
        }
        #region Override methods

        /// <summary>
        /// Get the Project Version Display Name
        /// </summary>
        public override string DisplayTypeName
        {
            get { return "Talnedor Operator"; }
        }

        /// <summary>
        /// Get the Product Type
        /// </summary>
        public override Sym3SuiteProduct Product
        {
            get { return Sym3SuiteProduct.Sym3Operator; }
        }

        /// <summary>
        /// Get the Corresponding product string
        /// </summary>
        public override string ConfigString
        {
            // Null until CreateSimulationContext has stored a value.
            get { return configString; }
        }

        /// <summary>
        /// Get the Extension of the Product
        /// </summary>
        public override string ProductExtension
        {
            get { return "s3o"; }
        }

        /// <summary>
        /// Get the product folder path
        /// </summary>
        public override string ProductPath
        {
            get { return "\\Talnedor\\Talnedor Operator\\"; }
        }
        /// <summary>
        /// Returns the type given to the constructor.
        /// </summary>
        public override ContextType ContextType
        {
            get { return contextType; }
        }

        #endregion

        #region IBaseObject Members

        public override object Image16
        {
            get { return Talnedor.Properties.Resources.System_Operator_16; }
        }

        public override object Image32
        {
            get { return Talnedor.Properties.Resources.System_Operator_32; }
        }
        #endregion
    }
}
