using System;

namespace FENRATRA.Talnedor.Reports
{
    /// <summary>
    /// Values are powers of two so subscribers can combine rates, e.g. Every2 | Every8 equals 10.
    /// </summary>
    [Flags]
    public enum UpdateFrequency
    {
        /// <summary>
        /// Allows any non timer update ie: step, completion on the simulation
        /// </summary>
        All =1,

        /// <summary>
        /// Update every 2 secs
        /// </summary>
        Every2 = 2,

        /// <summary>
        /// Update every 4 secs
        /// </summary>
        Every4 = 4,

        /// <summary>
        /// Update every 8 secs
        /// </summary>
        Every8 = 8,

        /// <summary>
        /// Update every 16 secs
        /// </summary>
        Every16 = 16,

        /// <summary>
        /// Update every 32 secs
        /// </summary>
        Every32 = 32,

        /// <summary>
        /// Update every 64 secs
        /// </summary>
        Every64 = 64,

        /// <summary>
        /// Update every 128 secs
        /// </summary>
        Every128 = 128,

        /// <summary>
        /// Update every 256 secs
        /// </summary>
        Every256 = 256,

        /// <summary>
        /// Update every 512 secs
        /// </summary>
        Every512 = 512,

        /// <summary>
        /// Update every 1024 sec
        /// </summary>
        Every1024 = 1024,

        EveryValueChange = All
    }
}
