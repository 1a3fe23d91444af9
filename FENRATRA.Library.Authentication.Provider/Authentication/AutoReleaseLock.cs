using System;
using System.Threading;

namespace FENRATRA.Library.Threading
{
    /// <summary>
    /// Holds a mutex for the span of a using block: waits for it when made, releases it when disposed.
    /// </summary>
    public sealed class AutoReleaseLock : IDisposable
    {
        private Mutex m_Mutex;

        public AutoReleaseLock(Mutex _mutex)
        {
            _mutex.WaitOne();
            m_Mutex = _mutex;
        }

        public void Dispose()
        {
            if (m_Mutex != null)
            {
                m_Mutex.ReleaseMutex();
                m_Mutex = null;
            }
        }
    }
}
