using System;

namespace FENRATRA
{
	/// <summary>
	/// Interface used by undo stack for objects that are contained by a parent object.
	/// </summary>
	public interface IUndoableChildObject : IUndoableObject
	{
		/// <summary>
		/// Identifies the parent that contains this object, so an undo can reattach it there.
		/// </summary>
		Guid ParentId { get; set; }
		string ChildName { get; set; }
	}
}
