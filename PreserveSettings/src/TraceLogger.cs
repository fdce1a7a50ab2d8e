/*
 * Writes leveled, timestamped log lines through System.Diagnostics.Trace, filtered by a
 * TraceSwitch looked up by name in the application configuration. Each public method checks the
 * switch property for its level and passes a prefix from LogLevelString to logMessage. logMessage
 * prepends the time stamp and calls Trace.WriteLine, so output goes to the configured trace
 * listeners. Overloads with a source add its type name, and those with an exception add lines for
 * its message and stack trace.
 */
namespace PreserveSettings
{
 	using System;
 	using System.Diagnostics;

  /// <summary>
  /// Static class used to define message prefixes for logging levels.
  /// </summary>
  internal static class LogLevelString
  {
    /// <summary>
    /// Each prefix is eight characters wide, with INFO and WARN padded by a space, so messages
    /// start in the same column at every level.
    /// </summary>
    private static string debug = "[DEBUG] ";
    private static string info =  "[INFO ] ";
    private static string warn =  "[WARN ] ";
    private static string error = "[ERROR] ";
    private static readonly string fatal = "[FATAL] ";
    public static string DEBUG  { get{ return debug; } }
    public static string INFO   { get{ return info;  } }
    public static string WARNING{ get{ return warn;  } }
    public static string ERROR  { get{ return error; } }
    public static string FATAL  { get{ return fatal; } }
  };

	/// <summary>
	/// Concrete logger implementing ITraceLogger, and the type PreservationController takes
	/// directly.
	/// </summary>
	public class TraceLogger : ITraceLogger
	{
	  private static readonly string DEFAULT_DESCRIPTION = "Switch in config file for setting logging levels";

		/// <summary>
		/// Its Level sets the thresholds. Verbose enables every method, Info drops debug, Warning
		/// keeps warn and above, Error keeps only error and fatal, and Off silences all.
		/// </summary>
		private TraceSwitch traceSwitch;

    public TraceLogger( String switchName ) : this( switchName, DEFAULT_DESCRIPTION )
    {
    }

    public TraceLogger( String switchName, String description )
		{
			// If the configuration has no entry for switchName, the level stays Off and every
			// method writes nothing.
			traceSwitch = new TraceSwitch( switchName, description );
		}

		public TraceSwitch TraceSwitch { get { return traceSwitch; } }
	
		protected void logMessage( string message, string logType)
		{
			// Each line reads as time stamp, level prefix, then "SourceType - message" for the
			// overloads that take a source.
			Trace.WriteLine( TimeStamp + logType + message );
		}
	
    protected string TimeStamp
		{
      get 
			{ 
				DateTime dateTime = DateTime.Now;
				// Uses local time, zero-padded as yyyy-MM-dd HH:mm:ss.fff on a 24-hour clock plus
				// a trailing space, so the stamp is 24 characters.
				string logDateTime = String.Format( "{0}-{1}-{2} {3}:{4}:{5}.{6} ", 
					(dateTime.Year.ToString("0000")), 
					(dateTime.Month.ToString("00")), 
					(dateTime.Day.ToString("00")), 
					(dateTime.Hour.ToString("00")),
					(dateTime.Minute.ToString("00")), 
					(dateTime.Second.ToString("00")), 
					(dateTime.Millisecond.ToString("000"))
					);
				return( logDateTime );
			}
		}

		public void Debug( string message )
		{			
			// TraceVerbose is true only at level Verbose. When it is false, the time stamp is
			// never formatted and nothing is written.
			if( traceSwitch.TraceVerbose )
				logMessage( message, LogLevelString.DEBUG );
		}
	
		public void Debug( string message, Object source )
		{			
			// source must not be null, because its runtime type name is read; this holds for every
			// overload that takes a source.
			if( traceSwitch.TraceVerbose )
				logMessage( source.GetType().Name + " - " + message, LogLevelString.DEBUG );
		}
	
