/*
 * Copies an application's settings from the Windows registry into an INI file, following an XML
 * mapping file. The caller sets ApplicationName, ApplicationDirName and IniDirName, then calls
 * execute. It locates and deserializes the XML, resolves the INI path under the common application
 * data folder, and copies each mapped value to its section and key. Missing or empty values are
 * logged and skipped, and any exception is logged and rethrown.
 */
namespace PreserveSettings
{
 	using System;
 	using System.Text;
	using System.Xml.Serialization;
	using System.IO;
	using Microsoft.Win32;
	
	/// <summary>
	/// Summary description for PreservationController.
	/// </summary>
	public class PreservationController
	{
    private static readonly string defaultValue = "";
    private string appName;
    private string iniFileName;
    private string appDirName;
    private string iniDirName;
    private string xmlSourceFileName;
    private bool hasBinaryData;
    private TraceLogger traceLog;

    public PreservationController( TraceLogger log )
    {
      traceLog = log;
    }

    public string ApplicationName
    {
      get { return appName; }
      set { appName = value; }
    }

    public string ApplicationDirName
    {
      get { return appDirName; }
      set { appDirName = value; }
    }

    public string IniDirName
    {
      get { return iniDirName; }
      set { iniDirName = value; }
    }

    public void execute()
    {
      try
      {
        traceLog.Info( "Starting conversion process for " + appName + " application"  );

        // Only an application named exactly "dxScan" reads through getRegistryValue, which returns
        // strings and turns REG_BINARY data into an integer. ApplicationName must be set, or this
        // call throws.
        if( appName.Equals("dxScan") )
        {
          hasBinaryData = true;
        }

        // Sets xmlSourceFileName, which the stream below needs, and throws FileNotFoundException
        // when the file is absent.
        setSourceFilename( );
        UserApplicationSettings appSettings;
        XmlSerializer serializer = new XmlSerializer( typeof( UserApplicationSettings ));
        using( FileStream stream = new FileStream( xmlSourceFileName, FileMode.Open ) )
        {
          appSettings = (UserApplicationSettings) serializer.Deserialize( stream );
        }

        if( appSettings != null && appSettings.UserParameters != null )
        {
          setIniFileName( appSettings.ApplicationFileName );

          foreach( UserParameter userParameter in appSettings.UserParameters )
          {
            Object regValueObj;
            if( !hasBinaryData )
            {
              // Registry.GetValue takes the full path including the hive name. It returns null
              // when the key is missing and defaultValue when only the value is, so both cases
              // fail the length check below.
              regValueObj = Microsoft.Win32.Registry.GetValue( userParameter.UserRegistryEntry.RegistryKeyName, userParameter.UserRegistryEntry.RegValueName, defaultValue );
            }
            else
            {
              regValueObj = getRegistryValue( userParameter.UserRegistryEntry.RegistryKeyName, userParameter.UserRegistryEntry.RegValueName );
            }

            StringBuilder logStr = new StringBuilder();
            logStr.Append( "Retrieveing Reistry Key Name: " ).Append( userParameter.UserRegistryEntry.RegistryKeyName )
                  .Append( "; Value Name: " ).Append( userParameter.UserRegistryEntry.RegValueName ).Append( "; Value: " );
            if( regValueObj != null )
            {
              logStr.Append( regValueObj.ToString() );                    
            }
            else
            {
              logStr.Append( "null" ); 
            }
            traceLog.Debug( logStr.ToString() );                        
            
            // Writes only non-null values whose text is not empty. A byte array's ToString is its
            // type name, so binary data always gets past this check.
            if( regValueObj != null && regValueObj.ToString().Length > 0 )
            {
              byte[] regBinaryValue = regValueObj as byte[];
              if( regBinaryValue != null )
              {
                StringBuilder sb2 = new StringBuilder();
                // Renders the bytes as comma-separated decimals, with no comma before the first,
                // so bytes 0x01, 0x14, 0xFF yield "1,20,255".
                sb2.Append( Convert.ToString( regBinaryValue[0] ) );

                for( int i=1; i < regBinaryValue.Length; ++i )
                {
                  sb2.Append( "," ).Append( Convert.ToString( regBinaryValue[i] ) );
                }

                regValueObj = sb2.ToString();
              }

              logStr = new StringBuilder();
              logStr.Append( "Saving Setting -  Section Name: " ).Append( userParameter.UserIniEntry.SectionName )
                    .Append( "; Key Name: " ).Append( userParameter.UserIniEntry.KeyName ).Append( "; Value: " ).Append( regValueObj.ToString() );
              traceLog.Debug( logStr.ToString() );

              IniFileIO.WritePrivateProfileString( userParameter.UserIniEntry.SectionName,
                                                   userParameter.UserIniEntry.KeyName,
                                                   regValueObj.ToString(),
                                                   iniFileName );
            }
            else
            {
              traceLog.Warn( "The Registry Entry not found: " + userParameter.UserRegistryEntry.RegistryKeyName );
              traceLog.Warn( "    Registry Value: " + userParameter.UserRegistryEntry.RegValueName );
            }
          }
        }

        traceLog.Info( "Completed conversion process for " + appName + " application");
      }
      catch( Exception exc )
      {
        traceLog.Error( "[execute] ERROR: Preserve setting process Failed", this, exc );
        throw exc;
      }
    }

