/*
 * Integer codes 0, 1 and 2 for the three simulation-context modes.
 */
namespace FENRATRA.Talnedor.Interop
{
    public class MSimulationContextType
    {
        public static int scStandAlone = 0;
        public static int scClient = 1;
        public static int scServer = 2;
    }
}
