/*
 * Declares the interfaces through which other code reads and sets the properties of equipment
 * objects such as conveyors, sorters, sensors, handler groups, schedules and products, and runs
 * their parameterless Action commands. Most of them derive from IBaseEquipment or
 * IComposedEquipment. Helper items such as path points, path sections, schedule periods, stepped
 * rates and sorter sections derive from IStorable and carry their own FromFileXmlString and
 * ToFileXmlString members. Equipment refers to other equipment through IBaseEquipment-typed
 * properties, and several sorter items also hold long Id values next to those references. The
 * enums at the end supply the choice lists that some properties use, and most of their members
 * carry a display Description.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;

namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// Each of the three parts has its own colour and visibility pair. Visibility is a separate
    /// bool from colour, so the two can be set on their own through this interface.
    /// </summary>
    public interface IEStop : IBaseEquipment
    {
        #region Properties
        //Scale
        double ScaleX { get; set; }
        double ScaleY { get; set; }
        double ScaleZ { get; set; }
        //Base
        IResourceColor BaseColor { get; set; }
        bool BaseVisible { get; set; }
        //Stem
        IResourceColor StemColor { get; set; }
        bool StemVisible { get; set; }
        //Button
        IResourceColor ButtonColor { get; set; }
        bool ButtonVisible { get; set; }
        #endregion
    }

    /// <summary>
    /// ConnectionSource is typed as IBaseEquipment, so at the interface level any equipment can be
    /// assigned, not only conveyors. Both generate commands take no size or shape arguments, so
    /// whatever they produce has to come from the implementing object's own state.
    /// </summary>
    public interface IFreeRollerConveyor : IBaseEquipment
    {
        #region Properties
        //Connections
        IBaseEquipment ConnectionSource { get; set; }
        double Width { get; set; }
        double Length { get; set; }
        double BaseHeight { get; set; }
        double SidePanelWidth { get; set; }
        double RollerDiameter { get; set; }
        double RollerGap { get; set; }
        //base
        IResourceColor BaseColor { get; set; }
        bool BaseVisible { get; set; }
        //rollers
        IResourceColor RollersColor { get; set; }
        bool RollersVisible { get; set; }
        //Left Side Panel
        IResourceColor LeftSidePanelColor { get; set; }
        bool LeftSidePanelVisible { get; set; }
        //Right Side Panel
        IResourceColor RightSidePanelColor { get; set; }
        bool RightSidePanelVisible { get; set; }
        #endregion

        #region Methods
        //Commands
        void ActionGenerateProduct();
        void ActionGenerateProductRandom();
        #endregion
    }

    public interface IGrid : IBaseEquipment
    {
        #region Properties
        //Dimensions
        double UnitSize { get; set; }
        double Width { get; set; }
        double Length { get; set; }
        #endregion
    }

    /// <summary>
    /// Derives from IComposedEquipment rather than IBaseEquipment directly. It has one Source
    /// reference and three destination references, one for each way out.
    /// </summary>
    public interface IHTRTransfer : IComposedEquipment
    {
        #region Properties
        //Dimensions
        double Height { get; set; }
        double Width { get; set; }
        double Length { get; set; }

        //Behaviour
        IBaseEquipment Source { get; set; }
        IBaseEquipment StraightDestination { get; set; }
        IBaseEquipment RightDestination { get; set; }
        IBaseEquipment LeftDestination { get; set; }
        //Above variables are used to physically connect two conveyors together and are needed as conveyor Behaviour directions are hard coded


        string StraightConveyor
        {
            // This and the three string properties after it are get-only, so callers can read them
            // but the interface gives no way to assign them.
            get;
        }

        string TransferConveyor
        {
            get;
        }

        string PESensor
        { 
            get;
        }

        string StraightPESensor
        {
            get;
        }

        /// <summary>
        /// These are three independent bools. Nothing in the interface stops more than one from
        /// being true at once, so any exclusivity is up to the implementation.
        /// </summary>
        bool TransferRight { get; set; }
        bool TransferLeft { get; set; }
        bool TransferUp { get; set; }

        //Display - Surface
        IResourceColor SurfaceColor { get; set; }
        bool SurfaceVisible { get; set; }
        //Display - Base
        IResourceColor BaseColor { get; set; }
        bool BaseVisible { get; set; }
        //Display - Left-SidePanel
        IResourceColor LeftSidePanelColor { get; set; }
        bool LeftSidePanelVisible { get; set; }
        //Display - Right-SidePanel
        IResourceColor RightSidePanelColor { get; set; }
        bool RightSidePanelVisible { get; set; }
        //Display - Line
        IResourceColor LineColor { get; set; }
        bool LineVisible { get; set; }
        #endregion
    }

    /// <summary>
    /// MoveFrom and MoveTo are settable Lists, so a caller can either replace the whole list or
    /// change its contents in place. Min, Max and MeanHandlingTime are separate doubles, and the
    /// interface does not enforce Min ≤ Mean ≤ Max.
    /// </summary>
    public interface IHandlerGroup : IBaseEquipment
    {
        #region Properties
        //Behaviour
        List<IBaseEquipment> MoveFrom { get; set; }
        List<IBaseEquipment> MoveTo { get; set; }
        DateTime StartTime { get; set; }
        DateTime EndTime { get; set; }
        IBaseEquipment Rule { get; set; }
        int NoOfHandlers { get; set; }
        bool Enabled { get; set; }
        double MinHandlingTime { get; set; }
        double MaxHandlingTime { get; set; }
        double MeanHandlingTime { get; set; }
        double LateralOffset { get; set; }
        //Execution
        int BusyHandlers { get; }
        int ProductsWaiting { get; }
        int MissedProducts { get; }
        #endregion
        #region Methods
        /// <summary>
        /// These commands sit alongside the settable Enabled flag, so enabling can be reached two
        /// ways. How the two relate is left to the implementation.
        /// </summary>
        void ActionEnable();
        void ActionDisable();
        #endregion
    }

    public interface IHighSpeedDiverter : IBaseEquipment
    {
        #region Properties
        //Connections
        IBaseEquipment ConnectionSource { get; set; }
        /// <summary>
        /// Each connection reference is paired with a distance double. The reference and its
        /// distance are set separately.
        /// </summary>
        double ConnectionSourceDistance { get; set; }
        IBaseEquipment ConnectionDestination { get; set; }
        double ConnectionDestinationDistance { get; set; }
        //Physical Sensors
        IBaseEquipment SourcePESensor { get; }
        //Divert Rule
        IBaseEquipment DivertRule { get; set; }
        //Dimensions
        double Width { get; set; }
        double Height { get; set; }
        //Speeds and Positions
        double RotationSpeed { get; set; }
        double TransferSpeed { get; set; }
        double TargetLength { get; set; }
        /// <summary>
        /// Deploy is a settable flag, and ActionDeployRetract is a separate parameterless command.
        /// The interface does not say how the two interact.
        /// </summary>
        bool Deploy { get; set; }
        bool StopWhenBlocked { get; set; }
        //Display
        bool ShowTargetArea { get; set; }
        bool ShowPath { get; set; }
        #endregion
        #region Methods
        void ActionCreateDivertRule();
        void ActionDeployRetract();
        #endregion
    }

    /// <summary>
    /// Carries a text string, a character height and a LabelStyle value. There are no methods.
    /// </summary>
    public interface ILabel : IBaseEquipment
    {
        #region Properties
        string Text { get; set; }
        double CharacterHeight { get; set; }
        LabelStyle Style { get; set; }
        #endregion
    }

    /// <summary>
    /// Like IHTRTransfer, this derives from IComposedEquipment and exposes its sub-part names as
    /// get-only strings. It has one destination and two sources instead of one source and several
    /// destinations.
    /// </summary>
    public interface IMerge : IComposedEquipment
    {
        #region Properties
        //Dimensions
        double Height { get; set; }
        double Width { get; set; }

        //Behaviour
        IBaseEquipment Destination { get; set; }
        IBaseEquipment StraightSource { get; set; }
        IBaseEquipment MergeSource { get; set; }
        //Above variables are used to physically connect two conveyors together and are needed as conveyor Behaviour directions are hard coded

        string StraightConveyor
        {
            get;
        }

        string MergeConveyor
        {
            get;
        }

        string PESensor
        {
            get;
        }
        /// <summary>
        /// A single bool chooses the merge side. Only one side can be represented at a time.
        /// </summary>
        bool IsLeft { get; set; }
        /// <summary>
        /// Each AddSectionAt flag pairs with the LengthSectionAt value for the same position below.
        /// They are separate members, so a length can hold a value while its flag is false.
        /// </summary>
        bool AddSectionAtStart { get; set; }
        bool AddSectionAtEnd { get; set; }
        bool AddSectionAtMergeStart { get; set; }
        double LengthSectionAtStart { get; set; }
        double LengthSectionAtEnd { get; set; }
        double LengthSectionAtMergeStart { get; set; }

        //Display - Surface
        IResourceColor SurfaceColor { get; set; }
        bool SurfaceVisible { get; set; }
        //Display - Base
        IResourceColor BaseColor { get; set; }
        bool BaseVisible { get; set; }
        //Display - Left-SidePanel
        IResourceColor LeftSidePanelColor { get; set; }
        bool LeftSidePanelVisible { get; set; }
        //Display - Right-SidePanel
        IResourceColor RightSidePanelColor { get; set; }
        bool RightSidePanelVisible { get; set; }
        //Display - Line
        IResourceColor LineColor { get; set; }
        bool LineVisible { get; set; }
        #endregion
    }

    public interface IMyEquipmentInstanceFromShape : IMyEquipmentInstanceBase
    {
        #region Properties
        /// <summary>
        /// Parts is get-only, so the collection reference cannot be replaced through the interface.
        /// Being an ObservableCollection, adding or removing parts raises CollectionChanged.
        /// </summary>
        ObservableCollection<IUserEquipmentPart> Parts { get; }

        double ScaleX { get; set; }
        double ScaleY { get; set; }
        double ScaleZ { get; set; }

        #endregion
        #region Methods
        /// <summary>
        /// Parts are looked up by name string rather than by index. The two Set methods return a
        /// bool, while the two Get methods return the value itself.
        /// </summary>
        bool SetPartColor(string partName, IResourceColor color);
        IResourceColor GetPartColor(string partName);
        bool SetPartVisible(string partName, bool visible);
        bool GetPartVisible(string partName);
        #endregion
    }

    public interface IMyEquipmentInstanceFromType : IMyEquipmentInstanceBase
    {
        #region Properties
        /// <summary>
        /// Get-only, so the equipment it points to is fixed by the implementation and not by
        /// callers.
        /// </summary>
        IBaseEquipment OverridenEquipment { get; }
        #endregion
    }

    /// <summary>
    /// Screening is split into two tiers, Level2 and Level3. Each tier has its own active flag,
    /// min, max and mean times, reject rate, busy counter and last result.
    /// </summary>
    public interface IOperatorGroup : IBaseEquipment
    {
        #region Properties
        //Behaviour
        List<IBaseEquipment> XRayMachines { get; set; }
        List<IBaseEquipment> HandleFrom { get; set; }
        List<IBaseEquipment> MoveTo { get; set; }
        DateTime StartTime { get; set; }
        DateTime EndTime { get; set; }
        int NoOfOperators { get; set; }
        //Level2
        bool Level2Active { get; set; }
        double MinScreeningTimeL2 { get; set; }
        double MaxScreeningTimeL2 { get; set; }
        double MeanScreeningTimeL2 { get; set; }
        double RejectRateL2 { get; set; }
        /// <summary>
        /// Level3Timeout is declared in the Level2 block, not with the Level3 settings below.
        /// </summary>
        double Level3Timeout { get; set; }
        //Execution - Level2
        int BusyOperatorsL2 { get; }
        ScreeningData LastScreeningResultL2 { get; }
        double LastScreeningTimeL2 { get; }
        //Level3
        bool Level3Active { get; set; }
        IBaseEquipment ScreeningRule { get; set; }
        /// <summary>
        /// Only Level3 has a screening rule, a ScreeningMode and the IdentifyProduct flag.
        /// </summary>
        ScreeningMode ScreeningModeL3 { get; set; }
        double MinScreeningTimeL3 { get; set; }
        double MaxScreeningTimeL3 { get; set; }
        double MeanScreeningTimeL3 { get; set; }
        double RejectRateL3 { get; set; }
        bool IdentifyProduct { get; set; }
        //Execution - Level3
        int BusyOperatorsL3 { get; }
        ScreeningData LastScreeningResultL3 { get; }

        double LateralOffset { get; set; }
        #endregion
    }

    public interface IPESensor : IBaseEquipment
    {
        #region Properties
        //location
        double PathDistance { get; set; }
        //Dimensions
        double BeamWidth { get; set; }
        double HeadSize { get; set; }
        double Length { get; set; }
        bool FreePositioning { get; set; }
        //Display
        IResourceColor BeamColor { get; set; }
        bool BeamVisible { get; set; }
        IResourceColor IndicatorsColor { get; set; }
        bool IndicatorsVisible { get; set; }
        //Behaviour
        bool Status { get; set; }
        #endregion
    }

    public interface IPath : IBaseEquipment
    {
        #region Properties
        //Sections
        ObservableCollection<IPathSection> Sections { get; set; }
        /// <summary>
        /// RenderMode takes a PathRenderMode value: Quad, Line or Rail. RailWidth and RailHeight
        /// sit beside LineWidth as separate settings.
        /// </summary>
        PathRenderMode RenderMode { get; set; }
        double LineWidth { get; set; }
        double RailWidth { get; set; }
        double RailHeight { get; set; }
        bool DoubleRender { get; set; }
        double DoubleRenderGap { get; set; }
        #endregion
    }

    public interface IPathPoint : IStorable
    {
        #region Properties
        double X { get; set; }
        double Y { get; set; }
        double Z { get; set; }
        double Bulge { get; set; }
        #endregion
        #region Methods
        /// <summary>
        /// There are two read overloads, one taking raw XML text and one taking an already parsed
        /// XElement. ToFileXmlString produces only a string.
        /// </summary>
        void FromFileXmlString(string xml);
        void FromFileXmlString(System.Xml.Linq.XElement root);
        string ToFileXmlString();
        #endregion
    }

    public interface IPathSection : IStorable
    {
        #region Properties
        /// <summary>
        /// Neighbouring sections are referred to by string rather than by object reference, so a
        /// lookup is needed to reach the actual section.
        /// </summary>
        string PreviousSection { get; set; }
        string NextSection { get; set; }
        ObservableCollection<IPathPoint> Points { get; set; }
        #endregion
        #region Methods
        /// <summary>
        /// Takes the same four values that IPathPoint holds. It returns void, so the new point can
        /// only be reached through Points.
        /// </summary>
        void AddPoint(double x, double y, double z, double bulge);
        void FromFileXmlString(string xml);
        void FromFileXmlString(System.Xml.Linq.XElement root);
        string ToFileXmlString();
        #endregion
    }

    public interface IPhysicsBasicShape : IBaseEquipment
    {
        #region Properties
        double Length { get; set; }
        double Width { get; set; }
        double Height { get; set; }
        double Diameter { get; set; }
        PhysicsBasicShapeType Model { get; set; }
        /// <summary>
        /// Friction is a float here but a double on IProduct and IProductGenerator. Copying a value
        /// from those into this property needs an explicit cast.
        /// </summary>
        float Friction { get; set; }
        bool StopOnCollision { get; set; }
        #endregion
    }

    public interface IPhysicsConveyor : IBaseConveyor
    {
        #region Properties
        //Left Side Panel
        double LeftSidePanelHeight { get; set; }
        double LeftSidePanelWidth { get; set; }
        //Right Side Panel
        double RightSidePanelHeight { get; set; }
        double RightSidePanelWidth { get; set; }
        #endregion
    }

    public interface IPolyline : IBaseEquipment
    {
        #region Properties
        ObservableCollection<IPolylinePoint> Coordinates { get; set; }
        #endregion
        #region Methods
        /// <summary>
        /// SetCoordinates takes one flat List&lt;double&gt;, while AddCoordinates takes the x, y
        /// and z of a single point.
        /// </summary>
        void SetCoordinates(List<double> points);
        void AddCoordinates(double x, double y, double z);
        /// <summary>
        /// LineMode and LineWidth are properties even though they sit in the Methods region.
        /// LineMode takes the Quad or Line value of the LineMode enum at the end of the file.
        /// </summary>
        LineMode LineMode { get; set; }
        double LineWidth { get; set; }
        #endregion
        /// <summary>
        /// Subscribers attach a handler of the UndoCallback delegate type with +=.
        /// </summary>
        event UndoCallback UndoChangeApplied;
    }

    /// <summary>
    /// Unlike IPathPoint, this does not extend IStorable and has no XML methods. It is a plain
    /// triple of doubles.
    /// </summary>
    public interface IPolylinePoint
    {
        #region Properties
        double X { get; set; }
        double Y { get; set; }
        double Z { get; set; }
        #endregion
    }

    public interface IProduct : IBaseEquipment
    {
        #region Properties
        string ProductName { get; set; }
        /// <summary>
        /// Both times are get-only strings, not DateTime values, so any time arithmetic on them
        /// needs parsing first.
        /// </summary>
        string CreationTime { get; }
        string InductionTime { get; }
        double Length { get; set; }
        double Width { get; set; }
        double Height { get; set; }
        /// <summary>
        /// The bounding box sizes are get-only, unlike the settable Length, Width and Height above.
        /// </summary>
        double BoundingBoxLength { get; }
        double BoundingBoxWidth { get; }
        double BoundingBoxHeight { get; }
        double LateralOffset { get; set; }
        double Friction { get; set; }
        double Mass { get; set; }
        IProductShape Shape { get; set; }
        /// <summary>
        /// CreateAttachedLabel returns the new label. DeleteAttachedLabel takes the label instance
        /// itself, so a caller needs to keep that reference or find it again in AttachedLabels.
        /// </summary>
        IAttachedLabel CreateAttachedLabel(string text);
        void DeleteAttachedLabel(IAttachedLabel labelToRemove);
        List<IAttachedLabel> AttachedLabels { get; }
        /// <summary>
        /// These four tagging members match four members of IProductGenerator by name and type.
        /// </summary>
        string ProductIdentifier { get; set; }
        bool Identified { get; set; }
        string Screening { get; set; }
        string Destination { get; set; }
        #endregion
        #region Methods
        void Refresh();
        #endregion
    }

    /// <summary>
    /// Holds the same settable size, friction, mass, shape and tag members as IProduct. Its one
    /// command takes no arguments.
    /// </summary>
    public interface IProductGenerator : IBaseEquipment
    {
        #region Properties
        double Length { get; set; }
        double Width { get; set; }
        double Height { get; set; }
        double Friction { get; set; }
        double Mass { get; set; }
        IProductShape Shape { get; set; }
        string ProductIdentifier { get; set; }
        bool Identified { get; set; }
        string Screening { get; set; }
        string Destination { get; set; }
        #endregion
        #region Methods
        void ActionGenerateProduct();
        #endregion
    }

    public interface IProductSchedule : IBaseEquipment
    {
        #region Properties
        //Behaviour
        List<IBaseEquipment> EntryComponents { get; set; }
        /// <summary>
        /// ProfileType picks among Uniform, Flight, Custom and SteppedRate. SteppedRates and
        /// LoopSteppedRates are named for the SteppedRate profile.
        /// </summary>
        ProfileType ProfileType { get; set; }
        /// <summary>
        /// Both collections are get-only, so their references cannot be replaced, but items can
        /// still be added or removed through the List and ObservableCollection methods. Only
        /// SteppedRates raises CollectionChanged when that happens.
        /// </summary>
        List<IProductSchedulePeriod> SchedulePeriods { get; }
        ObservableCollection<IProductScheduleSteppedRate> SteppedRates { get; }
        bool LoopSteppedRates { get; set; }
        DateTime StartTime { get; set; }
        DateTime EndTime { get; set; }
        bool Enabled { get; set; }
        /// <summary>
        /// TotalProducts is a double, while MaxProducts below is a uint. Comparing the two promotes
        /// the uint to double.
        /// </summary>
        double TotalProducts { get; set; }
        ProductOrientation ProductOrientation { get; set; }
        string ProductShape { get; set; }
        IProductShape ProductShapeObject { get; set; }
        /// <summary>
        /// Each Min/Max pair, for gap, length, width, height and lateral offset, is a pair of
        /// independent setters. The interface does not enforce Min ≤ Max.
        /// </summary>
        double MinGapDistance { get; set; }
        double MinProductLength { get; set; }
        double MaxProductLength { get; set; }
        double MinProductWidth {  get; set; }
        double MaxProductWidth { get; set; }
        double MinProductHeight {  get; set; }
        double MaxProductHeight { get; set; }
        string DestinationName { get; set; }
        /// <summary>
        /// MaxQueueSize can be set, but QueueSize is get-only and reports the current count.
        /// </summary>
        int MaxQueueSize {  get; set; }
        int QueueSize { get; }
        double MinLateralOffset { get; set; }
        double MaxLateralOffset { get; set; }
        bool EnsureProductFitEquipment { get; set; }
        /// <summary>
        /// MaxProducts is a uint, so it cannot hold a negative number. Its range is 0 to
        /// 4,294,967,295.
        /// </summary>
        bool MaxProductsEnabled { get; set; }
        uint MaxProducts { get; set; }
        double Angle { get; set; }
        double InsertDistance { get; set; }
        double Friction { get; set; }
        double Mass { get; set; }
        #endregion
        #region Methods
        void ActionEnable();
        void ActionDisable();
        #endregion
    }

    public interface IProductSchedulePeriod : IStorable
    {
        #region Properties
        /// <summary>
        /// All three values are long. The interface states no unit for them.
        /// </summary>
        long StartTime { get; set; }
        long EndTime { get; set; }
        long ProductInterval { get; set; }
        #endregion
        #region Methods
        void FromFileXmlString(string xml);
        void FromFileXmlString(System.Xml.Linq.XElement root);
        string ToFileXmlString();
        #endregion
    }

    public interface IProductScheduleSteppedRate : IStorable
    {
        #region Properties
        double Rate { get; set; }
        /// <summary>
        /// Rate is a double, while Duration is an int.
        /// </summary>
        int Duration { get; set; }
        #endregion
        #region Methods
        void FromFileXmlString(string xml);
        void FromFileXmlString(System.Xml.Linq.XElement root);
        string ToFileXmlString();
        #endregion
    }

    public interface IRack : IBaseEquipment
    {
        #region Properties
        //Dimensions
        double Width { get; set; }
        double Length { get; set; }
        double Height { get; set; }
        //Layouts
        double CellGap { get; set; }
        /// <summary>
        /// The vertical and horizontal cell counts are ints. ProductCount is get-only.
        /// </summary>
        int NumCellH { get; set; }
        int NumCellV { get; set; }
        int ProductCount { get; }
        string DisplayParameters { get; set; }
        #endregion
    }

    /// <summary>
    /// Extends IStorable and IUndoSerializable instead of IBaseEquipment. It describes one diverter
    /// inside an IShoeSorter.
    /// </summary>
    public interface IShoeDiverter : IStorable, IUndoSerializable
    {
        #region Properties
        IBaseEquipment Exit { get; set; }
        IBaseEquipment Rule { get; set; }
        double Distance { get; set; }
        bool Divert { get; set; }
        double ProxOffset { get; set; }
        //The below proximity is used to drive LEDs on the shoe sorter model (that indicate if the divert arm is positioned to divert boxes down this conveyor)
        bool ProxStatus { get; set; }

        /// <summary>
        /// Both the object references and the long ids are settable. The interface does not tie
        /// each id to its matching reference, so keeping them in step is left to implementations.
        /// </summary>
        long ExitId { get; set; }
        long RuleId { get; set; }
        #endregion
        #region Methods
        /// <summary>
        /// Takes another IShoeDiverter and returns an ICompareResult.
        /// </summary>
        ICompareResult Compare(IShoeDiverter rightShoeDiverter);
        #endregion
    }

    public interface IShoeSorter : IBaseEquipment
    {
        #region Properties
        //Connections
        IBaseEquipment ConnectionSource { get; set; }
        double ConnectionSourceDistance { get; set; }
        IBaseEquipment ConnectionDestination { get; set; }
        double ConnectionDestinationDistance { get; set; }
        List<IShoeDiverter> ShoeDiverters { get; set; }
        #endregion
        #region Methods
        /// <summary>
        /// Its parameters match IShoeDiverter's Exit, Distance, Divert and ProxOffset. Rule has no
        /// parameter here.
        /// </summary>
        void AddShoeDiverter(IBaseEquipment exit, double distance, bool divert, double proxOffset);
        #endregion
        #region Properties

        //Dimensions
        double Length { get; }
        /// <summary>
        /// Length and NumSlats are get-only, while Width, Height and SlatWidth can be set.
        /// </summary>
        double Width { get; set; }
        double Height { get; set; }
        double SlatWidth { get; set; }
        int NumSlats { get; }
        //Speed
        double Speed { get; set; }
        double DefaultSpeed { get; set; }
        bool AccelerationEnabled { get; set; }
        /// <summary>
        /// UseAccelerationTime sits beside a rate pair (Acceleration and Deceleration) and a time
        /// pair (AccelerationTime and DecelerationTime). All four can be set regardless of the
        /// flag.
        /// </summary>
        bool UseAccelerationTime { get; set; }
        double Acceleration { get; set; }
        double AccelerationTime { get; set; }
        double Deceleration { get; set; }
        double DecelerationTime { get; set; }
        double TargetSpeed { get; set; }
        //Start-Stop
        bool Running { get; set; }
        string StartStopStatus { get; }
        bool StartStopRequest { get; set; }
        //Divert
        double DivertAngle { get; set; }
        double PrePositionerPos { get; set; }
        bool PrePositionShoe { get; set; }
        double PrePositionerProxOffset { get; set; }
        //Proximity Sensors
        bool PrePositionerProxStatus { get; }
        double ZeroShoeDetectProxPos { get; set; }
        bool ZeroShoeDetectProxStatus { get; }
        double LeftShoeDetectProxPos { get; set; }
        bool LeftShoeDetectProxStatus { get; }
        double RightShoeDetectProxPos { get; set; }
        bool RightShoeDetectProxStatus { get; }
        double LeftShoeConfirmProxPos { get; set; }
        bool LeftShoeConfirmProxStatus { get; }
        double RightShoeConfirmProxPos { get; set; }
        bool RightShoeConfirmProxStatus { get; }
        double ChainStretchProxPos { get; set; }
        bool ChainStretchProxStatus { get; }
        bool ShoeDetectPE { get; }
        //Distance Travelled
        uint DistanceTravelled { get; }
        bool EnableEncoder { get; set; }
        uint MaxDistanceTravelled { get; set; }
        //Display
        IResourceColor BaseColor { get; set; }
        bool BaseVisible { get; set; }
        IResourceColor SlatsColor { get; set; }
        bool SlatsVisible { get; set; }
        IResourceColor ShoesColor { get; set; }
        bool ShoesVisible { get; set; }
        #endregion

        #region Methods
        void ActionStart();
        void ActionStop();
        #endregion

    }

    public interface ISorterAllocationPoint : IStorable
    {
        #region Properties
        double Offset { get; set; }
        List<IBaseEquipment> Inductions { get; set; }
        List<IBaseEquipment> Sequences { get; set; }
        #endregion
        #region Methods
        void FromFileXmlString(string xml);
        /// <summary>
        /// This read overload takes an IToolXmlToObjectHelper instead of the XElement used by the
        /// path and schedule items.
        /// </summary>
        void FromFileXmlString(IToolXmlToObjectHelper helper);
        string ToFileXmlString();
        ICompareResult Compare(ISorterAllocationPoint rightSorterrAllocationPoint);
        /// <summary>
        /// SequenceIds and InductionIds are List&lt;long&gt; values kept next to the Sequences and
        /// Inductions object lists. Nothing in the interface keeps each list the same length as its
        /// partner.
        /// </summary>
        List<long> SequenceIds { get; set; }
        List<long> InductionIds { get; set; }
        #endregion
    }

    /// <summary>
    /// Uses the same Exit, Rule, ExitId and RuleId pattern as IShoeDiverter, adding XML read and
    /// write and a Compare method.
    /// </summary>
    public interface ISorterExitPoint : IStorable
    {
        #region Properties
        IBaseEquipment Exit { get; set; }
        IBaseEquipment Rule { get; set; }
        long ExitId { get; set; }
        long RuleId { get; set; }
        #endregion
        #region Methods
        void FromFileXmlString(string xml);
        void FromFileXmlString(IToolXmlToObjectHelper helper);
        string ToFileXmlString();
        ICompareResult Compare(ISorterExitPoint rightSorterExitPoint);
        #endregion
    }

    public interface ISorterSection : IStorable
    {
        #region Properties
        double Arc { get; set; }
        double Length { get; set; }
        double Direction { get; set; }
        double Tilt { get; set; }
        /// <summary>
        /// Roll is get-only, unlike Arc, Length, Direction and Tilt. This item also has only the
        /// string read overload.
        /// </summary>
        double Roll { get; }
        #endregion
        #region Methods
        void FromFileXmlString(string xml);
        string ToFileXmlString();
        ICompareResult Compare(ISorterSection rightSection);
        #endregion
    }

    public interface ITiltTraySorter : IBaseEquipment
    {
        #region Properties
        //Exits
        List<ISorterExitPoint> ExitPoints { get; set; }
        #endregion
        #region Methods
        /// <summary>
        /// Takes the exit and rule references directly, with no ids.
        /// </summary>
        void AddExitPoint(IBaseEquipment exit, IBaseEquipment rule);
        #endregion
        #region Properties
        //Allocation
        List<ISorterAllocationPoint> AllocationPoints { get; set; }
        #endregion
        #region Methods
        /// <summary>
        /// Takes only an offset and returns void. The only route to the new point's Inductions and
        /// Sequences afterwards is the AllocationPoints list.
        /// </summary>
        void AddAllocationPoint(double offset);
        #endregion
        #region Properties
        double OversizeThreshold { get; set; }
        bool DisableConsecutiveExit { get; set; }
        //Path
        ObservableCollection<ISorterSection> Sections { get; set; }
        #endregion
        #region Methods
        /// <summary>
        /// The parameter order (length, arc, direction, tilt) differs from ISorterSection's
        /// declaration order (Arc, Length, Direction, Tilt), so arguments are easy to swap. Roll
        /// has no parameter.
        /// </summary>
        void AddSection(double length, double arc, double direction, double tilt);
        #endregion
        #region Properties
        //Dimensions
        double Length { get; }
        /// <summary>
        /// The overall Length and NumTrays are get-only, while each tray's sizes and the gap
        /// between trays can be set.
        /// </summary>
        double TrayWidth { get; set; }
        double TrayHeight { get; set; }
        double TrayLength { get; set; }
        double TrayGapSize { get; set; }
        int NumTrays { get; }
        //Start / Stop
        bool Running { get; set; }
        //Speed
        double Speed { get; set; }
        double TiltSpeed { get; set; }
        //Execution
        int ProductCount { get; }
        int NumOccupiedTrays { get; }
        //Tracking
        TrackingMode TrackingMode { get; set; }
        /// <summary>
        /// ReferenceTray is an int, and ReferenceOffset and TiltWindow are doubles.
        /// </summary>
        int ReferenceTray { get; set; }
        double ReferenceOffset { get; set; }
        double TiltWindow { get; set; }
        //Display
        bool TrayLabelZeroBased { get; set; }
        IResourceColor BaseColor { get; set; }
        bool BaseVisible { get; set; }
        IResourceColor TraysColor { get; set; }
        bool TraysVisible { get; set; }
        #endregion
        #region Methods
        void ActionStart();
        void ActionStop();
        #endregion
    }

    /// <summary>
    /// Implements INotifyPropertyChanged, so bound views can subscribe to its PropertyChanged
    /// event.
    /// </summary>
    public interface IUserEquipmentPart : IStorable, INotifyPropertyChanged
    {
        #region Properties
        string Name { get; set; }
        /// <summary>
        /// ColorId is a nullable Guid, so it can be null. DefaultColor is a non-nullable
        /// System.Drawing.Color.
        /// </summary>
        Guid? ColorId { get; set; }
        Color DefaultColor { get; set; }
        bool Visible { get; set; }
        #endregion
    }

    /// <summary>
    /// Has one source and two destinations, upper and lower. Its two sub-conveyor names are exposed
    /// as get-only strings.
    /// </summary>
    public interface IVerticalSorter : IComposedEquipment
    {
        #region Properties
        IBaseEquipment Source { get; set; }
        IBaseEquipment UpperDestination { get; set; }
        IBaseEquipment LowerDestination { get; set; }
        //Above variables are used to physically connect two conveyors together and are needed as conveyor Behaviour directions and lock are hard coded

        string LeadingConveyor
        {
            get;
        }

        string TrailingConveyor
        {
            get;
        }

        IBaseEquipment DivertRule { get; set; }
        double RotationSpeed { get; set; }
        double DeploymentAngle { get; set; }
        bool Deployed { get; set; }
        /// <summary>
        /// LoadSharing is an int, and the interface places no limit on its range.
        /// </summary>
        int LoadSharing { get; set; }
        #endregion
    }

    /// <summary>
    /// Has a connection source with a distance but no destination reference. SourcePESensor is
    /// get-only.
    /// </summary>
    public interface IXRayMachine : IBaseEquipment
    {
        #region Properties
        //Connections
        IBaseEquipment ConnectionSource { get; set; }
        double ConnectionSourceDistance { get; set; }
        //Physical Sensors
        IBaseEquipment SourcePESensor { get; }
        //Behaviour - Display
        double Length { get; set; }
        double Width { get; set; }
        double Height { get; set; }
        double RejectRate { get; set; }
        ScreeningData LastScreeningResult { get; }
        //Behaviour - Operator
        double OperatorTimeout { get; set; }
        double MinScreeningTime { get; set; }
        double MaxScreeningTime { get; set; }
        double MeanScreeningTime { get; set; }
        //Last screening time is needed for Performance Calculation
        double LastScreeningTime { get; }
        #endregion
        #region Methods
        /// <summary>
        /// Takes no arguments and returns void. IOperatorGroup separately keeps a list of
        /// XRayMachines.
        /// </summary>
        void ActionCreateOperatorGroup();
        
        #endregion
    }

    #region Enums
    /// <summary>
    /// Quad is 0 and Line is 1. These are the same names as the first two PathRenderMode members,
    /// but the types are distinct, so converting between them needs a cast.
    /// </summary>
    public enum LineMode
    {
        [Description("Quad")]
        Quad,
        [Description("Line")]
        Line,
    }

    /// <summary>
    /// Backed by ushort, with values 0 to 3. Casting any other ushort yields an unnamed value
    /// rather than throwing.
    /// </summary>
    public enum OperationMode : ushort
    {
        /// <summary>
        /// The Description text "PLC IO" differs from the identifier PLCIO. Code that needs the
        /// display text has to read the attribute from the member's field.
        /// </summary>
        [Description("PLC IO")]
        PLCIO,
        [Description("Singulation")]
        Singulation,
        [Description("Train")]
        Train,
        [Description("Gap Train")]
        GapTrain,
    }

    /// <summary>
    /// Quad is 0, Line is 1 and Rail is 2. An unset field of this type reads as Quad.
    /// </summary>
    public enum PathRenderMode
    {
        [Description("Quad")]
        Quad,
        [Description("Line")]
        Line,
        [Description("Rail")]
        Rail
    }

    /// <summary>
    /// Cube is 0, so default(PhysicsBasicShapeType) is Cube.
    /// </summary>
    public enum PhysicsBasicShapeType
    {
        [Description("Cube")]
        Cube,
        [Description("Sphere")]
        Sphere,
        [Description("Cylinder")]
        Cylinder,
        [Description("Cone")]
        Cone
    }

    /// <summary>
    /// Randomised is 0, so an unset field of this type reads as Randomised.
    /// </summary>
    public enum ProductOrientation
    {
        [Description("Randomised")]
        Randomised,
        [Description("Fixed")]
        Fixed,
    }

    /// <summary>
    /// Uniform is 0, Flight is 1, Custom is 2 and SteppedRate is 3. An unset field reads as
    /// Uniform.
    /// </summary>
    public enum ProfileType
    {
        [Description("Uniform")]
        Uniform,
        [Description("Flight")]
        Flight,
        [Description("Custom")]
        Custom,
        /// <summary>
        /// Stepped, declared below, is set equal to SteppedRate, so both names have value 3 and
        /// ProfileType.Stepped == ProfileType.SteppedRate is true. Stepped carries no Description
        /// of its own, and Enum.ToString on value 3 may return either name.
        /// </summary>
        [Description("Stepped Rate")]
        SteppedRate,
        // The name the schedule view uses.
        Stepped = SteppedRate
    }
    #endregion // Enums
}
