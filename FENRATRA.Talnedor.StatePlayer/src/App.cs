using System;
using System.IO;
using System.Windows;
using FENRATRA.Talnedor.TourControl;

namespace FENRATRA.Talnedor.StatePlayer
{
    /// <summary>
    /// Opens the recordings of the product that started the player (argument piDesigner or
    /// piIntegrator, else the Operator's) in the recordings window.
    /// </summary>
    public class App : Application
    {
        [STAThread]
        public static void Main(string[] args)
        {
            App app = new App();
            string baseName = "Talnedor Operator";
            if (Array.IndexOf(args, "piDesigner") >= 0)
            {
                baseName = "Talnedor Designer";
            }
            else if (Array.IndexOf(args, "piIntegrator") >= 0)
            {
                baseName = "Talnedor Integrator";
            }
            string storePath = Path.Combine(StorePath.GetFolder(), baseName);
            Directory.CreateDirectory(storePath);
            ManageRecordingsWindow window = new ManageRecordingsWindow(storePath, null, false);
            window.InitList();
            app.Run(window);
        }
    }
}
