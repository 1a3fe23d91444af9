/*
 * Exposes product-added and product-removed notifications for a project, plus lookup by id and
 * bulk deletion, all backed by the FutureObserver of the project's simulation context. Handlers
 * given to the public ProductCreated and ProductDeleted events are kept in private events, and
 * every add or remove re-runs CheckSubscription. As a result, the manager listens to the
 * observer's OnProduct3DAdded and OnProduct3DRemoved only while at least one handler of either
 * kind is registered. SimulationContext and Observer are looked up from the project on every
 * access rather than cached.
 */
using FENRATRA.Talnedor.Equipment;

namespace FENRATRA.Talnedor
{
    public class ProductManager : IProductManager
    {
        private ISym3Project m_Project = null;
        /// <summary>
        /// Records whether the forwarding handlers are attached to the observer, so
        /// CheckSubscription attaches them at most once and detaches only after attaching.
        /// </summary>
        private bool m_HasSubscribedToObserver = false;

        #region Property

        private event ProductAddedDelegate OnProductAddedHandler;
        private event ProductRemovedDelegate OnProductRemovedHandler;

        /// <summary>
        /// True while either event has at least one handler; one handler on either event is enough
        /// to keep both observer subscriptions.
        /// </summary>
        private bool HasSubscribers
        {
            get
            {
                return OnProductAddedHandler != null || OnProductRemovedHandler != null;
            }
        }

        #endregion

        #region Constructor
        public ProductManager(ISym3Project project)
        {
            m_Project = project;
        }

        #endregion
        #region Private

        // Should the manager remain subscribed to service events or not?
        private void CheckSubscription()
        {
            if (HasSubscribers && !m_HasSubscribedToObserver && Observer != null)
            {
                m_HasSubscribedToObserver = true;
                // Subscription is only attempted once an observer exists; until then the flag
                // stays false so a later add or remove retries it.
                Observer.OnProduct3DAdded += Observer_OnProduct3DAdded;
                Observer.OnProduct3DRemoved += Observer_OnProduct3DRemoved;
            }
            else if (!HasSubscribers && m_HasSubscribedToObserver)
            {
                // The flag is cleared before detaching, so it matches the state once the last
                // handler has gone.
                m_HasSubscribedToObserver = false;
                Observer.OnProduct3DAdded -= Observer_OnProduct3DAdded;
                Observer.OnProduct3DRemoved -= Observer_OnProduct3DRemoved;
            }
        }

        /// <summary>
        /// Forwards the observer's id unchanged; the null-conditional call does nothing if every
        /// handler was removed in the meantime.
        /// </summary>
        private void Observer_OnProduct3DAdded(long id)
        {
            OnProductAddedHandler?.Invoke(id);
        }

        private void Observer_OnProduct3DRemoved(long id)
        {
            OnProductRemovedHandler?.Invoke(id);
        }

        #endregion

        #region Implement IProductManager
        /// <summary>
        /// For example, the first handler added while an observer exists triggers the attach, and
        /// removing the last handler of both events triggers the detach.
        /// </summary>
        public event ProductAddedDelegate ProductCreated
        {
            add
            {
                OnProductAddedHandler += value;
                CheckSubscription();
            }
            remove
            {
                OnProductAddedHandler -= value;
                CheckSubscription();
            }
        }

        public event ProductRemovedDelegate ProductDeleted
        {
            add
            {
                OnProductRemovedHandler += value;
                CheckSubscription();
            }
            remove
            {
                OnProductRemovedHandler -= value;
                CheckSubscription();
            }
        }


        /// <summary>
        /// Does nothing when there is no simulation context or observer.
        /// </summary>
        public void DeleteAllProduct()
        {
            if (Observer == null)
            {
                return;
            }

            Observer.DeleteAllProduct();
        }

        /// <summary>
        /// Returns null when there is no context, no observer, or no component with this id;
        /// otherwise each call builds a new Product filled from the component through Update.
        /// </summary>
        public IProduct GetById(long id)
        {
            IMComponent3D product = GetMComponent3D(id);
            if (product == null)
            {
                return null;
            }

            var result = new Product(m_Project);
            result.Update(product);
            return result;
        }

        #endregion
        /// <summary>
        /// Uses the same FutureObserver as the Observer property and returns null if either the
        /// context or the observer is missing.
        /// </summary>
        protected IMComponent3D GetMComponent3D(long id)
        {
            if (SimulationContext == null)
            {
                return null;
            }

            if (SimulationContext.FutureObserver != null)
            {
                return SimulationContext.FutureObserver.GetComponent(id);
            }
            return null;
        }

        #region Property
        protected ISimulationContext SimulationContext
        {
            get
            {
                if (m_Project == null)
                {
                    return null;
                }
                // The cast throws InvalidCastException if the project is an ISym3Project that is
                // not a Sym3BaseProject.
                return ((Sym3BaseProject)m_Project).SimulationContext;
            }
        }
        protected IObserver Observer
        {
            get
            {
                if (SimulationContext == null)
                {
                    return null;
                }

                return SimulationContext.FutureObserver;
            }
        }
        #endregion
    }
}
