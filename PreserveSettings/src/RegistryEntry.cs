/*
 * Names the registry source of one mapping. KeyName holds the full key path starting with the hive
 * name, and ValueName is the value read under that key.
 */
namespace PreserveSettings
{
	using System;
	
	/// <summary>
	/// Summary description for RegistryEntry.
	/// </summary>
	public class RegistryEntry
	{
		public RegistryEntry()
		{
			
		}
		
		[System.Xml.Serialization.XmlAttribute("KeyName")]
		public String RegistryKeyName {get { return regKeyName; } set { regKeyName = value; }}
		[System.Xml.Serialization.XmlAttribute("ValueName")]
		public String RegValueName { get { return regValueName; } set { regValueName = value; }}
		
		private String regKeyName;
		private String regValueName;
	}
}
