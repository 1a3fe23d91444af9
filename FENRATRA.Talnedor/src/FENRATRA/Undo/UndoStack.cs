namespace FENRATRA.Undo
{
    using System.Linq;
    using System.Windows.Data;

    /// <summary>
    /// Extendes object observable collection to store undoable opearations
    /// </summary>
    public class UndoStack : UndoObservableCollection<IUndoableOperation>, IUndoStack
    {
        private object _lockObj = new object();

        /// <summary>
        /// A scaling factor with which to multiply the size of each stored undoable object from kb to MBs.
        /// </summary>
        private const int ObjectScaleFactor = 50;

        /// <summary>
        /// Initializes a new instance of the <see cref="UndoStack"/> class.
        /// </summary>
        public UndoStack()
        {
            // Lets WPF bindings read the collection under _lockObj from other threads; only on
            // Windows: Mono has no WPF, and the call would keep the stack from loading there.
            if (System.Environment.OSVersion.Platform == System.PlatformID.Win32NT)
                EnableCollectionSynchronization();
        }

        private void EnableCollectionSynchronization()
        {
            BindingOperations.EnableCollectionSynchronization(this, _lockObj);
        }

        public bool Reversed { get; set; }

        public long StackSize
        {
            get
            {
                lock (_lockObj)
                {
                   // Recomputed on every read by sizing every operation, so the cost grows with
                   // history size.
                   return this.Sum(x => x.SizeInBytes());
                }
            }
        }

        /// <summary>
        /// Pushes an undo / redo change onto the redo change list
        /// </summary>
        /// <param name="change">Undo or redo change</param>
        public void Push(IUndoableOperation change)
        {
            lock (_lockObj)
            {
                if (Reversed)
                {
                    this.Insert(0, change);
                }
                else
                {
                    this.Add(change);
                }
            }
        }

        /// <summary>
        /// Pops an undoable change from either the back of the undo stack (if redo stack is true) or the back of the undo stack
        /// </summary>
        /// <returns>Undo or redo change.  Also, removes that change from the list</returns>
        public IUndoableOperation Pop()
        {
            lock (_lockObj)
            {
                // Reversed stacks pop from index 0; others pop from the end. Throws when empty.
                int i = Reversed ? 0 : this.Count - 1;

                IUndoableOperation op = this[i];

                RemoveAt(i);

                return op;
            }
        }

        /// <summary>
        /// Removes the last element of either the undo or redo stacks
        /// </summary>
        /// <returns>Operation that is removed</returns>
        public IUndoableOperation RemoveLastElement()
        {
            lock (_lockObj)
            {
                // Removes the oldest entry, which is at the end for reversed stacks and at index 0
                // otherwise. Throws when empty.
                int i = Reversed ? this.Count - 1 : 0;

                IUndoableOperation op = this[i];
                RemoveAt(i);

                return op;
            }
        }
    }
}
