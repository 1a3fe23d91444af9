using System.Drawing;
using FENRATRA.Resources;

namespace FENRATRA.Talnedor.Properties
{
	/// <summary>
	/// The core's resources. There is no art: every image is a blank placeholder of its size;
	/// the default texts (script templates, grid layouts) are empty.
	/// </summary>
	public static class Resources
	{
		private static System.Resources.ResourceManager resourceManager;

		public static System.Resources.ResourceManager ResourceManager
		{
			get { return resourceManager ?? (resourceManager = new StaticResourceManager(typeof(Resources))); }
		}

		public static Bitmap ClientScript16 { get { return SharedResources.Blank("Talnedor.ClientScript16", 16, 16); } }
		public static Bitmap ClientScript32 { get { return SharedResources.Blank("Talnedor.ClientScript32", 32, 32); } }
		public static Bitmap DataSource16 { get { return SharedResources.Blank("Talnedor.DataSource16", 16, 16); } }
		public static Bitmap DataSource32 { get { return SharedResources.Blank("Talnedor.DataSource32", 32, 32); } }
		public static string DefaultLayoutAlarmDisplay { get { return ""; } }
		public static string DefaultLayoutEventDisplay { get { return ""; } }
		public static Bitmap Equipment_BarcodeScanner_16 { get { return SharedResources.Blank("Talnedor.Equipment_BarcodeScanner_16", 16, 16); } }
		public static Bitmap Equipment_BarcodeScanner_32 { get { return SharedResources.Blank("Talnedor.Equipment_BarcodeScanner_32", 32, 32); } }
		public static Bitmap Equipment_BasicShape_16 { get { return SharedResources.Blank("Talnedor.Equipment_BasicShape_16", 16, 16); } }
		public static Bitmap Equipment_BasicShape_32 { get { return SharedResources.Blank("Talnedor.Equipment_BasicShape_32", 32, 32); } }
		public static Bitmap Equipment_Chute_16 { get { return SharedResources.Blank("Talnedor.Equipment_Chute_16", 16, 16); } }
		public static Bitmap Equipment_Chute_32 { get { return SharedResources.Blank("Talnedor.Equipment_Chute_32", 32, 32); } }
		public static Bitmap Equipment_Composite_16 { get { return SharedResources.Blank("Talnedor.Equipment_Composite_16", 16, 16); } }
		public static Bitmap Equipment_Composite_32 { get { return SharedResources.Blank("Talnedor.Equipment_Composite_32", 32, 32); } }
		public static Bitmap Equipment_ConveyorController_16 { get { return SharedResources.Blank("Talnedor.Equipment_ConveyorController_16", 16, 16); } }
		public static Bitmap Equipment_ConveyorController_32 { get { return SharedResources.Blank("Talnedor.Equipment_ConveyorController_32", 32, 32); } }
		public static Bitmap Equipment_CrossBeltSorter_16 { get { return SharedResources.Blank("Talnedor.Equipment_CrossBeltSorter_16", 16, 16); } }
		public static Bitmap Equipment_CrossBeltSorter_32 { get { return SharedResources.Blank("Talnedor.Equipment_CrossBeltSorter_32", 32, 32); } }
		public static Bitmap Equipment_Custom_16 { get { return SharedResources.Blank("Talnedor.Equipment_Custom_16", 16, 16); } }
		public static Bitmap Equipment_Custom_32 { get { return SharedResources.Blank("Talnedor.Equipment_Custom_32", 32, 32); } }
		public static Bitmap Equipment_Diverge_16 { get { return SharedResources.Blank("Talnedor.Equipment_Diverge_16", 16, 16); } }
		public static Bitmap Equipment_Diverge_32 { get { return SharedResources.Blank("Talnedor.Equipment_Diverge_32", 32, 32); } }
		public static Bitmap Equipment_DivertRule_16 { get { return SharedResources.Blank("Talnedor.Equipment_DivertRule_16", 16, 16); } }
		public static Bitmap Equipment_DivertRule_32 { get { return SharedResources.Blank("Talnedor.Equipment_DivertRule_32", 32, 32); } }
		public static Bitmap Equipment_Diverter_16 { get { return SharedResources.Blank("Talnedor.Equipment_Diverter_16", 16, 16); } }
		public static Bitmap Equipment_Diverter_32 { get { return SharedResources.Blank("Talnedor.Equipment_Diverter_32", 32, 32); } }
		public static Bitmap Equipment_EStop_16 { get { return SharedResources.Blank("Talnedor.Equipment_EStop_16", 16, 16); } }
		public static Bitmap Equipment_EStop_32 { get { return SharedResources.Blank("Talnedor.Equipment_EStop_32", 32, 32); } }
		public static Bitmap Equipment_FreeRollerConveyor_16 { get { return SharedResources.Blank("Talnedor.Equipment_FreeRollerConveyor_16", 16, 16); } }
		public static Bitmap Equipment_FreeRollerConveyor_32 { get { return SharedResources.Blank("Talnedor.Equipment_FreeRollerConveyor_32", 32, 32); } }
		public static Bitmap Equipment_Grid_16 { get { return SharedResources.Blank("Talnedor.Equipment_Grid_16", 16, 16); } }
		public static Bitmap Equipment_Grid_32 { get { return SharedResources.Blank("Talnedor.Equipment_Grid_32", 32, 32); } }
		public static Bitmap Equipment_HandlerGroup_16 { get { return SharedResources.Blank("Talnedor.Equipment_HandlerGroup_16", 16, 16); } }
		public static Bitmap Equipment_HandlerGroup_32 { get { return SharedResources.Blank("Talnedor.Equipment_HandlerGroup_32", 32, 32); } }
		public static Bitmap Equipment_Label_16 { get { return SharedResources.Blank("Talnedor.Equipment_Label_16", 16, 16); } }
		public static Bitmap Equipment_Label_32 { get { return SharedResources.Blank("Talnedor.Equipment_Label_32", 32, 32); } }
		public static Bitmap Equipment_Merge_16 { get { return SharedResources.Blank("Talnedor.Equipment_Merge_16", 16, 16); } }
		public static Bitmap Equipment_Merge_32 { get { return SharedResources.Blank("Talnedor.Equipment_Merge_32", 32, 32); } }
		public static Bitmap Equipment_OperatorGroup_16 { get { return SharedResources.Blank("Talnedor.Equipment_OperatorGroup_16", 16, 16); } }
		public static Bitmap Equipment_OperatorGroup_32 { get { return SharedResources.Blank("Talnedor.Equipment_OperatorGroup_32", 32, 32); } }
		public static Bitmap Equipment_PESensor_16 { get { return SharedResources.Blank("Talnedor.Equipment_PESensor_16", 16, 16); } }
		public static Bitmap Equipment_PESensor_32 { get { return SharedResources.Blank("Talnedor.Equipment_PESensor_32", 32, 32); } }
		public static Bitmap Equipment_Path_16 { get { return SharedResources.Blank("Talnedor.Equipment_Path_16", 16, 16); } }
		public static Bitmap Equipment_Path_32 { get { return SharedResources.Blank("Talnedor.Equipment_Path_32", 32, 32); } }
		public static Bitmap Equipment_Polyline_16 { get { return SharedResources.Blank("Talnedor.Equipment_Polyline_16", 16, 16); } }
		public static Bitmap Equipment_Polyline_32 { get { return SharedResources.Blank("Talnedor.Equipment_Polyline_32", 32, 32); } }
		public static Bitmap Equipment_ProductGenerator_16 { get { return SharedResources.Blank("Talnedor.Equipment_ProductGenerator_16", 16, 16); } }
		public static Bitmap Equipment_ProductGenerator_32 { get { return SharedResources.Blank("Talnedor.Equipment_ProductGenerator_32", 32, 32); } }
		public static Bitmap Equipment_ProductSchedule_16 { get { return SharedResources.Blank("Talnedor.Equipment_ProductSchedule_16", 16, 16); } }
		public static Bitmap Equipment_ProductSchedule_32 { get { return SharedResources.Blank("Talnedor.Equipment_ProductSchedule_32", 32, 32); } }
		public static Bitmap Equipment_Pusher_16 { get { return SharedResources.Blank("Talnedor.Equipment_Pusher_16", 16, 16); } }
		public static Bitmap Equipment_Pusher_32 { get { return SharedResources.Blank("Talnedor.Equipment_Pusher_32", 32, 32); } }
		public static Bitmap Equipment_Rack_16 { get { return SharedResources.Blank("Talnedor.Equipment_Rack_16", 16, 16); } }
		public static Bitmap Equipment_Rack_32 { get { return SharedResources.Blank("Talnedor.Equipment_Rack_32", 32, 32); } }
		public static Bitmap Equipment_ShoeSorter_16 { get { return SharedResources.Blank("Talnedor.Equipment_ShoeSorter_16", 16, 16); } }
		public static Bitmap Equipment_ShoeSorter_32 { get { return SharedResources.Blank("Talnedor.Equipment_ShoeSorter_32", 32, 32); } }
		public static Bitmap Equipment_StraightConveyor_16 { get { return SharedResources.Blank("Talnedor.Equipment_StraightConveyor_16", 16, 16); } }
		public static Bitmap Equipment_StraightConveyor_32 { get { return SharedResources.Blank("Talnedor.Equipment_StraightConveyor_32", 32, 32); } }
		public static Bitmap Equipment_TiltTraySorter_16 { get { return SharedResources.Blank("Talnedor.Equipment_TiltTraySorter_16", 16, 16); } }
		public static Bitmap Equipment_TiltTraySorter_32 { get { return SharedResources.Blank("Talnedor.Equipment_TiltTraySorter_32", 32, 32); } }
		public static Bitmap Equipment_VerticalSorter_16 { get { return SharedResources.Blank("Talnedor.Equipment_VerticalSorter_16", 16, 16); } }
		public static Bitmap Equipment_VerticalSorter_32 { get { return SharedResources.Blank("Talnedor.Equipment_VerticalSorter_32", 32, 32); } }
		public static Bitmap Equipment_XRayMachine_16 { get { return SharedResources.Blank("Talnedor.Equipment_XRayMachine_16", 16, 16); } }
		public static Bitmap Equipment_XRayMachine_32 { get { return SharedResources.Blank("Talnedor.Equipment_XRayMachine_32", 32, 32); } }
		public static Bitmap Folder16 { get { return SharedResources.Blank("Talnedor.Folder16", 16, 16); } }
		public static Bitmap Frame16 { get { return SharedResources.Blank("Talnedor.Frame16", 16, 16); } }
		public static Bitmap Frame32 { get { return SharedResources.Blank("Talnedor.Frame32", 32, 32); } }
		private static Icon customComponentIcon;
		public static Icon Icon_Equipment_CustomComponent { get { return customComponentIcon ?? (customComponentIcon = Icon.FromHandle(SharedResources.Blank("Talnedor.Icon_Equipment_CustomComponent", 16, 16).GetHicon())); } }
		public static Bitmap ImageComponent3DPanel16 { get { return SharedResources.Blank("Talnedor.ImageComponent3DPanel16", 16, 16); } }
		public static Bitmap ImageComponent3DPanel32 { get { return SharedResources.Blank("Talnedor.ImageComponent3DPanel32", 32, 32); } }
		public static Bitmap ImageComponentAlarmDisplay16 { get { return SharedResources.Blank("Talnedor.ImageComponentAlarmDisplay16", 16, 16); } }
		public static Bitmap ImageComponentAlarmDisplay32 { get { return SharedResources.Blank("Talnedor.ImageComponentAlarmDisplay32", 32, 32); } }
		public static Bitmap ImageComponentBar16 { get { return SharedResources.Blank("Talnedor.ImageComponentBar16", 16, 16); } }
		public static Bitmap ImageComponentBar32 { get { return SharedResources.Blank("Talnedor.ImageComponentBar32", 32, 32); } }
		public static Bitmap ImageComponentButton16 { get { return SharedResources.Blank("Talnedor.ImageComponentButton16", 16, 16); } }
		public static Bitmap ImageComponentButton32 { get { return SharedResources.Blank("Talnedor.ImageComponentButton32", 32, 32); } }
		public static Bitmap ImageComponentChart16 { get { return SharedResources.Blank("Talnedor.ImageComponentChart16", 16, 16); } }
		public static Bitmap ImageComponentChart32 { get { return SharedResources.Blank("Talnedor.ImageComponentChart32", 32, 32); } }
		public static Bitmap ImageComponentClock16 { get { return SharedResources.Blank("Talnedor.ImageComponentClock16", 16, 16); } }
		public static Bitmap ImageComponentClock32 { get { return SharedResources.Blank("Talnedor.ImageComponentClock32", 32, 32); } }
		public static Bitmap ImageComponentEventDisplay16 { get { return SharedResources.Blank("Talnedor.ImageComponentEventDisplay16", 16, 16); } }
		public static Bitmap ImageComponentEventDisplay32 { get { return SharedResources.Blank("Talnedor.ImageComponentEventDisplay32", 32, 32); } }
		public static Bitmap ImageComponentHostControl16 { get { return SharedResources.Blank("Talnedor.ImageComponentHostControl16", 16, 16); } }
		public static Bitmap ImageComponentHostControl32 { get { return SharedResources.Blank("Talnedor.ImageComponentHostControl32", 32, 32); } }
		public static Bitmap ImageComponentImageBox32 { get { return SharedResources.Blank("Talnedor.ImageComponentImageBox32", 32, 32); } }
		public static Bitmap ImageComponentLabel16 { get { return SharedResources.Blank("Talnedor.ImageComponentLabel16", 16, 16); } }
		public static Bitmap ImageComponentLabel32 { get { return SharedResources.Blank("Talnedor.ImageComponentLabel32", 32, 32); } }
		public static Bitmap ImageComponentNumericDisplay16 { get { return SharedResources.Blank("Talnedor.ImageComponentNumericDisplay16", 16, 16); } }
		public static Bitmap ImageComponentNumericDisplay32 { get { return SharedResources.Blank("Talnedor.ImageComponentNumericDisplay32", 32, 32); } }
		public static Bitmap ImageComponentPanel16 { get { return SharedResources.Blank("Talnedor.ImageComponentPanel16", 16, 16); } }
		public static Bitmap ImageComponentPanel32 { get { return SharedResources.Blank("Talnedor.ImageComponentPanel32", 32, 32); } }
		public static Bitmap ImageComponentTextDisplay16 { get { return SharedResources.Blank("Talnedor.ImageComponentTextDisplay16", 16, 16); } }
		public static Bitmap ImageComponentTextDisplay32 { get { return SharedResources.Blank("Talnedor.ImageComponentTextDisplay32", 32, 32); } }
		public static Bitmap ImageComponentUser16 { get { return SharedResources.Blank("Talnedor.ImageComponentUser16", 16, 16); } }
		public static Bitmap ImageComponentUser32 { get { return SharedResources.Blank("Talnedor.ImageComponentUser32", 32, 32); } }
		public static Bitmap ImageComponentWebBrowser16 { get { return SharedResources.Blank("Talnedor.ImageComponentWebBrowser16", 16, 16); } }
		public static Bitmap ImageComponentWebBrowser32 { get { return SharedResources.Blank("Talnedor.ImageComponentWebBrowser32", 32, 32); } }
		public static Bitmap ImageComponentWrapPanel16 { get { return SharedResources.Blank("Talnedor.ImageComponentWrapPanel16", 16, 16); } }
		public static Bitmap ImageComponentWrapPanel32 { get { return SharedResources.Blank("Talnedor.ImageComponentWrapPanel32", 32, 32); } }
		public static string LibraryType_CommonMacro_Default { get { return ""; } }
		public static string LibraryType_CommonSimulationScript_Default { get { return ""; } }
		public static Bitmap MessageManager_16 { get { return SharedResources.Blank("Talnedor.MessageManager_16", 16, 16); } }
		public static Bitmap MessageManager_32 { get { return SharedResources.Blank("Talnedor.MessageManager_32", 32, 32); } }
		public static Bitmap None_16 { get { return SharedResources.Blank("Talnedor.None_16", 16, 16); } }
		public static Bitmap None_32 { get { return SharedResources.Blank("Talnedor.None_32", 32, 32); } }
		public static Bitmap PLC_IO_16 { get { return SharedResources.Blank("Talnedor.PLC_IO_16", 16, 16); } }
		public static Bitmap PLC_IO_32 { get { return SharedResources.Blank("Talnedor.PLC_IO_32", 32, 32); } }
		public static Bitmap ProductShape_16 { get { return SharedResources.Blank("Talnedor.ProductShape_16", 16, 16); } }
		public static Bitmap ProductShape_32 { get { return SharedResources.Blank("Talnedor.ProductShape_32", 32, 32); } }
		public static Bitmap Products_16 { get { return SharedResources.Blank("Talnedor.Products_16", 16, 16); } }
		public static Bitmap Products_32 { get { return SharedResources.Blank("Talnedor.Products_32", 32, 32); } }
		public static Bitmap ServerScript16 { get { return SharedResources.Blank("Talnedor.ServerScript16", 16, 16); } }
		public static Bitmap ServerScript32 { get { return SharedResources.Blank("Talnedor.ServerScript32", 32, 32); } }
		public static Bitmap SystemProperty_Predefined_16 { get { return SharedResources.Blank("Talnedor.SystemProperty_Predefined_16", 16, 16); } }
		public static Bitmap SystemProperty_Predefined_32 { get { return SharedResources.Blank("Talnedor.SystemProperty_Predefined_32", 32, 32); } }
		public static Bitmap SystemProperty_UserDefined_16 { get { return SharedResources.Blank("Talnedor.SystemProperty_UserDefined_16", 16, 16); } }
		public static Bitmap SystemProperty_UserDefined_32 { get { return SharedResources.Blank("Talnedor.SystemProperty_UserDefined_32", 32, 32); } }
		public static Bitmap System_Designer_16 { get { return SharedResources.Blank("Talnedor.System_Designer_16", 16, 16); } }
		public static Bitmap System_Designer_32 { get { return SharedResources.Blank("Talnedor.System_Designer_32", 32, 32); } }
		public static Bitmap System_Operator_16 { get { return SharedResources.Blank("Talnedor.System_Operator_16", 16, 16); } }
		public static Bitmap System_Operator_32 { get { return SharedResources.Blank("Talnedor.System_Operator_32", 32, 32); } }
		public static Bitmap Talnedor_Audio_16 { get { return SharedResources.Blank("Talnedor.Talnedor_Audio_16", 16, 16); } }
		public static Bitmap Talnedor_Audio_32 { get { return SharedResources.Blank("Talnedor.Talnedor_Audio_32", 32, 32); } }
		public static Bitmap Talnedor_Camera_16 { get { return SharedResources.Blank("Talnedor.Talnedor_Camera_16", 16, 16); } }
		public static Bitmap Talnedor_Camera_32 { get { return SharedResources.Blank("Talnedor.Talnedor_Camera_32", 32, 32); } }
		public static Bitmap Talnedor_Color_16 { get { return SharedResources.Blank("Talnedor.Talnedor_Color_16", 16, 16); } }
		public static Bitmap Talnedor_Color_32 { get { return SharedResources.Blank("Talnedor.Talnedor_Color_32", 32, 32); } }
		public static Bitmap Talnedor_Datalog_16 { get { return SharedResources.Blank("Talnedor.Talnedor_Datalog_16", 16, 16); } }
		public static Bitmap Talnedor_Datalog_32 { get { return SharedResources.Blank("Talnedor.Talnedor_Datalog_32", 32, 32); } }
		public static Bitmap Talnedor_Image_16 { get { return SharedResources.Blank("Talnedor.Talnedor_Image_16", 16, 16); } }
		public static Bitmap Talnedor_Image_32 { get { return SharedResources.Blank("Talnedor.Talnedor_Image_32", 32, 32); } }
		public static Bitmap Talnedor_Layer_16 { get { return SharedResources.Blank("Talnedor.Talnedor_Layer_16", 16, 16); } }
		public static Bitmap Talnedor_Layer_32 { get { return SharedResources.Blank("Talnedor.Talnedor_Layer_32", 32, 32); } }
		public static Bitmap Talnedor_Menu_16 { get { return SharedResources.Blank("Talnedor.Talnedor_Menu_16", 16, 16); } }
		public static Bitmap Talnedor_Menu_32 { get { return SharedResources.Blank("Talnedor.Talnedor_Menu_32", 32, 32); } }
		public static Bitmap Talnedor_PLC_16 { get { return SharedResources.Blank("Talnedor.Talnedor_PLC_16", 16, 16); } }
		public static Bitmap Talnedor_PLC_32 { get { return SharedResources.Blank("Talnedor.Talnedor_PLC_32", 32, 32); } }
		public static Bitmap Talnedor_Report_16 { get { return SharedResources.Blank("Talnedor.Talnedor_Report_16", 16, 16); } }
		public static Bitmap Talnedor_Report_32 { get { return SharedResources.Blank("Talnedor.Talnedor_Report_32", 32, 32); } }
		public static Bitmap Talnedor_Role_16 { get { return SharedResources.Blank("Talnedor.Talnedor_Role_16", 16, 16); } }
		public static Bitmap Talnedor_Role_32 { get { return SharedResources.Blank("Talnedor.Talnedor_Role_32", 32, 32); } }
		public static Bitmap Talnedor_Tag_16 { get { return SharedResources.Blank("Talnedor.Talnedor_Tag_16", 16, 16); } }
		public static Bitmap Talnedor_Tag_32 { get { return SharedResources.Blank("Talnedor.Talnedor_Tag_32", 32, 32); } }
		public static Bitmap Talnedor_Text_16 { get { return SharedResources.Blank("Talnedor.Talnedor_Text_16", 16, 16); } }
		public static Bitmap Talnedor_Text_32 { get { return SharedResources.Blank("Talnedor.Talnedor_Text_32", 32, 32); } }
		public static Bitmap Talnedor_UserPermission_16 { get { return SharedResources.Blank("Talnedor.Talnedor_UserPermission_16", 16, 16); } }
		public static Bitmap Talnedor_UserPermission_32 { get { return SharedResources.Blank("Talnedor.Talnedor_UserPermission_32", 32, 32); } }
		public static Bitmap Talnedor_User_16 { get { return SharedResources.Blank("Talnedor.Talnedor_User_16", 16, 16); } }
		public static Bitmap Talnedor_User_32 { get { return SharedResources.Blank("Talnedor.Talnedor_User_32", 32, 32); } }
		public static Bitmap Talnedor_Window_16 { get { return SharedResources.Blank("Talnedor.Talnedor_Window_16", 16, 16); } }
		public static Bitmap Talnedor_Window_32 { get { return SharedResources.Blank("Talnedor.Talnedor_Window_32", 32, 32); } }
		public static Bitmap Template16 { get { return SharedResources.Blank("Talnedor.Template16", 16, 16); } }
		public static Bitmap Template32 { get { return SharedResources.Blank("Talnedor.Template32", 32, 32); } }
	}
}
