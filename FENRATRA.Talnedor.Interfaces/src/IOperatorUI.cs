using FENRATRA.SAF;
using System;
using System.Drawing.Design;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Operator screen host; PreviewMode tells the designer the user interface cannot be changed.
    /// </summary>
    public interface IOperatorUI : IDisposable, IProjectable
    {
        IApplication Sym3Application { get; }
        /// <summary>
        /// Service for the toolbox to register tools (such as components)
        /// </summary>
        IToolboxService ToolboxService { get; set; }

        /// <summary>
        /// Simulation states that the designer should respect (only the designer sets this):
        /// - preview states that no changes to the user interface can be made
        /// </summary>
        bool PreviewMode { get; set; }

        /// <summary>
        /// Window tabs open and close in pairs; Close3DDesignView undoes Open3DDesignView.
        /// </summary>
        void OpenWindowTab(IWindow window);
        void CloseWindowTab(IWindow window);
        void Open3DDesignView();
        void Close3DDesignView();
    }
}
