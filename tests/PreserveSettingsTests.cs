/*
 * Checks that PreservationController copies the registry values named in an application's XML file
 * into that application's INI file. The constructor gives each test its own temporary directory,
 * points PROGRAMDATA there and adds a trace listener that writes into a StringWriter. Run writes
 * the XML, runs execute() and reads back the INI. Dispose removes the listener, the test registry
 * key and the directory.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using PreserveSettings;
using Xunit;

public class PreserveSettingsTests : IDisposable
{
    const string Key = @"HKEY_CURRENT_USER\Software\PreserveSettingsTests";
    readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
    readonly StringWriter log = new StringWriter();
    readonly TextWriterTraceListener listener;

    public PreserveSettingsTests()
    {
        Directory.CreateDirectory(dir);
        // With PROGRAMDATA set here and IniDirName a backslash, Run expects the INI file directly
        // in dir, named appName.ini.
        Environment.SetEnvironmentVariable("PROGRAMDATA", dir);
        listener = new TextWriterTraceListener(log);
        Trace.Listeners.Add(listener);
    }

    public void Dispose()
    {
        // Trace.Listeners is process-wide, so the listener must be removed or it would collect
        // later tests' output.
        Trace.Listeners.Remove(listener);
        // Passing false keeps the delete quiet when a test wrote no value.
        Registry.CurrentUser.DeleteSubKeyTree(@"Software\PreserveSettingsTests", false);
        Directory.Delete(dir, true);
    }

    // Writes the application's XML file naming each (registry value, INI key) pair, runs
    // execute() as MainWindow.run does and returns the INI file's text, or null.
    string Run(string appName, params string[] valueNames)
    {
        string parameters = "";
        foreach (string name in valueNames)
        {
            parameters += "<UserParameter><registryEntry KeyName='" + Key + "' ValueName='" + name +
                          "'/><sectionEntry SectionName='Settings' keyName='" + name + "'/></UserParameter>";
        }
        File.WriteAllText(Path.Combine(dir, appName + ".xml"),
            "<UserApplicationSettings><applicationFileName>" + appName + ".ini</applicationFileName><UserParameters>" +
            parameters + "</UserParameters></UserApplicationSettings>");

        TraceLogger logger = new TraceLogger("TraceSettingSwitch");
        // The Info level lets the controller's informational and warning lines reach the log.
        logger.TraceSwitch.Level = TraceLevel.Info;
        PreservationController controller = new PreservationController(logger);
        controller.ApplicationName = appName;
        controller.ApplicationDirName = dir + "/";
        controller.IniDirName = @"\";
        controller.execute();
        string ini = Path.Combine(dir, appName + ".ini");
        // null means execute() wrote no INI file.
        return File.Exists(ini) ? File.ReadAllText(ini) : null;
    }

    [Fact]
    public void ExecuteCopiesStringAndDwordValuesIntoTheIniFile()
    {
        Registry.SetValue(Key, "Name", "Clinic");
        Registry.SetValue(Key, "Count", 42, RegistryValueKind.DWord);
        // A DWORD is written as its decimal value, and each line ends in a bare newline.
        Assert.Equal("[Settings]\nName=Clinic\nCount=42\n", Run("viewer", "Name", "Count"));
    }

    [Fact]
    public void BinaryValueIsJoinedByCommasExceptForDxScan()
    {
        Registry.SetValue(Key, "Window", new byte[] { 16, 39, 0, 0 }, RegistryValueKind.Binary);
        Assert.Equal("[Settings]\nWindow=16,39,0,0\n", Run("viewer", "Window"));
        // For dxScan the bytes 16, 39, 0, 0 are read as a little-endian 32-bit integer: 0x00002710
        // = 10000.
        Assert.Equal("[Settings]\nWindow=10000\n", Run("dxScan", "Window"));
    }

    [Fact]
    public void MissingRegistryValueWritesNothingAndWarns()
    {
        Registry.SetValue(Key, "Name", "Clinic");
        // When the only value is missing, viewer gets no INI file at all, and a warning naming the
        // key is logged.
        Assert.Null(Run("viewer", "Absent"));
        Assert.Contains("[WARN ] The Registry Entry not found: " + Key, log.ToString());
        // A missing value is skipped and later values are still written.
        Assert.Equal("[Settings]\nName=Clinic\n", Run("dxScan", "Absent", "Name"));
    }

    [Fact]
    public void MissingApplicationXmlFileThrows()
    {
        PreservationController controller = new PreservationController(new TraceLogger("TraceSettingSwitch"));
        controller.ApplicationName = "absent";
        controller.ApplicationDirName = dir + "/";
        Assert.Throws<FileNotFoundException>(() => controller.execute());
    }

    [Fact]
    public void ExecuteWithoutProgramDataThrows()
    {
        Registry.SetValue(Key, "Name", "Clinic");
        // PROGRAMDATA is process-wide; clearing it here lasts only until the next test's
        // constructor sets it again.
        Environment.SetEnvironmentVariable("PROGRAMDATA", null);
        ApplicationException e = Assert.Throws<ApplicationException>(() => Run("viewer", "Name"));
        Assert.Equal("Unable to locate ini file", e.Message);
    }

    [Fact]
    public void TraceLoggerWritesOnlyEnabledLevels()
    {
        TraceLogger logger = new TraceLogger("TraceSettingSwitch");
        // At Warning, Debug and Info lines are dropped, while Warn, Error and Fatal are written
        // with their bracketed tags.
        logger.TraceSwitch.Level = TraceLevel.Warning;
        logger.Debug("d");
        logger.Info("i");
        logger.Warn("w");
        logger.Error("e");
        logger.Fatal("f");
        string text = log.ToString();
        Assert.DoesNotContain("[DEBUG]", text);
        Assert.DoesNotContain("[INFO ]", text);
        Assert.Contains("[WARN ] w", text);
        Assert.Contains("[ERROR] e", text);
        Assert.Contains("[FATAL] f", text);
    }
}
