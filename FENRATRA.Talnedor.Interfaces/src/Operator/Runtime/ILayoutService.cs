using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FENRATRA.Talnedor.Controls;

namespace FENRATRA.Talnedor.Operator.Runtime
{
    /// <summary>
    /// Different layout modes supported by Talnedor framework
    /// </summary>
    public enum LayoutMode
    {
        /// <summary>
        /// Fullscreen client
        /// </summary>
        Fullscreen,
        /// <summary>
        /// Client that can not be resized (cannot move or resize it)
        /// </summary>
        WindowFixed,
        /// <summary>
        /// Client that can be resized
        /// </summary>
        WindowSizable,
        /// <summary>
        /// Client embedded into a winform
        /// </summary>
        Frame,
        // The layout a new client configuration starts with: a window the user can resize.
        LocalWindow = WindowSizable
    }

    /// <summary>
    /// Defines layout display services of the runtime
    /// </summary>
    [ApiDoc()]
    public interface ILayoutService : IBaseService, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Keeps the client window above other windows when true.
        /// </summary>
        bool IsTopMost { get; set; }

        /// <summary>
        /// returns information about the different monitors connected
        /// </summary>
        List<IMonitor> Monitors { get; }

        /// <summary>
        /// Shows the client
        /// </summary>
        void Show();

        /// <summary>
        /// Returns the main WinForm 
        /// </summary>
        Form MainForm { get; }

        /// <summary>
        /// Background color painted behind the layout.
        /// </summary>
        Color BackgroundColor { get; set; }

        /// <summary>
        /// Returns a list of all controls UI on the window
        /// </summary>
        /// <param name="controlLogic">Target control logic</param>
        List<IControlUI> GetControls(IControlLogic controlLogic);


        /// <summary>
        /// Places a window on a monitor and returns its runtime wrapper.
        /// </summary>
        IRuntimeWindow SetMonitorWindow(IWindow window, IMonitor monitor);
        /// <summary>
        /// Same as the overload above, picking the monitor by its MonitorId.
        /// </summary>
        IRuntimeWindow SetMonitorWindow(IWindow window, int monitorId);

        void AddFrame(IFrame frame);
        List<IRuntimeWindow> Windows { get; }
        /// <summary>
        /// Opens a popup at x, y; modal blocks other input, caller is kept for the popup.
        /// </summary>
        IRuntimeWindow NewPopup(IWindow view, int x, int y, bool modal, object caller);
        void DeletePopup(IRuntimeWindow window);
        /// <summary>
        /// Closing and deleting are separate calls, so a closed popup is not deleted by this one.
        /// </summary>
        void ClosePopup(IRuntimeWindow window);
        void CloseAllPopups();
        void DisplaySpeedTuningDialog();
    }
}
