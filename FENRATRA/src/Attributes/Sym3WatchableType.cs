/*
 * Kinds of watchable items, from item states and properties to numeric types and commands; members
 * take implicit values counting from zero, so ItemState is 0.
 */
namespace FENRATRA.Attributes
{
	public enum Sym3WatchableType
	{
		ItemState,
		Applicator,
		UserProperty,
		SystemProperty,
		WindowControlProperty,
		Unknown,
		Default,
		Value,
		Read,
		Dynamic,
		Variable,
		Bit,
		CalculatedDecisionBinaryNetworkMsg,
		Collection,
		Command,
		Current,
		CustomProperty,
		Decimal,
		Double,
		Edit,
		Input,
		ItemStateApply,
		ItemStateUpdate,
		SimpleGetter,
		SimpleProperty,
		Simulation,
		WriteAccess,
		Property
	}
}
