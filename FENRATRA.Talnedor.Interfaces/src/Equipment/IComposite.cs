using System;
using System.Collections.ObjectModel;
using FENRATRA.Talnedor.ControlsUI;

namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// CompositeChildren is settable, so a listener on the old collection misses changes made to a
    /// replacement.
    /// </summary>
    public interface IComposite : IBaseEquipment, ISplitableBaseObject, IServerLiveValueUpdate
    {
        #region String Composite Properties
        /// <summary>
        /// Gets the comonent tools of composite tool.
        /// </summary>
        ObservableCollection<IBaseEquipment> CompositeChildren { get; set; }
        #endregion
        #region Action-Methods
        /// <summary>
        /// Breaks the composite tool.
        /// </summary>
        void ActionBreakComposite();
        #endregion
    }
}
