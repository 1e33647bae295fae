/*
 * Compares a target directory of config files with a backup directory, then copies differing
 * backup values into the target files. CompareTargetDirDataWithBackupDirData must run first. It
 * stores both paths and parses every file of each directory into ConfigData lists, recording
 * unparsable files by full path. It then has each target file compare itself with the backup file
 * of the same name and collects the files found only in the backup.
 * CopyBackupDirDataToTargetDirData reads the flags that comparison left on files, sections and
 * keys, writes backup values over differing target values and records each changed key. Progress
 * goes out through Log and FireNotifyGui, and both do nothing when no handler is attached.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Elvovia.Setup.ClassLibraries.FileConfigParser
{
  /// <summary>
  /// Notify Log event handler
  /// </summary>
  /// <param name="sender"></param>
  /// <param name="a"></param>
  public delegate void NotifyConfigLogEventHandler(object sender, NotifyConfigLogEventArgs a);

  /// <summary>
  /// Data preset to Compare two config file directory: Target and Backup
  /// </summary>
  public class FileConfigDataCompareResults
  {
    /// <summary>
    /// Raised by Log through FireNotifyLogString with the message wrapped in
    /// NotifyConfigLogEventArgs.
    /// </summary>
    public event NotifyConfigLogEventHandler NotifyLogEvent;
    public event FileConfigParserNotifyGuiEventHandler NotifyGuiEvent;

    #region I_VAR

    /// <summary>
    /// Empty until CompareTargetDirDataWithBackupDirData stores its arguments here.
    /// </summary>
    public string strTargetDirectory;
    public string strBackupDirectory;
    /// <summary>
    /// Filled by ReadConfigDir in ordinal file name order and never cleared, so a second compare on
    /// the same instance appends a second set of entries.
    /// </summary>
    public List<ConfigData> ListFileTargetDirectory;
    public List<ConfigData> ListFileBackupDirectory;
    /// <summary>
    /// Assigned only after both directories are read without error, so it stays null if reading
    /// throws.
    /// </summary>
    public List<ConfigData> ListFileOnlyInBackupDirectory;
    public List<string> ListFileTargetBadConfigFormat;
    public List<string> ListFileBackupBadConfigFormat;
    /// <summary>
    /// Filled by CopyBackupDirDataToTargetDirData with each key whose target file write reported a
    /// change; never cleared.
    /// </summary>
    public List<ConfigKeyData> ListKeyTargetModifiedWithCopyBackupDirDataToTargetDirData;

    #endregion // I_VAR

    #region I_INIT

    /// <summary>
    /// FileConfigDataCompareResults
    /// </summary>
    public FileConfigDataCompareResults()
    {
      strTargetDirectory = string.Empty;
      strBackupDirectory = string.Empty;
      ListFileTargetDirectory = new List<ConfigData>();
      ListFileBackupDirectory = new List<ConfigData>();
      // Left null here; GetStringInfo does not read it, so the summary works before any compare.
      ListFileOnlyInBackupDirectory = null;
      ListFileTargetBadConfigFormat = new List<string>();
      ListFileBackupBadConfigFormat = new List<string>();
      ListKeyTargetModifiedWithCopyBackupDirDataToTargetDirData = new List<ConfigKeyData>();
    }

    #endregion // I_INIT

    #region I_LOG

    /// <summary>
    /// Notifies a log message produced during the config file compare processing
    /// </summary>
    /// <param name="strLog"></param>
    public void Log(string strLog)
    {
      FireNotifyLogString(strLog);
    }

    /// <summary>
    /// GetStringInfo
    /// </summary>
    /// <returns></returns>
    public string GetStringInfo()
    {
      StringBuilder strBuildText = new StringBuilder();

      strBuildText.AppendLine("Config Files Comparing information" + Environment.NewLine);
      strBuildText.AppendLine("----------------------------------------");
      strBuildText.AppendLine(string.Format("Target Config Directory: {0}", strTargetDirectory));
      strBuildText.AppendLine(string.Format("Backup Config Directory: {0}", strBackupDirectory));
      // Counts include everything accumulated across repeated compares on this instance.
      strBuildText.AppendLine(string.Format("Target Directory Number of Config Files: {0}", ListFileTargetDirectory.Count()));
      strBuildText.AppendLine(string.Format("Target Directory Number of Bad Format Config Files: {0}", ListFileTargetBadConfigFormat.Count()));
      strBuildText.AppendLine(string.Format("Backup Directory Number of Config Files: {0}", ListFileBackupDirectory.Count()));
      strBuildText.AppendLine(string.Format("Backup Directory Number of Bad Format Config Files: {0}", ListFileBackupBadConfigFormat.Count()));
      strBuildText.AppendLine("----------------------------------------");

      return strBuildText.ToString();
    }

    #endregion // I_LOG

    #region I_NOTIFY_GUI

    /// <summary>
    /// FireNotifyLogString
    /// </summary>
    /// <param name="strLog"></param>
    public void FireNotifyLogString(string strLog)
    {
      // The null check makes logging a no-op when there is no subscriber, instead of throwing
      // NullReferenceException.
      if (NotifyLogEvent != null)
      {
        NotifyConfigLogEventArgs a = new NotifyConfigLogEventArgs(strLog);
        this.NotifyLogEvent(this, a);
      }
    }

    /// <summary>
    /// FireNotifyGui
    /// </summary>
    /// <param name="strMsg"></param>
    /// <param name="status"></param>
    public void FireNotifyGui(string strMsg, FileConfigParserNotifyGuiEventArgs.enumActionStatus status)
    {
      if (NotifyGuiEvent != null)
      {
        FileConfigParserNotifyGuiEventArgs a = new FileConfigParserNotifyGuiEventArgs(strMsg, status);
        this.NotifyGuiEvent(this, a);
      }
    }

    #endregion // I_NOTIFY_GUI

    #region I_CONFIG_TOOLS

    /// <summary>
    /// CompareTargetDirDataWithBackupDirData
    /// </summary>
    /// <returns></returns>
    public bool CompareTargetDirDataWithBackupDirData(string strTargetDir, string strBackupDir)
    {
      strTargetDirectory = strTargetDir;
      strBackupDirectory = strBackupDir;

      Log("Compare Target and Backup directory");

      try
      {
        // The target is read first; if it throws, for example because Directory.GetFiles cannot
        // find the directory, the backup is never read, and target entries added so far stay in
        // the lists.
        ReadConfigDir(strTargetDir, ListFileTargetDirectory, ListFileTargetBadConfigFormat);
        ReadConfigDir(strBackupDir, ListFileBackupDirectory, ListFileBackupBadConfigFormat);
      }
      catch (Exception ex)
      {
        Log(string.Format("###ERROR: reading config directory - Error Details: {0}", ex.Message));
        FireNotifyGui(ex.Message, FileConfigParserNotifyGuiEventArgs.enumActionStatus.Error);
        return false;
      }

      foreach (ConfigData cdTarget in ListFileTargetDirectory)
      {
        // Matching uses exact ordinal equality on file names, so "App.ini" and "app.ini" do not
        // pair; when no backup matches, Find passes null to CompareWithBackup.
        cdTarget.CompareWithBackup(ListFileBackupDirectory.Find(cd => cd.strFileConfigName == cdTarget.strFileConfigName));
      }
      // Example: target {a.ini, b.ini} and backup {b.ini, c.ini} give {c.ini}.
      ListFileOnlyInBackupDirectory = ListFileBackupDirectory.FindAll(cdBackup => !ListFileTargetDirectory.Exists(cd => cd.strFileConfigName == cdBackup.strFileConfigName));

      FireNotifyGui("Compare of Target and Backup directory done", FileConfigParserNotifyGuiEventArgs.enumActionStatus.Info);
      return true;
    }

    /// <summary>
    /// Parses every file of strDir by name order into ListConfig, or its full path into ListBadConfig
    /// </summary>
    private void ReadConfigDir(string strDir, List<ConfigData> ListConfig, List<string> ListBadConfig)
    {
      // Ordinal ordering fixes the processing order regardless of how the file system enumerates
      // entries; uppercase sorts before lowercase, so "B.ini" precedes "a.ini".
      foreach (string strFile in Directory.GetFiles(strDir).OrderBy(f => f, StringComparer.Ordinal))
      {
        try
        {
          // Only ConfigParsingException marks a file as badly formatted; any other exception stops
          // the loop and propagates to the caller's catch.
          ListConfig.Add(new ConfigData(strFile));
        }
        catch (ConfigParsingException ex)
        {
          // GetFiles returns paths relative to strDir when strDir is relative, so the path is made
          // absolute before it is recorded.
          string strFullPath = Path.GetFullPath(strFile);
          ListBadConfig.Add(strFullPath);
          Log(string.Format("Config file has a bad format - Path: {0} - Error Details: {1}", strFullPath, ex.Message));
          FireNotifyGui(ex.Message, FileConfigParserNotifyGuiEventArgs.enumActionStatus.Warning);
        }
      }
    }

    /// <summary>
    /// CopyBackupDirDataToTargetDirData
    /// </summary>
    /// <returns></returns>
    public bool CopyBackupDirDataToTargetDirData()
    {
      bool bResult = true;

      Log("Compare Backup and Target directory");

      try
      {
        int nCount;
        bool bIsValueModified;
        
        // Relies on the flags set by a prior compare; with no compare, the list is empty and the
        // method returns true without writing anything.
        foreach (ConfigData cdTarget in ListFileTargetDirectory)
        {
          if (cdTarget.ConfigBkpNotPresent)
          {
            Log(string.Format("Config file in backup directory not found - Path Target: {0}", cdTarget.strFileConfigFullPath));
            continue;
          }          
          // Section and key count differences are only logged; copying still proceeds key by key
          // for keys present in both files.
          if (cdTarget.ConfigBkpNumberOfSectionsIsDifferent)
          {
            Log(string.Format("Config file in backup directory has a sections number different - Path: {0}", cdTarget.strFileConfigFullPath));
          }
          if (cdTarget.ConfigBkpNumberOfKeysIsDifferent)
          {
            Log(string.Format("Config file in backup directory has a keys number different - Path: {0}", cdTarget.strFileConfigFullPath));
          }
          if (cdTarget.ConfigBkpContentIsDifferent)
          {
            Log(string.Format("Config file in backup directory has different values - Path: {0}", cdTarget.strFileConfigFullPath));

            #region I_COMPARE_CD_CONTENT

            // Numbers the differing keys within this file only; the count restarts at 1 for the
            // next file.
            nCount = 0;

            foreach (ConfigSectionData csTarget in cdTarget.Sections)
            {
              // Sections absent from the backup have nothing to copy, so their target keys are
              // left untouched.
              if (csTarget.SectionBkpNotPresent)
              {
                continue;
              }

              foreach (ConfigKeyData ckTarget in csTarget.Keys)
              {
                if (ckTarget.KeyBkpNotPresent) 
                {
                  continue;
                }
                if (ckTarget.ValueBkpIsDifferent)
                {
                  nCount += 1;
                  Log(string.Format("{0}) Section: {1} Key: {2} Backup value: {3} Target value: {4}", 
                    nCount, 
                    csTarget.SectionName,
                    ckTarget.KeyName, 
                    ckTarget.ValueBkp, 
                    ckTarget.Value));

                  // Writes the backup value into the target file on disk, passing the current
                  // target value alongside it; only a true result counts as a modification.
                  bIsValueModified = ckTarget.ConfigWriteValueStringEx(
                      cdTarget.strFileConfigFullPath, 
                      csTarget, 
                      ckTarget.ValueBkp, 
                      ckTarget.Value, 
                      string.Empty);

                  if (bIsValueModified)
                  {
                    // Stamps the target file's path, name and directory onto the key's section
                    // file reference, so each recorded key identifies the target file that was
                    // written.
                    var sd = ckTarget.SectionRef;
                    sd.FileConfigRef.strFileConfigFullPath = cdTarget.strFileConfigFullPath;
                    sd.FileConfigRef.strFileConfigName = cdTarget.strFileConfigName;
                    sd.FileConfigRef.strFilePath = cdTarget.strFilePath;

                    ListKeyTargetModifiedWithCopyBackupDirDataToTargetDirData.Add(ckTarget);
                  }
                }
              }
            }

            #endregion // I_COMPARE_CD_CONTENT
          }
        }
      }
      catch (Exception ex)
      {
        // An exception abandons the remaining files, but values already written stay written and
        // stay listed.
        bResult = false;
        Log(string.Format("###ERROR: copying backup config data - Error Details: {0}", ex.Message));
      }

      return bResult;
    }
    #endregion // I_CONFIG_TOOLS
  }
}
