/*
 * Static helpers that close, show, toggle or report the visibility of one pane of an
 * UltraDockManager, found by its key in ControlPanes. Each method runs the same three guards
 * first: a null manager, a null or empty key, or a key with no matching pane makes it do nothing,
 * and makes the query return false.
 */
using System;
using Infragistics.Win.UltraWinDock;

namespace FENRATRA.SAF
{
    /// <summary>
    /// Description of DockMethods.
    /// </summary>
    internal sealed class DockMethods
    {
        /// <summary>
        /// Private, so the class is only used through its static members; it keeps no state between
        /// calls.
        /// </summary>
        private DockMethods()
        {
        }

        public static void CloseDockablePanel(UltraDockManager dockManager, string panelKey)
        {
            if (dockManager == null)
                return;

            if (String.IsNullOrEmpty(panelKey))
                return;

            if (!dockManager.ControlPanes.Exists(panelKey))
                return;

            dockManager.ControlPanes[panelKey].Close();
        }

        public static void OpenDockablePanel(UltraDockManager dockManager, string panelKey)
        {
            if (dockManager == null)
                return;

            if (String.IsNullOrEmpty(panelKey))
                return;

            if (!dockManager.ControlPanes.Exists(panelKey))
                return;

            dockManager.ControlPanes[panelKey].Show();
        }

        public static void ToggleDockablePanel(UltraDockManager dockManager, string panelKey)
        {
            if (dockManager == null)
                return;

            if (String.IsNullOrEmpty(panelKey))
                return;

            if (!dockManager.ControlPanes.Exists(panelKey))
                return;

            // The pane's current IsVisible picks the action, so a visible pane is closed and a
            // hidden one is shown.
            if (dockManager.ControlPanes[panelKey].IsVisible)
                dockManager.ControlPanes[panelKey].Close();
            else
                dockManager.ControlPanes[panelKey].Show();
        }

        public static Boolean IsDockablePanelOpened(UltraDockManager dockManager, string panelKey)
        {
            if (dockManager == null)
                return false;

            if (String.IsNullOrEmpty(panelKey))
                return false;

            if (!dockManager.ControlPanes.Exists(panelKey))
                return false;

            return dockManager.ControlPanes[panelKey].IsVisible;
        }
    }
}
