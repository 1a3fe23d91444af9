using System.Threading;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Numbers for equipment made while there is no simulation engine to number its components:
    /// each call gives the next one, from 1, for the run of the program.
    /// </summary>
    public static class NumericIdentifier
    {
        private static long s_last;

        public static long GetNew()
        {
            return Interlocked.Increment(ref s_last);
        }
    }
}
