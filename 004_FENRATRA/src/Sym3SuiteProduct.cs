using System;

namespace FENRATRA
{
	/// <summary>
	/// Flag attribute enum to help in determining if certain items should be shown or hidden
	/// given the product in use.
	/// </summary>
	[Flags]
	public enum Sym3SuiteProduct : int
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
		// Further products the callers name, one bit each.
		Sym3SuiteClient = 1 << 4,
		Simulation = 1 << 5,
		Normal = 1 << 6,
		SymMax = 1 << 7,
		Sym3Design = 1 << 8,
		Virtual = 1 << 9,
		Talnedor = 1 << 10,
		Sym3OperatorEditor = 1 << 11,
		Sym3Conversion = 1 << 12,
		Library = 1 << 13,
		Engineering = 1 << 14,
		TALNEDOR_BUILD = 1 << 15,
		Sym3OperatorServer = 1 << 16,
		Soter = 1 << 17,
		RuntimeSystem = 1 << 18,
		MMI = 1 << 19,
		Conveyors = 1 << 20
	}
}
