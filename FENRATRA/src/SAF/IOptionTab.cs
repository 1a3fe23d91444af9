using System.Collections.Generic;
using System.Drawing;

namespace FENRATRA
{
	/// <summary>
	/// One page of the options dialog, read from the application's layout profile.
	/// </summary>
	public interface IOptionTab
	{
		string Key { get; }
		string DisplayName { get; }
		string Title { get; }
		/// <summary>
		/// The assembly that holds the group controls.
		/// </summary>
		string Assembly { get; }
		Image Image { get; }
		List<IOptionTabGroup> Groups { get; }
	}

	/// <summary>
	/// A titled group on an options page, shown by a control named by its type.
	/// </summary>
	public interface IOptionTabGroup
	{
		string Title { get; }
		/// <summary>
		/// The full type name of the control.
		/// </summary>
		string Control { get; }
	}
}
