/*
 * Declares the Win32 calls used to find the shared application data folder and to work with
 * INI-style profile files. CSIDL holds the folder identifier passed to SHGetFolderPath, and
 * IniFileIO exposes the functions through P/Invoke with Unicode strings.
 */
namespace PreserveSettings
{
	using System;
	using System.Text;
	using System.Runtime.InteropServices;
	
	/// <summary>
	/// Summary description for Win32DllImports.
	/// </summary>
	public class CSIDL
	{
    public static readonly int CSIDL_COMMON_APPDATA = 0x23;  /* All Users\Application Data */

		public CSIDL()
		{
			
		}
	}

  public class IniFileIO
  {
    [DllImport("KERNEL32.DLL", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    public static extern int GetPrivateProfileString( String lpAppName, String lpKeyName, String lpDefault, String lpReturnString,
                                                      int nSize, String lpFilename);

    [DllImport("KERNEL32.DLL", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    public static extern int WritePrivateProfileString(string lpAppName, string lpKeyName, string lpString, string lpFilename );

    /// <summary>
    /// The caller sizes pszPath to hold the full path written into it, and the return value is an
    /// HRESULT that is zero on success.
    /// </summary>
    [DllImport("shell32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
    public static extern int SHGetFolderPath( IntPtr hwndOwner, int nFolder, IntPtr hToken, uint dwFlags, [Out]StringBuilder pszPath );

  }
}
