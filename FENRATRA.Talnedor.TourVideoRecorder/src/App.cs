using System;
using System.Windows;

namespace FENRATRA.Talnedor.TourVideoRecorder
{
    /// <summary>
    /// Starts the recorder's window; it reads its arguments (tour=, recording=, storePath=,
    /// piDesigner or piIntegrator) itself.
    /// </summary>
    public class App : Application
    {
        [STAThread]
        public static void Main()
        {
            new App().Run(new MainWindow());
        }
    }
}
