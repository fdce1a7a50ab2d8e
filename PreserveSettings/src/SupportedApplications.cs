/*
 * Maps an XML document rooted at processList into ApplicationList. Its ListOfApps element holds
 * GxApplication string items, one application name per item.
 */
namespace PreserveSettings
{
	using System;
	
	/// <summary>
	/// Summary description for SupportedApplications.
	/// </summary>
  [System.Xml.Serialization.XmlRoot("processList")]
	public class SupportedApplications
	{
    public SupportedApplications()
    {
    }
    
    [System.Xml.Serialization.XmlArray("ListOfApps")]
    [System.Xml.Serialization.XmlArrayItem("GxApplication")]
    public String[] ApplicationList { get { return supportedApplications; } set { supportedApplications = value; } }
    
    private string[] supportedApplications;
	}
}