    public void Debug( string message, Object source, Exception exc )
		{
			// The exception adds two lines at the same level, its Message and its StackTrace.
			// StackTrace is null for an exception that was never thrown.
			if( traceSwitch.TraceVerbose )
			{
				logMessage( source.GetType().Name + " - " + message, LogLevelString.DEBUG );
				logMessage( source.GetType().Name + " - " + exc.Message,    LogLevelString.DEBUG );
				logMessage( source.GetType().Name + " - " + exc.StackTrace, LogLevelString.DEBUG );
			}
		}
	
    public void Info( string message )
		{
			if( traceSwitch.TraceInfo )
				logMessage( message, LogLevelString.INFO );
		}

    public void Info( string message, Object source )
		{
			if( traceSwitch.TraceInfo )
				logMessage( source.GetType().Name + " - " + message, LogLevelString.INFO );
		}

    public void Info( string message, Object source, Exception exc )
		{
			if( traceSwitch.TraceInfo )
			{
				logMessage( source.GetType().Name + " - " + message,        LogLevelString.INFO );
				logMessage( source.GetType().Name + " - " + exc.Message,    LogLevelString.INFO );
				logMessage( source.GetType().Name + " - " + exc.StackTrace, LogLevelString.INFO );
			}
		}
	
    public void Warn( string message )
		{
			if( traceSwitch.TraceWarning )
				logMessage( message, LogLevelString.WARNING );
		}

    public void Warn( string message, Object source )
		{
			if( traceSwitch.TraceWarning )
				logMessage( source.GetType().Name + " - " + message, LogLevelString.WARNING );
		}

    public void Warn( string message, Object source, Exception exc )
		{
			if( traceSwitch.TraceWarning )
			{			     
				logMessage( source.GetType().Name + " - " + message,        LogLevelString.WARNING );
				logMessage( source.GetType().Name + " - " + exc.Message,    LogLevelString.WARNING );
				logMessage( source.GetType().Name + " - " + exc.StackTrace, LogLevelString.WARNING );
			}
		}
	
    public void Error( string message )
		{
			if( traceSwitch.TraceError )
				logMessage( message, LogLevelString.ERROR );
		}

    public void Error( string message, Object source )
		{
			if( traceSwitch.TraceError )
				logMessage( source.GetType().Name + " - " + message, LogLevelString.ERROR );
		}

    public void Error( string message, Object source, Exception exc )
		{
			if( traceSwitch.TraceError )
			{
				logMessage( source.GetType().Name + " - " + message, LogLevelString.ERROR );
				logMessage( source.GetType().Name + " - " + exc.Message, LogLevelString.ERROR );
				// Only the error level labels the stack trace line with "Stack Trace: ".
				logMessage( source.GetType().Name + " - Stack Trace: " + exc.StackTrace, LogLevelString.ERROR );
			}
		}
	
    public void Fatal( string message )
		{
			// Fatal has no threshold of its own and uses TraceError, so fatal messages appear
			// exactly when error messages do.
			if( traceSwitch.TraceError )
				logMessage( message, LogLevelString.FATAL );
		}

    public void Fatal( string message, Object source )
		{
			if( traceSwitch.TraceError )
				logMessage( source.GetType().Name + " - " + message, LogLevelString.FATAL );
		}

    public void Fatal( string message, Object source, Exception exc )
		{
			if( traceSwitch.TraceError )
			{
				logMessage( source.GetType().Name + " - " + message, LogLevelString.FATAL );
				logMessage( source.GetType().Name + " - " + exc.Message, LogLevelString.FATAL );
				logMessage( source.GetType().Name + " - " + exc.StackTrace, LogLevelString.FATAL );
			}		
		}

    public bool IsDebugEnabled { get { return traceSwitch.TraceVerbose; } }
    public bool IsInfoEnabled  { get { return traceSwitch.TraceInfo;    } }
    public bool IsWarnEnabled  { get { return traceSwitch.TraceWarning; } }
    public bool IsErrorEnabled { get { return traceSwitch.TraceError;   } }
    public bool IsFatalEnabled { get { return traceSwitch.TraceError;   } } // Equivalent to error

	} // End of TraceLogger
} // End of namespace PreserveSettings
