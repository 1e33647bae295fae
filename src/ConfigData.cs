/*
 * Parses an INI-style config file into sections and keys, and compares a parsed Target file with
 * its parsed Backup. The constructor reads each line once and keeps a current section that the key
 * lines after it join. Every section and key holds a back reference to its owner, so a key can
 * reach its file path. CompareWithBackup then sets the file, section and key flags by matching
 * names.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using static Elvovia.Setup.ClassLibraries.FileConfigParser.ConfigParsingException;

namespace Elvovia.Setup.ClassLibraries.FileConfigParser
{
  /// <summary>A parsed config file, with its compare flags against its Backup</summary>
  public class ConfigData
  {
    #region I_VAR

    public string strFileConfigFullPath;
    public string strFileConfigName;
    public string strFilePath;
    public List<ConfigSectionData> Sections = new List<ConfigSectionData>();
    /// <summary>
    /// These flags are set only by CompareWithBackup. When there is no Backup, the last three are
    /// not touched.
    /// </summary>
    public bool ConfigBkpNotPresent;
    public bool ConfigBkpNumberOfSectionsIsDifferent;
    public bool ConfigBkpNumberOfKeysIsDifferent;
    public bool ConfigBkpContentIsDifferent;

    #endregion // I_VAR

    #region I_INIT

    /// <summary>Reads and parses the config file; a broken one throws ConfigParsingException</summary>
    public ConfigData(string strFileConfig)
    {
      strFileConfigFullPath = Path.GetFullPath(strFileConfig);
      strFileConfigName = Path.GetFileName(strFileConfigFullPath);
      strFilePath = Path.GetDirectoryName(strFileConfigFullPath);
      // Section that the following key lines go into. It stays null until the first header, so a
      // key line before any header throws.
      ConfigSectionData csData = null;

      foreach (string strFileLine in File.ReadAllLines(strFileConfigFullPath))
      {
        // Trimming accepts indented lines and spaces around brackets and '='.
        string strLine = strFileLine.Trim();
        // The first '=' splits the line, so a value may hold '=': "x=1=2" gives key x and value
        // "1=2".
        int nPos = strLine.IndexOf('=');

        // Only whole lines are comments. A ';' after a value stays part of that value.
        if (strLine.Length == 0 || strLine.StartsWith(";") || strLine.StartsWith("#"))
        {
          continue;
        }
        if (strLine.StartsWith("[") && strLine.EndsWith("]"))
        {
          // The name is trimmed, so "[ s ]" and "[s]" are the same section and count as a
          // duplicate.
          string strSection = strLine.Substring(1, strLine.Length - 2).Trim();
          if (strSection.Length == 0)
          {
            throw new ConfigParsingException(string.Format("empty section name - Line: {0}", strLine), ConfigParsingExceptionType.EmptySectionName, strSection);
          }
          // Section names are compared case-sensitively, so "Main" and "main" are two sections.
          if (Sections.Exists(cs => cs.SectionName == strSection))
          {
            throw new ConfigParsingException(string.Format("duplicate section - Section: {0}", strSection), ConfigParsingExceptionType.DuplicateSection, strSection);
          }
          csData = new ConfigSectionData { SectionName = strSection, FileConfigRef = this };
          Sections.Add(csData);
          continue;
        }
        // -1 means there is no '=', and 0 means the key is empty, as in "=1". The whole line is
        // the error field.
        if (nPos <= 0)
        {
          throw new ConfigParsingException(string.Format("bad format - Line: {0}", strLine), ConfigParsingExceptionType.Format, strLine);
        }

        // The key is never empty, because the line is trimmed and nPos > 0.
        string strKey = strLine.Substring(0, nPos).Trim();
        if (csData == null)
        {
          throw new ConfigParsingException(string.Format("key without section - Key: {0}", strKey), ConfigParsingExceptionType.KeysWithoutSection, strKey);
        }
        if (csData.Keys.Exists(ck => ck.KeyName == strKey))
        {
          throw new ConfigParsingException(string.Format("duplicate key - Section: {0} Key: {1}", csData.SectionName, strKey), ConfigParsingExceptionType.DuplicateKey, strKey);
        }
        // "k=" gives an empty value.
        csData.Keys.Add(new ConfigKeyData { KeyName = strKey, Value = strLine.Substring(nPos + 1).Trim(), SectionRef = csData });
      }
    }

    #endregion // I_INIT

    #region I_COMPARE

    /// <summary>Sets the flags of this Target file, its sections and keys against cdBackup (null: no Backup file)</summary>
    public void CompareWithBackup(ConfigData cdBackup)
    {
      ConfigBkpNotPresent = cdBackup == null;
      if (ConfigBkpNotPresent)
      {
        return;
      }
      ConfigBkpNumberOfSectionsIsDifferent = Sections.Count != cdBackup.Sections.Count;
      // Only the totals are compared. With 4+1 Target keys against 3 Backup keys the flag is set,
      // but equal totals made of different keys leave it false.
      ConfigBkpNumberOfKeysIsDifferent = Sections.Sum(cs => cs.Keys.Count) != cdBackup.Sections.Sum(cs => cs.Keys.Count);

      foreach (ConfigSectionData csTarget in Sections)
      {
        // Matching is by name, not position. Sections and keys found only in the Backup set no
        // flag here.
        ConfigSectionData csBackup = cdBackup.Sections.Find(cs => cs.SectionName == csTarget.SectionName);
        csTarget.SectionBkpNotPresent = csBackup == null;
        if (csTarget.SectionBkpNotPresent)
        {
          continue;
        }
        foreach (ConfigKeyData ckTarget in csTarget.Keys)
        {
          ConfigKeyData ckBackup = csBackup.Keys.Find(ck => ck.KeyName == ckTarget.KeyName);
          ckTarget.KeyBkpNotPresent = ckBackup == null;
          if (ckTarget.KeyBkpNotPresent)
          {
            continue;
          }
          // ValueBkp is set only when the key exists in the Backup, and otherwise keeps its
          // earlier value.
          ckTarget.ValueBkp = ckBackup.Value;
          ckTarget.ValueBkpIsDifferent = ckTarget.Value != ckBackup.Value;
          // Because of |=, one differing key sets the file flag, and nothing in this method clears
          // it.
          ConfigBkpContentIsDifferent |= ckTarget.ValueBkpIsDifferent;
        }
      }
    }

    #endregion // I_COMPARE
  }
}
