using System;
using FENRATRA.Talnedor.ControlsUI;

namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// Built on IComposedEquipment rather than IBaseEquipment and ISplitableBaseObject. Source,
    /// StraightDestination and DivergeDestination are equipment references. StraightConveyor,
    /// DivergeConveyor, PESensor and DecisionPESensor are get-only strings, not references. Each
    /// AddSectionAt flag pairs with its LengthSectionAt value. The length is kept while the flag is
    /// false. IsLeft sets the side of the branch. Divert is a settable flag next to
    /// DecisionDistance.
    /// </summary>
    public interface IDiverge : IComposedEquipment, IServerLiveValueUpdate
    {
        #region String Diverge Properties        
        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        double Height { get; set; }
        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        double Width { get; set; }
        /// <summary>
        /// Gets or sets the source.
        /// </summary>
        IBaseEquipment Source { get; set; }
        /// <summary>
        /// Gets or sets the straight destination.
        /// </summary>
        IBaseEquipment StraightDestination { get; set; }
        /// <summary>
        /// Gets or sets the diverge destination.
        /// </summary>
        IBaseEquipment DivergeDestination { get; set; }
        /// <summary>
        /// Gets the straight conveyor.
        /// </summary>
        string StraightConveyor { get; }
        /// <summary>
        /// Gets the diverge conveyor.
        /// </summary>
        string DivergeConveyor { get; }
        /// <summary>
        /// Gets the pe sensor.
        /// </summary>
        string PESensor { get; }
        /// <summary>
        /// Gets the decision pe sensor.
        /// </summary>
        string DecisionPESensor { get; }
        /// <summary>
        /// Gets or sets a value indicating whether [divert].
        /// </summary>
        bool Divert { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="IDiverge"/> is left.
        /// </summary>
        bool IsLeft { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [add section at start].
        /// </summary>
        bool AddSectionAtStart { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [add section at end].
        /// </summary>
        bool AddSectionAtEnd { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [add section at diverge end].
        /// </summary>
        bool AddSectionAtDivergeEnd { get; set; }
        /// <summary>
        /// Gets or sets the length section at start.
        /// </summary>
        double LengthSectionAtStart { get; set; }
        /// <summary>
        /// Gets or sets the length section at end.
        /// </summary>
        double LengthSectionAtEnd { get; set; }
        /// <summary>
        /// Gets or sets the length section at diverge end.
        /// </summary>
        double LengthSectionAtDivergeEnd { get; set; }
        /// <summary>
        /// Gets or sets the decision distance.
        /// </summary>
        double DecisionDistance { get; set; }
        /// <summary>
        /// Gets or sets the color of the surface.
        /// </summary>
        IResourceColor SurfaceColor { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [surface visible].
        /// </summary>
        bool SurfaceVisible { get; set; }
        /// <summary>
        /// Gets or sets the color of the base.
        /// </summary>
        IResourceColor BaseColor { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [base visible].
        /// </summary>
        bool BaseVisible { get; set; }
        /// <summary>
        /// Gets or sets the color of the left side panel.
        /// </summary>
        IResourceColor LeftSidePanelColor { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [left side panel visible].
        /// </summary>
        bool LeftSidePanelVisible { get; set; }
        /// <summary>
        /// Gets or sets the color of the right side panel.
        /// </summary>
        IResourceColor RightSidePanelColor { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [right side panel visible].
        /// </summary>
        bool RightSidePanelVisible { get; set; }
        /// <summary>
        /// Gets or sets the color of the line.
        /// </summary>
        IResourceColor LineColor { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [line visible].
        /// </summary>
        bool LineVisible { get; set; }
        #endregion
    }
}
