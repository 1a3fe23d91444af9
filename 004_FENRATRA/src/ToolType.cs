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
		ComboBox = ComboxBox
	}
}
