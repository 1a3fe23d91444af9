using FENRATRA.Talnedor.Operator.Runtime;
using System.Collections.Generic;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Keys are passed as strings to ExecuteDown, ExecuteUp and GetKey, but as HotKeyType to New.
    /// New returns the existing hotkey for that key if one is already there, so calling it twice
    /// gives no duplicate.
    /// </summary>
    public interface IHotKeyManager : IBaseManagerCollection
    {
        /// <summary> Gets all available hotkeys.</summary>
        List<HotKeyType> AvailableHotKeys { get; }
        /// <summary> Execute the down action associated with the key.</summary>
        /// <param name="client">Client</param>
        /// <param name="key">Key</param>
        void ExecuteDown(ISym3OperatorClient client, string key);
        /// <summary> Execute the up action associated with the key.</summary>
        /// <param name="client">Client</param>
        /// <param name="key">Key</param>
        void ExecuteUp(ISym3OperatorClient client, string key);
        /// <summary> Returns the key component for that key.</summary>
        /// <param name="key">The key</param>
        /// <returns>IHotKey</returns>
        IHotKey GetKey(string key);
        /// <summary> Returns the key component for that key. Create it if it doesn't already exist.</summary>
        /// <param name="key">The key</param>
        /// <returns>IHotKey</returns>
        IHotKey New(HotKeyType key);
    }
}
