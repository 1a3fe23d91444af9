// Small value types the contracts pass around: a tag's value, a user property event.
using System;

namespace FENRATRA
{
	/// <summary>A tag's value with its quality and the time it was taken.</summary>
	public class TagValue
	{
		public object Value { get; set; }
		public Quality Quality { get; set; }
		public DateTime Timestamp { get; set; }
	}

	/// <summary>Tells which user property was added, removed or renamed.</summary>
	public class UserPropertyEvent : EventArgs
	{
		public UserPropertyEventType EventType { get; set; }
		public IUserProperty UserProperty { get; set; }
		/// <summary>For a rename: the name before and after.</summary>
		public string OldName { get; set; }
		public string NewName { get; set; }

		public UserPropertyEvent(UserPropertyEventType eventType, IUserProperty userProperty)
		{
			EventType = eventType;
			UserProperty = userProperty;
		}
	}
}
