/*
 * Builds log4net appenders in code and attaches them to loggers, so logging can be set up without
 * a configuration file. Each Create method fills in an appender, gives it a PatternLayout, and
 * activates both before returning it. AddAppender hangs an appender on a named logger,
 * FindAppender looks one up by name, and SetLevel changes a logger's threshold. Loggers come from
 * LogLevelExManager and are unwrapped to the hierarchy Logger, the type that accepts appenders and
 * levels.
 */
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using log4net.Repository;
using log4net.Repository.Hierarchy;

using LogLevelEx;

/// <summary>
/// 創建日誌類
/// 
/// 創建文件記錄器
/// 創建一個文件記錄器，這對很多應用程序來說是有用的。這個功能相當的直接了當，
/// 你需要做的就是創建一個 log4net.Appender.FileAppender 實例，設好它的實例變量，
/// 再應用到一個邏輯記錄器上。
/// log4net.Appender.FileAppender實例包括如下屬性：
/// ╔══════════════════╦══════════════════════╦════════════════╗
/// ║屬性名            ║  含義                ║  類型和值      ║
/// ╠══════════════════╬══════════════════════╬════════════════╣
/// ║AppendToFile      ║  日誌是否接著上次的  ║  布爾值        ║
/// ╠══════════════════╬══════════════════════╬════════════════╣
/// ║File              ║  記錄器的輸出文件名  ║  字符串        ║
/// ╠══════════════════╬══════════════════════╬════════════════╣
/// ║ImmediateFlush    ║  是否立刻記錄日誌    ║  布爾值        ║
/// ╚══════════════════╩══════════════════════╩════════════════╝
/// </summary>
class CLogManager
{
    /// <summary>
    /// Private, so the class is used only through its static methods.
    /// </summary>
    private CLogManager()
    {
    }

    /// <summary>
    /// CreateFileAppender
    /// </summary>
    public static IAppender CreateFileAppender(string appenderName, string fileName, bool AppendToFile)
    {
        FileAppender appender = new FileAppender();
        appender.Name = appenderName;
        appender.File = fileName;
        appender.AppendToFile = AppendToFile;

        // Each line holds the date, [thread], the level padded to five characters, the logger
        // name, [nested context], then the message and a newline.
        PatternLayout layout = new PatternLayout();
        layout.ConversionPattern = "%d [%t] %-5p %c [%x] - %m%n";
        layout.ActivateOptions();

        appender.Layout = layout;
        // Activation applies the settings, so it comes after every property and the layout are
        // set; the layout itself is activated before it is assigned. For a FileAppender this is
        // when the file is opened.
        appender.ActivateOptions();
        return appender;
    }

    /// <summary>
    /// CreateDebugAppender
    /// </summary>
    public static IAppender CreateDebugAppender()
    {
        PatternLayout layout;
        DebugAppender appender = new DebugAppender();
        layout = new PatternLayout();
        layout.ConversionPattern = "%d [%t] %x %-5level %logger - %message%newline";
        layout.ActivateOptions();
        appender.Layout = layout;
        appender.ActivateOptions();
        return appender;
    }

    /// <summary>
    /// CreateEventLogAppender
    /// </summary>
    public static IAppender CreateEventLogAppender()
    {
        EventLogAppender appender = new EventLogAppender();
        // The event source name under which entries appear in the Windows event log.
        appender.ApplicationName = "CmosDentalCamera";
        PatternLayout layout = new PatternLayout();
        layout.ConversionPattern = "%x %-5level %logger [%property{NDC}] - %message%newline";
        layout.ActivateOptions();
        appender.Layout = layout;
        appender.ActivateOptions();

        return appender;
    }

    /// <summary>
    /// 添加一個appender
    /// </summary>
    public static void AddAppender(string loggerName, IAppender appender)
    {
        ILogLevelEx logger = LogLevelExManager.GetLogger(loggerName);
        // The cast throws InvalidCastException if the wrapped logger is not a hierarchy Logger.
        Logger log = (Logger)logger.Logger;
        log.AddAppender(appender);
    }

    /// <summary>
    /// 根據Name查找指定的appender
    /// </summary>
    public static IAppender FindAppender(string appenderName)
    {
        // Scans the appenders of every logger in the default repository and returns the first
        // exact, case-sensitive name match, or null when none matches.
        IAppender[] appenders = LogManager.GetRepository().GetAppenders();
        foreach (IAppender appender in appenders)
        {
            if (appender.Name == appenderName)
            {
                return appender;
            }
        }
        return null;
    }

    public static void SetLevel(string loggerName, string levelName)
    {
        ILogLevelEx logger = LogLevelExManager.GetLogger(loggerName);
        ILoggerRepository repository = LogManager.GetRepository();
        Logger log = (Logger)logger.Logger;
        // levelName is looked up by name in the repository's level map, so it must be a registered
        // level such as "DEBUG".
        log.Level = repository.LevelMap[levelName];
    }
}
