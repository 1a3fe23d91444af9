using System;
using System.ComponentModel;

namespace FENRATRA.Talnedor.Operator.Runtime
{
    /// <summary>
    /// Callback function format for TagService.Subscribe2
    /// </summary>
    /// <param name="tagName">Name of the tag where the change occured</param>
    /// <param name="id">Tag id returned by TagService.Subscribe2</param>
    /// <param name="value">New value</param>
    /// <param name="quality">Quality of the new value</param>
    /// <param name="theObject">The object value provided in the subscription that occured a modification to this tag</param>
    public delegate void TagServiceCallbackFunction(string tagName, int id, object value, ushort quality, object theObject);

    /// <summary>
    /// Reads, writes and watches tags on the server.
    /// </summary>
    [ApiDoc()]
    public interface ITagService : IBaseService, INotifyPropertyChanged, IDisposable
    {
        //
        // Set method
        //
        void Set(int id, object value);
        /// <summary>
        /// Writes by tag name; the int overload writes by id.
        /// </summary>
        void Set(string tagName, object value);

        //
        // Subscription
        // Ability to subscribe to an item

        /// <summary>
        /// Subscribe to tag changes, which will raise a scripting function call (like ValueChanged in most cases)
        /// Return the id of the subscription for cancellation
        /// </summary>
        /// <param name="tagName"></param>
        /// <param name="theObject"></param>
        /// <param name="function"></param>
        /// <returns></returns>
        int Subscribe(string tagName, object theObject, object function);

        /// <summary>
        /// Subscribe to tag changes, which will raise a .NET callback on the appropriate thread
        /// Return the id of the subscription for cancellation
        /// </summary>
        /// <param name="tagName"></param>
        /// <param name="theObject"></param>
        /// <param name="function"></param>
        /// <returns></returns>
        int Subscribe2(string tagName, object theObject, TagServiceCallbackFunction function);

        /// <summary>
        /// Takes the id returned by Subscribe or Subscribe2.
        /// </summary>
        void UnSubscribe(int id);
    }
}
