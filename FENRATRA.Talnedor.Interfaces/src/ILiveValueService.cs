namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Start forces the service to begin before the project initialises. Index -1 means the
    /// property is not an array element. A source that subscribed must call Unsubscribe itself.
    /// SetTagValue reports success as a bool.
    /// </summary>
    public interface ILiveValueService
    {
        /// <summary> Start the live value service immediately instead of waiting for project to initialize.</summary>
        void Start();
        /// <summary> Subscribe to the updates of an Sym³ object property, possibly updated by the server (through SetLiveValue), or clone one into a new pool</summary>
        /// <param name="sourceObject">The object providing change notification (e.g. a component which implements the ILiveValueService interface in this interface)</param>
        /// <param name="propertyName">The name of the property which should be updated.</param>
        /// <param name="expression">The expression (e.g. tag value) which should be used for update notification.</param>
        /// <param name="index">Index in array property</param>
        void Subscribe(IBindingNotification sourceObject, string propertyName, string expression, int index = -1);
        /// <summary> Unsubscribe from the change notification.  If client has subscribed to tag through this interface, the source object should unsubscribe.</summary>
        /// <param name="sourceObject">The object providing change notification (e.g. a component which implements the ILiveValueService interface in this interface)</param>
        void Unsubscribe(IBindingNotification sourceObject);
        /// <summary> Server sets new value to a tag on server side.</summary>
        /// <param name="tagName">The tag name</param>
        /// <param name="value">The new value of the tag</param>
        bool SetTagValue(string tagName, object value);
    }
}
