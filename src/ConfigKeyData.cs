/*
 * Holds one parsed key and its Backup compare results, and can rewrite that key's line in a config
 * file on disk. The write rescans the file text instead of relying on parsed positions, tracking
 * the current section header as it goes. It changes only the first line matching the section and
 * key, and only if that line still holds the expected old value.
 */
using System.Collections.Generic;
using System.IO;

namespace Elvovia.Setup.ClassLibraries.FileConfigParser
{
  /// <summary>A key=value line of a config section</summary>
  public class ConfigKeyData
  {
    public string KeyName;
    public string Value;
    public string ValueBkp;
    public bool KeyBkpNotPresent;
    public bool ValueBkpIsDifferent;
    public ConfigSectionData SectionRef;

    #region I_WRITE

    /// <summary>Writes KeyName=strValue in section csData of the file, only where its value there is still strOldValue</summary>
    public bool ConfigWriteValueStringEx(string strFileConfigFullPath, ConfigSectionData csData, string strValue, string strOldValue, string strComment)
    {
      List<string> ListLines = new List<string>(File.ReadAllLines(strFileConfigFullPath));
      string strSection = null;

      for (int nLine = 0; nLine < ListLines.Count; nLine++)
      {
        string strLine = ListLines[nLine].Trim();
        int nPos = strLine.IndexOf('=');

        if (strLine.StartsWith("[") && strLine.EndsWith("]"))
        {
          strSection = strLine.Substring(1, strLine.Length - 2).Trim();
        }
        else if (strSection == csData.SectionName && nPos > 0 && strLine.Substring(0, nPos).Trim() == KeyName)
        {
          // Returns false without writing if the file's value no longer equals strOldValue, for
          // example because it was edited since the compare.
          if (strLine.Substring(nPos + 1).Trim() != strOldValue)
          {
            return false;
          }
          // The rewritten line loses its original indentation and spacing around '='.
          ListLines[nLine] = KeyName + "=" + strValue;
          if (!string.IsNullOrEmpty(strComment))
          {
            // Inserting at nLine puts the comment line directly above the rewritten key.
            ListLines.Insert(nLine, ";" + strComment);
          }
          File.WriteAllLines(strFileConfigFullPath, ListLines);
          Value = strValue;
          return true;
        }
      }

      // Reached when the section or key is not in the file, and nothing is written.
      return false;
    }

    #endregion // I_WRITE
  }
}
