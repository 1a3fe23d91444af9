namespace FENRATRA.Undo
{
    using System;

    /// <summary>
    /// Helper class to enable or disable in the scope with try/using
    /// </summary>
    public class UndoEnabler : IDisposable
    {
        private readonly bool _enabledBefore;
        private readonly IUndoManager _manager;

        /// <summary>
        /// Initializes a new instance of the <see cref="UndoEnabler"/> class.
        /// </summary>
        /// <param name="enabled">To enable or disable the undo mode</param>
        /// <param name="manager">Undo manager to enable or disable</param>
        public UndoEnabler(bool enabled, IUndoManager manager)
        {
            // Captures the previous state so that Dispose restores it even when scopes are nested.
            _enabledBefore = manager.Enabled;
            _manager = manager;
            _manager.Enabled = enabled;
        }

        /// <inheritdoc/>
        public void Dispose() => _manager.Enabled = _enabledBefore;
    }
}
