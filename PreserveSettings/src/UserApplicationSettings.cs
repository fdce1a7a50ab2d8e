/*
 * Root object that PreservationController deserializes from the application's XML file.
 * applicationFileName names the INI file to write, and UserParameters lists the registry-to-INI
 * mappings.
 */
namespace PreserveSettings
{
	using System;
	
	/// <summary>
	/// Summary description for UserApplicationSettings.
	/// </summary>
  [System.Xml.Serialization.XmlRoot("UserApplicationSettings")]
	public class UserApplicationSettings
	{
    public UserApplicationSettings()
    {
    }
    
    [System.Xml.Serialization.XmlElement("applicationFileName")]
    public String ApplicationFileName { get { return applicationFileName; } set { applicationFileName=value; } }
    
    /// <summary>
    /// Items appear as UserParameter elements inside one UserParameters element.
    /// </summary>
    [System.Xml.Serialization.XmlArray("UserParameters")]
    [System.Xml.Serialization.XmlArrayItem("UserParameter")]
    public UserParameter[] UserParameters { get { return userParameters; } set { userParameters = value; } }
    
    private String applicationFileName;
    private UserParameter[] userParameters;
	}
}