    public void setSourceFilename()
    {
      // This is plain concatenation, so ApplicationDirName must end with a path separator: C:\app\
      // and Scan give C:\app\Scan.xml.
      xmlSourceFileName = appDirName + appName + ".xml";
      traceLog.Debug( "Setting Source File: " + xmlSourceFileName );
      if( !File.Exists( xmlSourceFileName ) )
      {
        string msg = string.Format( "ERROR: The application settings xml file for {0} was not found", xmlSourceFileName );
        traceLog.Error( "[setSourceFilename] " + msg, this );
        throw new FileNotFoundException( msg, xmlSourceFileName ); 
      }
    }

    public void setIniFileName( string fileName )
    {
      int retVal = 0;
      StringBuilder buffer = new StringBuilder( 260 );
      retVal = IniFileIO.SHGetFolderPath( IntPtr.Zero, CSIDL.CSIDL_COMMON_APPDATA, IntPtr.Zero, 0, buffer );
      // SHGetFolderPath returns an HRESULT that is zero on success, and any other value aborts
      // before an INI path is set.
      if( 0 != retVal )
      {
        string msg = "Unable to locate ini file";
        ApplicationException exc = new ApplicationException( msg );
        traceLog.Error( "[setIniFileName] " + msg, this, exc );
        throw exc;
      }    

      // These are appended with no separator, so IniDirName must start and end with one:
      // C:\ProgramData plus \Cfg\ plus app.ini gives C:\ProgramData\Cfg\app.ini.
      buffer.Append( IniDirName ).Append( fileName );
      iniFileName = buffer.ToString();
      traceLog.Debug( "Setting Ini File: " + iniFileName );
    }

    public String getRegistryValue( String regKeyStr, String regValueTag )
    {
      RegistryKey localKey = null;
      // Splits at the first backslash, so "HKEY_CURRENT_USER\Software\X" gives hive
      // "HKEY_CURRENT_USER" and subkey "Software\X". With no backslash, IndexOf returns -1 and
      // Substring throws.
      int subKeyIdx = regKeyStr.IndexOf( @"\" );
      string regHive = regKeyStr.Substring( 0, subKeyIdx );
      string subKey = regKeyStr.Substring( subKeyIdx+1 );
      
      // Only these two hive names are recognised, matched case-sensitively. Any other name leaves
      // localKey null, and the lookup then yields null.
      if( regHive.Equals( "HKEY_CURRENT_USER" ) )
      {
        localKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey( subKey );
      }
      else if( regHive.Equals( "HKEY_LOCAL_MACHINE") )
      {
        localKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey( subKey );
      }

      using( localKey )
      {
        return getRegValue( localKey, regValueTag );
      }
    }

    protected string getRegValue( RegistryKey regKey, String regValueTag )
    {
      string regVal = null;
      Object o = ( regKey == null ) ? null : regKey.GetValue( regValueTag );
      if( o == null )
      {
        return( regVal );
      }
      // Non-binary kinds go through ToString, so a REG_DWORD of 5 gives "5" and a REG_MULTI_SZ
      // gives its array type name.
      RegistryValueKind valueKind = regKey.GetValueKind( regValueTag );
      if ( RegistryValueKind.Binary != valueKind )
      {
        regVal = o.ToString();
      }
      else
      {
        byte[] binaryValue = o as byte[];
        if( binaryValue != null )
        {
          // Reads the first four bytes as an Int32 in the machine's byte order, so on
          // little-endian hardware bytes 0A 00 00 00 give "10". Bytes past the fourth are ignored,
          // and fewer than four make BitConverter throw.
          int value = BitConverter.ToInt32( binaryValue, 0 );
          regVal = value.ToString();
        }
      }

      return( regVal );
    }
	}
}
