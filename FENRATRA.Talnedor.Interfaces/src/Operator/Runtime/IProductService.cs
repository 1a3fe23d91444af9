using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace FENRATRA.Talnedor.Operator.Runtime
{
    /// <summary>
    /// Gives the product, the changed property name and its new value.
    /// </summary>
    public delegate void ProductChangedDelegate(IProduct product, string propertyName, object value);

    /// <summary>
    /// Raised with the product that was just created.
    /// </summary>
    public delegate void ProductAddedDelegate(IProduct product);
    /// <summary>
    /// Raised with the product being removed; check IsDisposed before using it further.
    /// </summary>
    public delegate void ProductRemovedDelegate(IProduct product);

    /// <summary>
    /// Provides access to the tracked products
    /// </summary>
    [ApiDoc()]
    public interface IProductService : IBaseService, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Event product created
        /// </summary>
        event ProductAddedDelegate ProductCreated;

        /// <summary>
        /// Event product deleted
        /// </summary>
        event ProductRemovedDelegate ProductDeleted;

        /// <summary>
        /// Event product changed
        /// </summary>
        event ProductChangedDelegate ProductChanged;

        /// <summary>
        /// Gets all products.
        /// </summary>
        /// <value>All products.</value>
        ObservableCollection<IProduct> AllProducts { get; }

        /// <summary>
        /// Subscribe to tag change
        /// </summary>
        /// <param name="propertyName"></param>
        void SubscribeToPropertyChange(string propertyName);

        /// <summary>
        /// Unsubscribe to tag change
        /// </summary>
        /// <param name="propertyName"></param>
        void UnsubscribeToPropertyChange(string propertyName);

        /// <summary>
        /// Get product by ID
        /// </summary>
        /// <param name="id">Id of the product</param>
        /// <returns>IProduct object</returns>
        IProduct Get(long id);
    }
}
