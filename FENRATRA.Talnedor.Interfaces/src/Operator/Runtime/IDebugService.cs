/*
 * Operator client contract for debugging aids: calls that open diagnostic views and the log file,
 * trigger garbage collection, exit the application and write trace text.
 */
using System;
using System.ComponentModel;

namespace FENRATRA.Talnedor.Operator.Runtime
{
    [ApiDoc()]
    public interface IDebugService : IBaseService, INotifyPropertyChanged, IDisposable
    {
        void ShowToolbar();
        void HideToolbar();
        void ShowOutput();
        void ShowScriptEditor();
        void ShowMemoryProfiling();
        void ShowMonitorAnalyser();
        void ShowControlWatcher();
        void ShowVisualTree();
        void ShowLiveValues();
        void OpenLogFile();

        void GarbageCollect();

        void ExitApplication();

        void Trace(string text);
    }
}
