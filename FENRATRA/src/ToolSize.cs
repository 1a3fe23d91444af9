/*
 * Two sizes, Small 0 and Large 1; default(ToolSize) is Small.
 */
namespace FENRATRA
{
	public enum ToolSize
	{
		Small,
		Large
	}
}
