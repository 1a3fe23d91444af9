namespace FENRATRA.Undo
{
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;

    /// <summary>
    /// Observable collection for undoable objects. Allows undo notifications to be suppressed so we don't need to
    /// force a full hierarchy update every undo/redo. Suppression batch until suppression flag is false, then notification
    /// of a reset is sent.
    /// </summary>
    /// <typeparam name="T">Undoable object type</typeparam>

    public class UndoObservableCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Backing variabble for suppression notification property
        /// </summary>
        private bool _notificationSuppressed = false;

        /// <summary>
        /// Backing variable for suppression notification property
        /// </summary>
        private bool _suppressNotification;

        /// <summary>
        /// Gets or sets a value indicating whether notification is suppressed
        /// </summary>
        public bool SuppressNotification
        {
            get
            {
                return _suppressNotification;
            }

            set
            {
                _suppressNotification = value;
                // Sends a single Reset once suppression ends, if any change was held back.
                if (!_suppressNotification && this._notificationSuppressed)
                {
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                    _notificationSuppressed = false;
                }
            }
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Changes made while suppressed are only flagged, not sent.
            if (SuppressNotification)
            {
                _notificationSuppressed = true;
                return;
            }

            base.OnCollectionChanged(e);

        }
    }
}
