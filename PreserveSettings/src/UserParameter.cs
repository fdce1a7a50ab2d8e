/*
 * Pairs one registry source, from the registryEntry element, with the INI section and key, from
 * sectionEntry, that execute copies its value to.
 */
namespace PreserveSettings
{
	/// <summary>
	/// Summary description for UserParameter.
	/// </summary>
	public class UserParameter
	{
    public UserParameter()
    {
    }
    
    [System.Xml.Serialization.XmlElement("registryEntry")]
    public RegistryEntry UserRegistryEntry { get { return regEntry; } set { regEntry=value; } }
    [System.Xml.Serialization.XmlElement("sectionEntry")]
    public IniFileEntry UserIniEntry { get { return iniEntry; } set { iniEntry=value; } }
    
    private RegistryEntry regEntry;
    private IniFileEntry iniEntry;
	}
}
