using System.Collections.Generic;

namespace Elvovia.Setup.ClassLibraries.FileConfigParser
{
  /// <summary>A [section] of a config file and its keys</summary>
  public class ConfigSectionData
  {
    public string SectionName;
    public List<ConfigKeyData> Keys = new List<ConfigKeyData>();
    public bool SectionBkpNotPresent;
    public ConfigData FileConfigRef;
  }
}
