using System;
using LogLevelEx;
using log4net.Core;

namespace CmosDentalCamera
{
    partial class CAutoLog4NetLogger
    {
        /// <summary>
        /// Levels by number, as CManagedUsbCamera.SetLogLevel numbers them: 0 VERBOSE up to 6 Fatal.
        /// </summary>
        private static readonly Level[] m_levels = { Level.Verbose, Level.Trace, Level.Debug, Level.Info, Level.Warn, Level.Error, Level.Fatal };

        /// <summary>
        /// Logs the message at the numbered level, indented by the current depth when bIndent is
        /// true. Without a logger, or with a level past 6, nothing is written.
        /// </summary>
        public static void Write(ILogLevelEx logger, string message, uint level, bool bIndent)
        {
            if (null == logger || level >= m_levels.Length)
            {
                return;
            }
            if (bIndent)
            {
                message = new string(' ', 2 * m_nIndent) + message;
            }
            logger.Logger.Log(typeof(CAutoLog4NetLogger), m_levels[level], message, null);
        }

        /// <summary>
        /// Writes the closing message while auto-write is enabled.
        /// </summary>
        private void DisposeLogger()
        {
            if (0 != m_EnableAutoWrite)
            {
                Write(m_log, m_strEnd, m_nLevel, true);
            }
        }
    }
}
