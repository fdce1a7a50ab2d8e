/*
 * Logs through a per-instance sink and level, while all instances share one indentation depth that
 * Increment and Decrement change under a static lock, and only when indentation is enabled. Both
 * constructors start with empty start and end strings and auto-write off. The one-argument
 * constructor uses level 1. Dispose(true) hands cleanup to DisposeLogger.
 */
using System;
using LogLevelEx;
using log4net;

namespace CmosDentalCamera
{
    partial class CAutoLog4NetLogger : IDisposable
    {
        /// <summary>
        /// Constructor: stores the logger with the given level.
        /// </summary>
        /// <param name="logger"></param>
        public CAutoLog4NetLogger(ref ILogLevelEx logger, uint level)
        {
            m_log = logger;
            m_strStart = "";
            m_strEnd = "";
            m_EnableAutoWrite = 0;
            m_nLevel = level;
        }
        /// <summary>
        /// Constructor: stores the logger with level 1.
        /// </summary>
        /// <param name="logger"></param>
        public CAutoLog4NetLogger(ref ILogLevelEx logger)
        {
            m_log = logger;
            m_strStart = "";
            m_strEnd = "";
            m_EnableAutoWrite = 0;
            m_nLevel = 1;
        }



        /// <summary>
        /// Increment the indentation level
        /// </summary>
        static void Increment()
        {
            using (CAutoMonitor monitor = new CAutoMonitor())
            {
                // Waits up to 2500 ms for the shared lock. On timeout the depth is left as it is
                // and no error is reported, and disposing the monitor releases the lock only if it
                // was taken.
                if (monitor.TryEnter(m_CriticalSection, 2500) != 0)
                {
                    if (m_bEnableIndentation != 0)
                    {
                        ++m_nIndent;
                    }
                }
            }
        }

        /// <summary>
        /// Decrement the indentation level
        /// </summary>
        static void Decrement()
        {
            using (CAutoMonitor monitor = new CAutoMonitor())
            {
                if (monitor.TryEnter(m_CriticalSection, 2500) != 0)
                {
                    if (m_bEnableIndentation != 0)
                    {
                        --m_nIndent;
                    }
                }
            }
        }

        /// <summary>
        /// Nonzero enables indentation; with zero, Increment and Decrement leave m_nIndent
        /// unchanged.
        /// </summary>
        static void SetIndentation(int bValue)
        {
            m_bEnableIndentation = bValue;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.DisposeLogger();
            }
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }


        private ILogLevelEx m_log;
        private string m_strStart;
        private string m_strEnd;
        private int m_EnableAutoWrite;
        private uint m_nLevel;

        /// <summary>
        /// These are static, so every instance shares one depth and one flag; indentation starts
        /// enabled at depth 0.
        /// </summary>
        private static int m_nIndent = 0;
        private static int m_bEnableIndentation = 1;
        private static object m_CriticalSection = new object();
    }
}
