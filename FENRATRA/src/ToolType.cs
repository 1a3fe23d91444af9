namespace FENRATRA
{
	/// <summary>
	/// Kind of control the ribbon creates for a tool.
	/// </summary>
	public enum ToolType
	{
		Unknown,
		Button,
		StateButton,
		UserControl,
		ComboxBox,
		TextBox,
		CheckBox,
		// Name the callers use for ComboxBox.
		ComboBox = ComboxBox,
		// A ribbon tab of its own (the product schedule and operator group panels ask for one).
		Tab
	}
}
