/*
 * Presents a native simulation-context pointer and a set of managed wrapper objects through the
 * ISimulationContext properties. Each property is a read-only virtual getter that returns its
 * backing field as it stands, with no creation, caching or lookup. Any property therefore yields
 * null until some code in the class assigns its field.
 */
using System;
using FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor.Interop
{
    internal partial class MSimulationContext : ISimulationContext
    {
        /// <summary>
        /// Raw native pointer that get hands out unchanged, for example to pass to native teardown.
        /// </summary>
        private unsafe FENRATRA.Talnedor.Interfaces.ISimulationContext* m_Proxy;

        private MObserver m_FutureObserver;
        private MRenderer m_Renderer;
        private MPLCDeviceManager m_PLCDeviceManager;
        private MSimulationDatabaseDeviceManager m_DatabaseDeviceManager;
        private MDataTypeManager m_DataTypeManager;
        private MMessenger m_MessageManager;
        private MTagSubscriptionManager m_TagSubscriptionManager;
        private MRuntimeSetupControl m_RuntimeSetupControl;

        #region ISimulationContext Members


        public virtual IObserver FutureObserver
        {
            get { return m_FutureObserver; }
        }


        public virtual IRenderer Renderer
        {
            get { return m_Renderer; }
        }


        public virtual IDeviceManager PLCDeviceManager
        {
            get { return m_PLCDeviceManager; }
        }


        public virtual ISimulationDatabaseDeviceManager DatabaseManager
        {
            get { return m_DatabaseDeviceManager; }
        }


        public virtual IDataTypeManager DataTypeManager
        {
            get { return m_DataTypeManager; }
        }

        public virtual IMessenger MessageManager
        {
            get { return m_MessageManager; }
        }

        /// <summary>
        /// The return type comes from the Talnedor namespace, so the MTagSubscriptionManager field
        /// must implement that interface for this getter to compile.
        /// </summary>
        public virtual Talnedor.IMTagSubscriptionManager TagSubscriptionManager
        {
            get { return m_TagSubscriptionManager; }
        }

        public virtual IRuntimeSetupControl RuntimeSetupControl
        {
            get { return m_RuntimeSetupControl; }
        }

        #endregion

        public unsafe FENRATRA.Talnedor.Interfaces.ISimulationContext* get()
        {
            return m_Proxy;
        }
    }
}
