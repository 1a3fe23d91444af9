using System;

namespace FENRATRA
{
	/// <summary>
	/// Tells which kind of property an undoable edit holds. Value is the plain case and the others
	/// are structured properties.
	/// </summary>
	public enum UndoableEditType
	{
		Value,
		Guid,
		Sections,
		PathCoordinates,
		Coordinates,
		PESensorIds,
		ExclusionNodeList,
		UserProperty,
		BindingMappingExpression,
		BindingMappingDisplay,
		BindingExpression,
		ExitPoints,
		AllocationPoints,
		SteppedRates,
		ConveyorControlZoneProperty,
		LayerTransform,
		OperationMode,
		UIControlOrder,
		// Names the equipment uses: the same kinds as above, and the further ones it records.
		Section = Sections,
		PeSensor = PESensorIds,
		ExclusionNode = ExclusionNodeList,
		UndoableProperty2 = UIControlOrder + 1,
		Xml,
		Complex,
		ChangeCollectionItem,
		ExtendedEquipmentPlugin,
		// Names the operator views use: a property value (the alarm message map) and a user property.
		BEFORE = Value,
		UpdateUserProperty = UserProperty,
		// The name the binding part uses for a bound expression.
		Expression = BindingExpression,
	}
}
