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
	}
}
