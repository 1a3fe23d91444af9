namespace FENRATRA
{
	/// <summary>
	/// Float means the panel is undocked rather than attached to an edge.
	/// </summary>
	public enum PanelPosition
	{
		Left,
		Right,
		Top,
		Bottom,
		Float,
		// Name the callers use for Float.
		Floating = Float
	}
}
