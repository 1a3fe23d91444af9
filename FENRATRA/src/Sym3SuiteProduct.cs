using System;

namespace FENRATRA
{
	/// <summary>
	/// Flag attribute enum to help in determining if certain items should be shown or hidden
	/// given the product in use.
	/// </summary>
	[Flags]
	public enum Sym3SuiteProduct : long
	{
		/// <summary>
		/// Each product has its own bit. All covers only Designer, Integrator and Operator, so
		/// MyEquipmentEditor (8) is not included in All.
		/// </summary>
		None =					0,
		Designer =				1 << 0,
		Integrator =			1 << 1,
		Operator =				1 << 2,
		All =					Designer | Integrator | Operator,
		MyEquipmentEditor =		1 << 3,
		// Names the callers use for the products above.
		Sym3NotSet = None,
		Sym3Designer = Designer,
		Sym3Integrator = Integrator,
		Sym3Operator = Operator,
		MyEquipment = MyEquipmentEditor,
		AllSoftware = All,
		// The operator's actions (run by its client) and the operator server, which runs operator projects.
		Sym3SuiteClient = Operator,
		Normal = Operator,
		RuntimeSystem = Operator,
		Sym3OperatorServer = Operator,
		// The products that run a simulation with their scripts and web services.
		Simulation = Designer | Integrator,
		// Further products the callers name, one bit each.
		SymMax = 1 << 7,
		Sym3Design = 1 << 8,
		Virtual = 1 << 9,
		Talnedor = 1 << 10,
		Sym3OperatorEditor = 1 << 11,
		Sym3Conversion = 1 << 12,
		Library = 1 << 13,
		Engineering = 1 << 14,
		TALNEDOR_BUILD = 1 << 15,
		Soter = 1 << 17,
		MMI = 1 << 19,
		Conveyors = 1 << 20,
		INTEGRATOR = Integrator,
		OPERATOR = Operator,
		// More products the WPF views name (long-based: one bit each).
		BayAndConveyor = 1L << 21,
		CoaxFx3D = 1L << 22,
		DCS = 1L << 23,
		DPI = 1L << 24,
		DPIMotion = 1L << 25,
		Drawing = 1L << 26,
		EUFlex = 1L << 27,
		EasyConnect = 1L << 28,
		EasySim = 1L << 29,
		Editor = 1L << 30,
		Edsim = 1L << 31,
		FENRATRA_TSI_View = 1L << 32,
		INDIVIDUAL = 1L << 33,
		Limbers = 1L << 34,
		OpFusion = 1L << 35,
		ProductGenerator = 1L << 36,
		Project3D = 1L << 37,
		Publisher = 1L << 38,
		SCS = 1L << 39,
		SERVER = 1L << 40,
		SORTER_MANAGER = 1L << 41,
		SYM_SERVER = 1L << 42,
		SuiteFlow = 1L << 43,
		Sym3Analytics = 1L << 44,
		Sym3Cobra = 1L << 45,
		Sym3Integra = 1L << 46,
		Sym3Monitor = 1L << 47,
		Sym3Pro = 1L << 48,
		ThreeDOverhead = 1L << 49,
		TrafficSimulation = 1L << 50
	}
}
