using System;

namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// Generic solid used for scenery. FullCircleSteps splits a full circle into equal steps. For
    /// example, 36 steps give 10 degrees per step (360 / 36).
    /// </summary>
    public interface IBasicShape : IBaseEquipment, ISplitableBaseObject, IServerLiveValueUpdate
    {
        #region String BasicShape Properties       
        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        double Height { get; set; }
        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        double Width { get; set; }
        /// <summary>
        /// Gets or sets the length.
        /// </summary>
        double Length { get; set; }
        /// <summary>
        /// Gets or sets the model.
        /// </summary>
        BasicShapeType Model { get; set; }
        /// <summary>
        /// Gets or sets the number of steps for creating a full circle shape.
        /// </summary>
        uint FullCircleSteps { get; set; }               
        #endregion
    }
}
