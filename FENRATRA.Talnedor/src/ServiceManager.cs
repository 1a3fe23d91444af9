/*
 * Keeps the project's collection of services, saved as Services.xml, and starts or stops all of
 * them when the simulation changes state. When the project's product passes the simulation flag
 * check, Initialize subscribes to the project's simulation-state-changing event and
 * ReleaseManagedResources removes that handler again, so the two calls must be paired. Objects
 * created here are always WebService instances, whatever type name is asked for.
 */
using FENRATRA;
using FENRATRA.Attributes;
using System;
using System.Security.Principal;

namespace FENRATRA.Talnedor
{
    [Sym3Explorable(true)]
    public class ServiceManager : Sym3BaseManagerCollection, IServiceManager
    {
        private FENRATRA.ILogger m_Logger;
        private string m_Name = "Services";

        public ServiceManager(IBaseProject project) : base(project)
        {
            var loggerName = "Sym3Integrator.ServiceManager";
            // Operator server projects log under their own logger name; every other product uses
            // the integrator logger name.
            if (project.Product == Sym3SuiteProduct.Sym3OperatorServer)
                loggerName = "Sym3OperatorServer.ServiceManager";

            
            m_Logger = LoggerFactory.Instance.Create(loggerName);
        }

        public override string CompoundFilePath => m_Name + ".xml";

        public override string CompoundFileMainNode => m_Name;

        public override Type ManagedObjectType => typeof(Service);

        public override string DisplayName => m_Name;

        public override string ObjectBaseName => "Service";

        public override int ImageOpenedIndex => 1;

        public override int ImageClosedIndex => 0;

        public override void Initialize()
        {
            base.Initialize();

            // HasFlag is called on Simulation, so this holds when every bit of the project's
            // Product is also set in Simulation.
            if( Sym3Project != null && Sym3SuiteProduct.Simulation.HasFlag(this.Sym3Project.Product) )
            {
                Sym3Project.OnSimulationStateChanging += new SimulationStateChangingEventHandler(OnProjectSimulationRunningChanging);
            }      
        }

        protected override void ReleaseManagedResources()
        {
            if( Sym3Project != null && Sym3SuiteProduct.Simulation.HasFlag(this.Sym3Project.Product) )
            {
                // A new delegate still removes the earlier handler, because delegates compare
                // equal when their target and method match.
                Sym3Project.OnSimulationStateChanging -= new SimulationStateChangingEventHandler(OnProjectSimulationRunningChanging);            
            }
            
            base.ReleaseManagedResources();
        }

        public void OnProjectSimulationRunningChanging(ISym3Project project, System.ComponentModel.CancelEventArgs args)
        {
            if (project == null) return;

            // The project still holds the state it leaves: from stopped, the simulation starts.
            if (project.SimulationState == SimulationRunningState.Stopped)
                StartServices();
            else
                StopServices();
        }

        public override IBaseObject New()
        {
            return NewWebService();
        }

        public override IBaseObject New(string typeName)
        {
            if (typeName == "WebService")
                return NewWebService();

            // Any other type name also ends up in NewWebService.
            return New();
        }

        /// <summary>
        /// Unlike NewWebService, these two only build and initialize the service; they give it no
        /// generated name and do not add it to the collection.
        /// </summary>
        protected override IBaseObject NewObject()
        {
            WebService t = new WebService(baseProject);
            t.Initialize();
            return t;
        }

        protected override IBaseObject NewObjectFromXml(string xml)
        {
            WebService t = new WebService(baseProject, xml);
            t.Initialize();
            return t;
        }

        public IBaseObject NewWebService()
        {
            WebService t = new WebService(baseProject);
            t.Initialize();
            t.Name = GenerateNewName(t.TypeName);
            Add(t);
            return t;
        }

        public void StartServices()
        {
            // Each element of m_objects is cast to Service, and one that is not a Service would
            // throw InvalidCastException. A failed start is logged at Info level, and the loop
            // goes on to the next service.
            foreach (Service iter in m_objects)
            {
                string reason;
                if (iter.Start(out reason))
                {
                    m_Logger.Info($"{iter.Name} Started.");
                }
                else
                {
                    m_Logger.Info($"Failed to start {iter.Name}. Reason {reason} .");
                }
            }
        }

        public void StopServices()
        {
            foreach (Service iter in m_objects)
            {
                iter.Stop();
            }
        }
    }
}
