/*
 * Bundles one undoable step: identity and time, commit text, added and deleted objects, and keyed
 * edits.
 */
using System;
using System.Collections.Generic;

namespace FENRATRA
{
	public interface IUndoableOperation
	{
		int Id { get; }
		DateTime TimeStamp { get; }
		string CommitMessage { get; set; }
		string FriendlyTimeStamp { get; }
		List<IUndoableObject> Additions { get; set; }
		List<IUndoableObject> Deletions { get; set; }
		/// <summary>
		/// Each Guid and string pair maps to at most one IUndoableChange; Tuple equality compares
		/// both items.
		/// </summary>
		Dictionary<Tuple<Guid, string>, IUndoableChange> Edits { get; set; }

		Int64 SizeInBytes();
		string DetailedDescription { get; }
	}
}
