/*
 * Names the INI target of one mapping from the settings XML: the section and key that
 * PreservationController writes a registry value under. Both are read from the attributes
 * SectionName and keyName.
 */
namespace PreserveSettings
{
	using System;
	
	/// <summary>
	/// Summary description for IniFileEntry.
	/// </summary>
	public class IniFileEntry
	{
		public IniFileEntry()
		{
			
		}
		
		[System.Xml.Serialization.XmlAttribute("SectionName")]
		public String SectionName {get { return sectionName; } set { sectionName = value; }}
		[System.Xml.Serialization.XmlAttribute("keyName")]
		public String KeyName { get { return keyName; } set { keyName = value; }}
		
		private String sectionName;
		private String keyName;
	}
}
