using System;
using System.Diagnostics;
using PreserveSettings;

namespace PreserveSettingsExample
{
    /// <summary>
    /// Does the caller's part that MainWindow.run does for each application named on the
    /// command line, with the log on the console.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: PreserveSettingsExample.exe xmlDirectory iniDirectory appName [appName ...]");
                return 2;
            }

            Trace.Listeners.Add(new ConsoleTraceListener());
            TraceLogger logger = new TraceLogger("TraceSettingSwitch");
            int result = 0;
            for (int i = 2; i < args.Length; i++)
            {
                PreservationController appController = new PreservationController(logger);
                appController.ApplicationName = args[i];
                appController.ApplicationDirName = args[0];
                appController.IniDirName = args[1];
                try
                {
                    appController.execute();
                }
                catch (Exception)
                {
                    // execute() has logged the failure; go on with the next application.
                    result = 1;
                }
            }
            return result;
        }
    }
}
