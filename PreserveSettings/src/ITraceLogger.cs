/*
 * Declares the logging contract that TraceLogger implements. It has five severities (debug, info,
 * warn, error and fatal), and each has three overloads that add first a source object and then an
 * exception.
 */
namespace PreserveSettings
{
	using System;
	
 	internal interface ITraceLogger
 	{
    void     Debug( string message );
    void     Debug( string message, object source );
    void 	   Debug( string message, object source, Exception exc );
	
    void     Info(  string message );
    void	   Info(  string message, object source );
    void 	   Info(  string message, object source, Exception exc );
	
    void     Warn(  string message );
    void 	   Warn(  string message, object source );
    void 	   Warn(  string message, object source, Exception exc );
	
    void     Error( string message );
    void	   Error( string message, object source );
    void	   Error( string message, object source, Exception exc );

    void	   Fatal( string message );
    void	   Fatal( string message, object source );
    void	   Fatal( string message, object source, Exception exc );

    /// <summary>
    /// These let a caller test whether a level is on before building a costly message.
    /// </summary>
    bool	IsDebugEnabled { get; }
    bool	IsInfoEnabled  { get; }
    bool  IsWarnEnabled  { get; } 
    bool	IsErrorEnabled { get; }
    bool	IsFatalEnabled { get; }
	}
}
