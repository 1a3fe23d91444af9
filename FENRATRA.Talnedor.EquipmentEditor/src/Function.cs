using System;

namespace FENRATRA.Talnedor.EquipmentEditor
{
    /// <summary>
    /// One of the editor's file operations: its key, the work, what follows it on the calling
    /// thread, and the status text shown meanwhile.
    /// </summary>
    public class Function
    {
        public Function(string key, Action execution, Action executionCompleted, string statusText)
        {
            Key = key;
            Execution = execution;
            ExecutionCompleted = executionCompleted;
            StatusText = statusText;
        }

        public string Key { get; private set; }
        public Action Execution { get; private set; }
        public Action ExecutionCompleted { get; private set; }
        public string StatusText { get; private set; }
    }
}
