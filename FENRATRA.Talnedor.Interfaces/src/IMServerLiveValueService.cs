namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Server-side tag subscription keyed by client id. SetTag and SetTagOverrideValue return false
    /// on failure.
    /// </summary>
    public interface IMServerLiveValueService
    {
        /// <summary> Subscribe to a tag.</summary>
        /// <param name="tagName">The tag name.</param>
        /// <param name="clientId">The client Id.</param>
        /// <param name="updatRate">The update rate</param>
        void SubscribeToTag(string tagName, int clientId, int updatRate);
        /// <summary> Unsubscribe from tag</summary>
        /// <param name="clientId">The client Id</param>
        /// <param name="serverId">The server Id</param>
        void UnSubscribeToTag(int clientId, int serverId);
        /// <summary> Find the tag by name and set its value.</summary>
        /// <param name="tagName">The tag name searched.</param>
        /// <param name="newValue">The value to set.</param>
        /// <returns>true if everything works well else false.</returns>
        bool SetTag(string tagName, object newValue);
        /// <summary> Find the tag by name and set its override value.</summary>
        /// <param name="tagName">The tag name searched.</param>
        /// <param name="newValue">The value to set.</param>
        /// <returns>true if everything works well else false.</returns>
        bool SetTagOverrideValue(string tagName, object newValue);
    }
}
