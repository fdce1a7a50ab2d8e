using System.Reflection;
using log4net.Core;

namespace LogLevelEx
{
    /// <summary>
    /// A log4net logger wrapper; its Logger is the repository's Logger.
    /// </summary>
    public interface ILogLevelEx : ILoggerWrapper
    {
    }

    class LogLevelExImpl : LoggerWrapperImpl, ILogLevelEx
    {
        public LogLevelExImpl(ILogger logger) : base(logger)
        {
        }
    }

    /// <summary>
    /// Hands out one ILogLevelEx per logger of the default repository.
    /// </summary>
    public class LogLevelExManager
    {
        private static readonly WrapperMap s_wrapperMap = new WrapperMap(new WrapperCreationHandler(WrapperCreationHandler));

        private LogLevelExManager()
        {
        }

        public static ILogLevelEx GetLogger(string name)
        {
            return (ILogLevelEx)s_wrapperMap.GetWrapper(LoggerManager.GetLogger(Assembly.GetCallingAssembly(), name));
        }

        private static ILoggerWrapper WrapperCreationHandler(ILogger logger)
        {
            return new LogLevelExImpl(logger);
        }
    }
}
