/*
 * Callback signature receiving the project and its old and new ProjectLevel.
 */
namespace FENRATRA
{
	public delegate void ProjectLevelChangedEventHandler(IBaseProject project, ProjectLevel oldLevel, ProjectLevel newLevel);
}
