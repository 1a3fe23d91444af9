/*
 * Maps known type names to the designer's property-editor controls, building each one new and
 * handing it the editor, and leaves any other name to the base creator. This override never looks
 * at the base's cache, so a cached control's type is only reused for names outside the switch.
 * GetPropertyUserControl still keeps just the first control built for each name, because it calls
 * AddControl only for names not yet cached.
 */
using FENRATRA.Talnedor.UI.WPF.Equipment;

namespace FENRATRA.Talnedor.UI.WPF
{
	using FENRATRA;
	using FENRATRA.Talnedor.Attributes;
	using System.IO;
	using System.Windows.Controls;

	public class PropertyEditorControlCreator_Designer : PropertyEditorControlCreator
	{
		public PropertyEditorControlCreator_Designer(ISym3BaseEditor editor) : base(editor)
		{
		}

		/// <summary>
		/// Every case returns a new instance, so calling this method directly rather than through
		/// GetPropertyUserControl gives a separate control each time. Controls built here receive
		/// the editor, whereas the base path passes the creator itself to the constructor.
		/// </summary>
		public override UserControl CreateControlPerType(string typeName)
		{
			// Names are matched exactly and case-sensitively. For example, "conveyor" does not
			// reach the Conveyor case and goes to the base method, which looks for a cached entry
			// or a component DLL attribute with that exact name.
			switch (typeName)
			{
				#region Property

				case "Conveyor":
					return new Equipment.Conveyors.ConveyorsMain(this.Editor);

				case "FreeRollerConveyor":
					return new Equipment.FreeRollerConveyors.ViewFreeRollerConveyor(this.Editor);

				case "PESensor":
					return new Equipment.PESensors.PESensorsMain(this.Editor);

				case "ATR":
					return new Equipment.BarcodeScanners.BarcodeScannersMain(this.Editor);

				case "Diverter":
					return new Equipment.Diverters.DivertersMain(this.Editor);

				case "HighSpeedDiverter":
					return new Equipment.HighSpeedDiverters.HighSpeedDivertersMain(this.Editor);

				case "Chute":
					return new Equipment.Chutes.ChutesMain(this.Editor);

				case "CrossBeltSorter":
					return new Equipment.CrossBeltSorters.CrossBeltSortersMain(this.Editor);

				case "TiltTraySorter":
					return new Equipment.TiltTraySorters.TiltTraySortersMain(this.Editor);

				case "CamPusher":
					return new Equipment.Pushers.PushersMain(this.Editor);

				case "VerticalSorter":
					return new Equipment.VerticalSorters.VerticalSortersMain(this.Editor);

				case "XRayMachine":
					return new Equipment.XRayMachines.XRayMachinesMain(this.Editor);

				case "Label":
					return new Equipment.Labels.LabelsMain(this.Editor);

				case "Grid":
					return new Equipment.Grids.GridsMain(this.Editor);

				case "BasicShape":
					return new Equipment.BasicShapes.BasicShapesMain(this.Editor);

				case "EStop":
					return new Equipment.EStops.EStopsMain(this.Editor);

				case "Polyline":
					return new Equipment.Polylines.PolylinesMain(this.Editor);

				case "ShoeSorter":
					return new Equipment.ShoeSorters.ShoeSortersMain(this.Editor);

				case "Rack":
					return new Equipment.Racks.RacksMain(this.Editor);

				case "Path":
					return new Equipment.Path.PathMain(this.Editor);

				case "ConveyorController":
					return new Equipment.ConveyorControllers.ConveyorControllersMain(this.Editor);

				case "UserEquipment":
					return new Equipment.CustomComponents.CustomComponentsMain(this.Editor);

				// Shares its control type with UserEquipment, so both names get a
				// CustomComponentsMain, each cached under its own key.
				case "MyEquipmentInstanceFromShape":
					return new Equipment.CustomComponents.CustomComponentsMain(this.Editor);

                case "Composite":
                    return new Equipment.Composites.CompositesMain(this.Editor);

                case "MultipleEquipment":
					return new Equipment.MultipleEquipmentMain(this.Editor);

				case "Diverge":
					return new Equipment.Diverge.DivergeMain(this.Editor);

				case "Merge":
					return new Equipment.Merge.MergeMain(this.Editor);

				case "TransferUnit":
					return new Equipment.HTRTransfer.HTRTransferMain(this.Editor);

				case "Product":
					return new Equipment.Product.ProductMain(this.Editor);

				case "PhysicsPESensor":
					return new Equipment.PhysicsPESensorsMain(this.Editor);

				case "PhysicsConveyor":
					return new Equipment.PhysicsConveyorMain(this.Editor);

				// Uses the same ChutesMain control as Chute, whereas PhysicsPESensor,
				// PhysicsConveyor and PhysicsBasicShape each have a control of their own.
				case "PhysicsChute":
					return new Equipment.Chutes.ChutesMain(this.Editor);

				case "PhysicsBasicShape":
					return new Equipment.PhysicsBasicShapesMain(this.Editor);

				#endregion Property

				// The cases from here on sit outside the Property region but are resolved in the
				// same way.
				case "HandlerGroup":
					return new Equipment.HandlerGroups.HandlerGroupsMain(this.Editor);

				case "OperatorGroup":
					return new Equipment.OperatorGroups.OperatorGroupsMain(this.Editor);

				case "DivertRule":
					return new Equipment.DivertRules.DivertRulesMain(this.Editor);

				case "ProductSchedule":
					return new Equipment.ProductSchedules.ProductSchedulesMain(this.Editor);

				case "ProductGenerator":
					return new Equipment.ProductGenerator.ProductGeneratorMain(this.Editor);

				case "UserProperty":
				return new UserProperties.ViewUserProperty(this.Editor);

				// Both system property names fall through to this single SystemPropertiesMain
				// case.
				case "SystemDefinedProperty":
				case "SystemUserProperty":
					return new SystemProperties.SystemPropertiesMain(this.Editor);

				case "ProductShape":
				return new ProductShape.ProductShapeMain(this.Editor);

				case "Device":
				return new PLCs.PLCsMain(this.Editor);

				case "Database":
				return new DatabaseDevice.DatabaseDeviceMain(this.Editor);

				case "DataType":
				return new DataTypes.DataTypes(this.Editor);

				case "DataSource":
					return new ViewDataSource(this.Editor);

				case "Tag":
				return new ViewTag(this.Editor);

				case "DeviceMessage":
					return new Messages.DeviceMessage(this.Editor);

				// The Project name maps to ViewDesignerSystem, whose view model reads the editor's
				// current project.
				case "Project":
					return new ViewDesignerSystem(this.Editor);

				case "ResourceColor":
					return new ViewColor(this.Editor);

				case "ResourceMenu":
				return new ViewMenu(this.Editor);

				case "Camera":
					return new ViewCamera(this.Editor);

				case "View":
					return new ViewView3D(this.Editor);
					
				case "MyEquipmentTypeFromShape":
					return new EquipmentTypes.MyEquipmentTypeFromShape2(this.Editor);

				case "MyEquipmentTypeFromType":
					return new EquipmentTypes.MyEquipmentTypeFromType2(this.Editor);

				case "LogicalProcessor":
					return new ViewLogicalProcessor(this.Editor);

				case "WebService":
					return new Service.WebServiceMain(this.Editor);

				case "SubSystem":
				return new ViewSubSystem(this.Editor);

				case "Layer":
					return new ViewLayer(this.Editor);

				// Only names not listed above reach the base method, so a component DLL can never
				// supply the control for a name this switch already handles.
				default:
					return base.CreateControlPerType(typeName);
			}
		}
	}
}
