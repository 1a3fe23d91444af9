/*
 * Extends the Designer project with the Integrator's communication, database, messaging, web
 * service, tag and data source managers. Its Init runs the full Designer Init first and then
 * creates and registers the extra managers through Factory, finally creating a live value service
 * exposed through a read-only property. Only the display name, product type, extension and folder
 * differ otherwise.
 */
using System;
using System.Windows.Forms;
using System.Xml.Schema;
using FENRATRA.Talnedor.Exceptions;
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Properties;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Represents a Talnedor Integrator project
    /// </summary>
    [Sym3EditableObjectAttribute(EditableObjectStatus.AlwaysOpen)]
    public class Sym3IntegratorProject : Sym3DesignerProject
    {
        /// <summary>
        /// Created at the end of Init; null until Init has run.
        /// </summary>
        protected ServerLiveValueService serverLiveValueService;

        /// <summary>
        /// Create a new Sym3IntergratorProject
        /// </summary>

        public Sym3IntegratorProject(DistanceUnit units, bool createSimulationContext = true) : base(units, true) 
        {
            // The base constructor is always given true, so this overwrites the flag with the
            // caller's value before Init reads it.
            m_createSimulationContext = createSimulationContext;
        }

        #region Method overrides

        public override void Init(bool disable3d = false, bool experimentalMode = false)
        {
            // Runs the whole Designer setup, including the simulation context and IsLicensed
            // check, before the Integrator managers exist.
            base.Init(disable3d, experimentalMode);

            deviceManager = Factory.CreatePLCManager(this);
            AddManager(deviceManager);
            databaseManager = Factory.CreateDatabaseManager(this);
            AddManager(databaseManager);
            userDefinedTypeManager = Factory.CreateUserDefinedTypeManager(this);
            AddManager(userDefinedTypeManager);
            // The user defined type manager follows simulation state changes from here on.
            OnSimulationStateChanged += userDefinedTypeManager.OnSimulationStateChanged; 

            //integrator only
            messageManager = Factory.CreateMessageManager(this);
            AddManager(messageManager);

            //Communications
            deviceIOManager = Factory.CreatePLCDeviceIOManager(this);
            AddManager(deviceIOManager);

            //Web Services
            webServiceManager = Factory.CreateWebServiceManager(this);
            AddManager(webServiceManager);

            //tagManager
            tagManager = Factory.CreateTagManager(this);
            AddManager(tagManager);

            dataSourceManager = Factory.CreateDataSourceManager(this);
            AddManager(dataSourceManager);

            // IntegratorOnly

            serverLiveValueService = new ServerLiveValueService();
        }

        /// <summary>
        /// Get the Product Version Display Name
        /// </summary>
        public override string DisplayTypeName
        {
            get { return "Talnedor Integrator"; }
        }
        /// <summary>
        /// Get the Product Type
        /// </summary>
        public override Sym3SuiteProduct Product
        {
            get { return Sym3SuiteProduct.Sym3Integrator; }
        }
        /// <summary>
        /// Get the Corresponding product string
        /// </summary>
        public override string ConfigString
        {
            get { return ""; }
        }
        /// <summary>
        /// Get the Extension of the Product
        /// </summary>
        public override string ProductExtension
        {
            get { return "s3i"; }
        }
        /// <summary>
        /// Get the product folder path
        /// </summary>
        public override string ProductPath
        {
            get { return "\\Talnedor\\Talnedor Integrator\\"; }
        }

        /// <summary>
        /// Returns null if read before Init.
        /// </summary>
        public ServerLiveValueService ServerLiveValueService
        {
            get { return serverLiveValueService; }
        }
        #endregion
    }
}
