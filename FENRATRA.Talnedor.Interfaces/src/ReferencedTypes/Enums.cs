// Enumerations the interfaces of this assembly name.
using System;

namespace FENRATRA.Talnedor
{
	public enum ActionDisplayMessageType { Information, Warning, Error, OK }
	public enum AlarmCompareMode { Threshold, OtherTag }
	public enum AlarmOperator { Equal, NotEqual, Greater, GreaterOrEqual, Less, LessOrEqual }
	public enum AttachedLabelStyle { SingleColorFont, SingleColorFontWithOutline, SingleColorFontWithDropShadow }
	/// <summary>What a bound property is bound to.</summary>
	public enum BindingType { Tag, OneWay }
	public enum BoundPropertyChangedType { Added, Modified, Removed }
	/// <summary>The kind of application a simulation context serves.</summary>
	public enum ContextType { Operator, HMIDatalogger }
	public enum ControlHatchStyle { None }
	public enum ControlRunningMode { SetupMode, Modifying, Run, RunningMode }
	public enum DataSourceCIPCPUTypeEnum { CONTROLLOGIX, EIP_ControLogix, AllenBradley, OMRON }
	public enum DataSourceIOType { }
	public enum DataSourceTypeEnum
	{
		OPCDA, OPCUA, CIP, MC, EIP, EIPR, ECHO, Echo, Csv, SNMP, Moxa, Mitsubishi, CC_Link, CCLINKIE,
		DSTE_OPCUA, DatabaseLogix, Database_Interface, External_Data_Interface, MCR,
		OPC_Data_Access, OPC_UA, OPC_and_Data_Server, PLCEMULATION_CIP, PLCEMULATION_MC,
		PLCEmulationCIP, PLCEmulationMC, SIOTAG_Database, SIOTAG_Physical_Tags, Classic_SIOTAG_Dat_Files
	}
	public enum DatalogSamplingType { }
	public enum DatalogTriggerType { }
	public enum DesignSupport_HandleSet { }
	public enum DesignSupport_HandleCoordinateSystemSet { }
	public enum DeviceIOType { Input, Output }
	public enum ExtensionLanguage { }
	public enum ExtensionType { }
	public enum FieldType { SInt32 }
	public enum HotKeyType { F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12 }
	[Flags]
	public enum MouseEventFlags { }
	public enum OPCUANodeClass { Object, Variable }
	public enum TagDataType
	{
		None, Bool, Byte, Char, SInt, Int, Int16, Int32, UInt16, UInt32, DInt, Word, DWord,
		Real, LReal, Float, Double, String, DateTime, Array
	}
	public enum Component3DGeometry { }
}

namespace FENRATRA.Talnedor
{
	/// <summary>The server's answer to a client's connection, passed from the engine as a byte.</summary>
	public enum ClientValidation : byte { }
}
