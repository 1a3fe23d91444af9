/*
 * Dockable panel exposing an IProjectExplorer that attaches to or detaches from a project.
 */
using System;

namespace FENRATRA.Talnedor
{
    public interface IPanelProjectExplorer : IDockablePanel
    {
        IProjectExplorer ProjectExplorer { get; }
        bool Enabled { get; set; }
        Boolean DetachProject();
        Boolean AttachProject(IBaseProject currentProject);
    }
}
