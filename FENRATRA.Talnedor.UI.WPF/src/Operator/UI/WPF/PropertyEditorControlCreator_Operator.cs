/*
 * Chooses which property-editor control the operator application shows for an object type name. It
 * builds a new control from a fixed table of names and hands each one the editor given to the
 * constructor. Names the table does not cover are passed on to the base creator, so this class
 * only adds to or overrides the base entries.
 */
using System.Windows.Controls;
using FENRATRA.Talnedor.Interfaces;
using FENRATRA.Talnedor.UI.WPF;
using FENRATRA.Talnedor.UI.WPF.DataTypes;
using FENRATRA.Talnedor.UI.WPF.EquipmentTypes;
using FENRATRA.Talnedor.UI.WPF.Equipment.Path;
using FENRATRA.Talnedor.UI.WPF.Equipment.FreeRollerConveyors;
using FENRATRA.Talnedor.UI.WPF.DatabaseDevice;
using FENRATRA.Talnedor.UI.WPF.Messages;
using FENRATRA.Talnedor.UI.WPF.UserProperties;
using FENRATRA.Talnedor.UI.WPF.PLCs;
using FENRATRA.Talnedor.UI.WPF.Service;
using FENRATRA.Talnedor.UI.WPF.Equipment.ConveyorControllers;
using FENRATRA.Talnedor.UI.WPF.Equipment;
using FENRATRA.Talnedor.UI.WPF.Equipment.XRayMachines;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{

    /// <summary>
    /// Operator-side creator. Each call to CreateControlPerType builds a new control, so callers
    /// get a new instance every time rather than a shared one.
    /// </summary>
    public class PropertyEditorControlCreator_Operator : PropertyEditorControlCreator
	{
		/// <summary>
		/// The editor goes to the base class, and every control created below receives it through
		/// the Editor property.
		/// </summary>
		public PropertyEditorControlCreator_Operator(ISym3BaseEditor editor)
			: base(editor)
		{
		}

		/// <summary>
		/// Returns a new control for typeName, built with Editor; for example "Tag" gives a ViewTag
		/// and "Device" gives a PLCsMain.
		/// </summary>
		public override UserControl CreateControlPerType(string typeName)
		{
			// A C# string switch compares exactly and case-sensitively, so "tag" does not match
			// "Tag". A null typeName matches no case and reaches the base call below.
			switch (typeName)
			{
				case "Alarm": return new ViewAlarm(Editor);
				case "AlarmPriority": return new ViewAlarmPriority(Editor);
				case "Tag": return new ViewTag(Editor);

				case "Datalog": return new ViewDatalog(Editor);

				// Drawing
				case "Template": return new ViewTemplate(Editor);

				case "HotKey": return new ViewHotKey(Editor);

				// Communication
				case "DataSource": return new ViewDataSource(Editor);

				// UI
				case "Window": return new ViewWindow(Editor);
				case "Frame": return new ViewFrame(Editor);
				case "Camera": return new ViewCamera(Editor);
				case "View": return new ViewView3D(Editor);

				// Resources
				case "ResourceImage": return new ViewImage(Editor);
				case "ResourceMenu": return new ViewMenu(Editor);
				case "ResourceColor": return new ViewColor(Editor);
				case "ResourceAudio": return new ViewAudio(Editor);

				// Users
				case "User": return new ViewUser(Editor);
				case "Role": return new ViewRole(Editor);

				// Controls
				case "ControlPanel": return new ViewControlPanel(Editor);
				case "ControlLabel": return new ViewControlLabel(Editor);
				case "ControlClock": return new ViewControlClock(Editor);
				case "ControlUser": return new ViewControlUser(Editor);
				case "ControlAlarmDisplay": return new ViewControlAlarmDisplay(Editor);
				case "ControlEventDisplay": return new ViewControlEventDisplay(Editor);
				case "ControlNumericDisplay": return new ViewControlNumericDisplay(Editor);
				case "ControlPropertyDisplay": return new ViewControlPropertyDisplay(Editor);
				case "ControlButton": return new ViewControlButton(Editor);
				case "ControlTextDisplay": return new ViewControlTextDisplay(Editor);
				case "ControlView3D": return new ViewControlView3D(Editor);
				case "ControlImageBox": return new ViewControlImageBox(Editor);

				case "ControlWrapPanel": return new ViewControlWrapPanel(Editor);

				case "ControlWebBrowser": return new ViewControlWebBrowser(Editor);
				case "ControlHost": return new ViewHostControl(Editor);

				case "ControlGauge": return new ViewControlGauge(Editor);
				case "ControlChart": return new ViewControlChart(Editor);
				case "ControlDataLogChart": return new ViewControlDataLogChart(Editor);
				case "ControlBar": return new ViewControlBar(Editor);

				// Equipment
				case "Conveyor": return new ViewConveyor(Editor);
				case "FreeRollerConveyor": return new ViewFreeRollerConveyor(Editor);
				case "PESensor": return new ViewPESensor(Editor);
				// The "ATR" key is served by the barcode scanner view, so here the key and the
				// control name differ.
				case "ATR": return new ViewBarcodeScanner(Editor);
				case "Diverter": return new ViewDiverter(Editor);
				case "HighSpeedDiverter": return new ViewHighSpeedDiverter(Editor);
				case "Chute": return new ViewChute(Editor);
				case "CrossBeltSorter": return new ViewCrossBeltSorter(Editor);
				case "TiltTraySorter": return new ViewTiltTraySorter(Editor);
				// "CamPusher" gets the general ViewPusher control rather than a control named
				// after the key.
				case "CamPusher": return new ViewPusher(Editor);
				case "VerticalSorter": return new ViewVerticalSorter(Editor);
				case "XRayMachine": return new ViewXRayMachine(Editor);
				case "Label": return new ViewLabel(Editor);
				case "Grid": return new ViewGrid(Editor);

				// Equipment shape
				case "BasicShape": return new ViewBasicShape(Editor);
				case "EStop": return new ViewEStop(Editor);
				case "Polyline": return new ViewPolyline(Editor);
				case "ShoeSorter": return new ViewShoeSorter(Editor);
				case "Rack": return new ViewRack(Editor);

				// User equipment type
				case "Path": return new PathMain(Editor);
				case "ConveyorController": return new ConveyorControllersMain(Editor);
				
				// Composite
				case "MyEquipmentInstanceFromShape": return new ViewUserEquipment(Editor);
				case "Composite": return new ViewComposite(Editor);
				case "MultipleEquipment": return new ViewMultipleEquipment(Editor);
				case "Diverge": return new ViewDiverge(Editor);
				case "Merge": return new ViewMerge(Editor);

				//HTR
				case "TransferUnit": return new ViewHTRTransfer(Editor);

				// The two equipment-type variants, from a shape and from a type, each have a
				// control of the same name as the key.
				case "MyEquipmentTypeFromShape": return new MyEquipmentTypeFromShape(Editor);
				case "MyEquipmentTypeFromType": return new MyEquipmentTypeFromType(Editor);

				// The full namespace is written out because none of the using directives above
				// imports the ProductShape namespace.
				case "ProductShape": return new FENRATRA.Talnedor.UI.WPF.ProductShape.ProductShapeMain(Editor);

				// Property
				case "UserProperty": return new ViewUserProperty(Editor);
				
				// Device Driver
				case "Project": return new ViewProject(Editor);
				case "Device": return new PLCsMain(Editor);
				case "Database": return new DatabaseDeviceMain(Editor);
				// Full names pick out the DataTypes class inside the DataTypes namespace, and the
				// DeviceMessage class inside the Messages namespace.
				case "DataType": return new FENRATRA.Talnedor.UI.WPF.DataTypes.DataTypes(Editor);
				case "DeviceMessage": return new FENRATRA.Talnedor.UI.WPF.Messages.DeviceMessage(Editor);
				case "LogicalProcessor": return new ViewLogicalProcessor(Editor);
				case "WebService": return new WebServiceMain(Editor);
				case "SubSystem": return new ViewSubSystem(Editor);
				case "Layer": return new ViewLayer(Editor);
			}

			// Any name not listed above, including null, is left to the base creator to resolve.
			return base.CreateControlPerType(typeName);
		}
	}
}
