namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Tag subscription entry points with the same signatures as IMServerLiveValueService.
    /// </summary>
    public interface IMServerMacroManager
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
    }
}
