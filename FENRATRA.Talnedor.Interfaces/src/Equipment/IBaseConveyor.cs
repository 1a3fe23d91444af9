using System;
using System.Collections.ObjectModel;
using FENRATRA.Talnedor.ControlsUI;

namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// Shared contract for belt-style equipment, with one source and one destination, each with a
    /// distance. Running and StartStopRequest are separate members. Running reports or sets the
    /// belt state. StartStopRequest is the request. AccelerateStartStopRequest only picks how that
    /// request is carried out. DistanceTravelled and MaxDistanceTravelled are uint, so they are
    /// never negative and top out at 4294967295. TrackingMode and the speed members are not
    /// declared here; IConveyor adds them. Sections is settable, so a holder of the old
    /// ObservableCollection gets no notice of changes made to a replacement.
    /// </summary>
    public interface IBaseConveyor : IBaseEquipment, ISplitableBaseObject, IServerLiveValueUpdate
    {
        #region String Conveyor Properties        
        /// <summary>
        /// Gets or sets the connection source.
        /// </summary>
        IBaseEquipment ConnectionSource { get; set; }
        /// <summary>
        /// Gets or sets the connection source distance.
        /// </summary>
        double ConnectionSourceDistance { get; set; }
        /// <summary>
        /// Gets or sets the connection destination.
        /// </summary>
        IBaseEquipment ConnectionDestination { get; set; }
        /// <summary>
        /// Gets or sets the connection destination distance.
        /// </summary>
        double ConnectionDestinationDistance { get; set; }
        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        double Height { get; set; }
        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        double Width { get; set; }
        /// <summary>
        /// Gets or sets the type of baseConveyor.
        /// </summary>
        ConveyorType ConveyorType { get; set; }
        /// <summary>
        /// Gets or sets the length.
        /// </summary>
        double Length { get; set; }
        /// <summary>
        /// Gets or sets the radius.
        /// </summary>
        double Radius { get; set; }
        /// <summary>
        /// Gets or sets the arc.
        /// </summary>
        double Arc { get; set; }
        /// <summary>
        /// This member has no doc comment. It takes the same four doubles in the same order as
        /// ICrossBeltSorter.AddSection. Sections holds ISorterSection, the section type both
        /// contracts share.
        /// </summary>
        void AddSection(double length, double arc, double direction, double tilt);
        /// <summary>
        /// Gets or sets the type of begin cut off angle.
        /// </summary>
        double BeginCutOffAngle { get; set; }
        /// <summary>
        /// Gets or sets the type of end cut off angle.
        /// </summary>
        double EndCutOffAngle { get; set; }
        /// <summary>
        /// Gets or sets the color of the surface.
        /// </summary>
        IResourceColor SurfaceColor { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether the surface is visible.
        /// </summary>
        bool SurfaceVisible { get; set; }
        /// <summary>
        /// Gets or sets the color of the base.
        /// </summary>
        IResourceColor BaseColor { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether the base is visible.
        /// </summary>
        bool BaseVisible { get; set; }
        /// <summary>
        /// Gets or sets the left side panel color.
        /// </summary>
        IResourceColor LeftSidePanelColor { get; set; }
        /// <summary>
        /// Gets or sets the left side panel visibility.
        /// </summary>
        bool LeftSidePanelVisible { get; set; }
        /// <summary>
        /// Gets or sets the right side panel color.
        /// </summary>
        IResourceColor RightSidePanelColor { get; set; }
        /// <summary>
        /// Gets or sets the right side panel visibility.
        /// </summary>
        bool RightSidePanelVisible { get; set; }
        /// <summary>
        /// Gets or sets the color of the line.
        /// </summary>
        IResourceColor LineColor { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether the line is visible.
        /// </summary>
        bool LineVisible { get; set; }
        /// <summary>
        /// Gets or sets the width of the line.
        /// </summary>
        double LineWidth { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether to show the arrows on the belt.
        /// </summary>
        bool ShowArrows { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether belt is running.
        /// </summary>
        bool Running { get; set; }
        /// <summary>
        /// Gets the distance travelled by belt.
        /// </summary>
        uint DistanceTravelled { get; }
        /// <summary>
        /// Gets or sets a value indicating whether to enable Encoder.
        /// </summary>
        bool EnableEncoder { get; set; }
        /// <summary>
        /// Gets or sets the maximum distance to travel.
        /// </summary>
        uint MaxDistanceTravelled { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether belt is stopped.
        /// </summary>
        bool StartStopRequest { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether the belt should start/stop with acceleration.
        /// </summary>
        bool AccelerateStartStopRequest { get; set; }
        /// <summary>
        /// Gets or sets the sections.
        /// </summary>
        ObservableCollection<ISorterSection> Sections { get; set; }
        #endregion
    }
}
