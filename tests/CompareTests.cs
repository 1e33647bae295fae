/*
 * xUnit tests of the directory compare, its text report and the copy of Backup values into Target
 * files. xUnit creates a fresh instance for each test, so the constructor builds new temp Target
 * and Backup folders each time. Target holds a.ini, b.ini and an unparsable bad.ini, and Backup
 * holds a.ini and c.ini. GUI and log events are collected in lists so tests can check the order
 * and text of notifications.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;
using static Elvovia.Setup.ClassLibraries.FileConfigParser.FileConfigParserNotifyGuiEventArgs;

namespace Elvovia.Setup.ClassLibraries.FileConfigParser.Tests
{
  public class CompareTests
  {
    /// <summary>
    /// In [s], k and m differ from the Backup (1 against 9), same is equal and onlyT is missing
    /// there. Section [t] is missing from the Backup.
    /// </summary>
    const string strTargetText = "; note\n[s]\nk=1\nm=1\nsame=x\nonlyT=2\n[t]\nz=1\n";
    string strTarget = Directory.CreateTempSubdirectory().FullName;
    string strBackup = Directory.CreateTempSubdirectory().FullName;
    FileConfigDataCompareResults fcResults = new FileConfigDataCompareResults();
    List<FileConfigParserNotifyGuiEventArgs> ListGui = new List<FileConfigParserNotifyGuiEventArgs>();
    List<string> ListLog = new List<string>();

    public CompareTests()
    {
      ConfigDataTests.WriteFile(strTargetText, strTarget);
      // One section with 3 keys against 2 sections with 5 keys, so both count flags are set.
      ConfigDataTests.WriteFile("[s]\nk=9\nm=9\nsame=x\n", strBackup);
      ConfigDataTests.WriteFile("[s]\nk=1\n", strTarget, "b.ini");
      // "junk" has no '=' and no header, so parsing it throws a Format error.
      ConfigDataTests.WriteFile("junk\n", strTarget, "bad.ini");
      ConfigDataTests.WriteFile("[s]\nk=1\n", strBackup, "c.ini");
      fcResults.NotifyGuiEvent += (sender, a) => ListGui.Add(a);
      fcResults.NotifyLogEvent += (sender, a) => ListLog.Add(a.StatusMessage);
    }

    [Fact]
    public void CompareSetsListsAndFlags()
    {
      Assert.True(fcResults.CompareTargetDirDataWithBackupDirData(strTarget, strBackup));

      // The test expects Target files in name order, with bad.ini kept out of the parsed list.
      Assert.Equal(new[] { "a.ini", "b.ini" }, fcResults.ListFileTargetDirectory.ConvertAll(cd => cd.strFileConfigName));
      Assert.Equal(new[] { Path.Combine(strTarget, "bad.ini") }, fcResults.ListFileTargetBadConfigFormat);
      Assert.Equal(2, fcResults.ListFileBackupDirectory.Count);
      Assert.Equal("c.ini", Assert.Single(fcResults.ListFileOnlyInBackupDirectory).strFileConfigName);
      ConfigData cdA = fcResults.ListFileTargetDirectory[0];
      Assert.False(cdA.ConfigBkpNotPresent);
      Assert.True(cdA.ConfigBkpNumberOfSectionsIsDifferent && cdA.ConfigBkpNumberOfKeysIsDifferent && cdA.ConfigBkpContentIsDifferent);
      Assert.True(fcResults.ListFileTargetDirectory[1].ConfigBkpNotPresent);
      // Keys keep file order: k, m, same, onlyT.
      List<ConfigKeyData> ListKeys = cdA.Sections[0].Keys;
      Assert.Equal("9", ListKeys[0].ValueBkp);
      Assert.True(ListKeys[0].ValueBkpIsDifferent);
      Assert.False(ListKeys[2].ValueBkpIsDifferent);
      Assert.True(ListKeys[3].KeyBkpNotPresent);
      Assert.True(cdA.Sections[1].SectionBkpNotPresent);
      // The test expects exactly two GUI events: a Warning for bad.ini, then an Info.
      Assert.Equal(new[] { enumActionStatus.Warning, enumActionStatus.Info }, ListGui.ConvertAll(a => a.enStatus));
      Assert.StartsWith("Parsing Error: ", ListGui[0].StatusMessage);
    }

    [Fact]
    public void CompareOfMissingDirectoryFails()
    {
      // The test expects a Backup directory that does not exist to make the compare return false
      // and end with an Error event and a "###ERROR: " log line.
      Assert.False(fcResults.CompareTargetDirDataWithBackupDirData(strTarget, Path.Combine(strBackup, "none")));

      Assert.Equal(enumActionStatus.Error, ListGui[^1].enStatus);
      Assert.StartsWith("###ERROR: ", ListLog[^1]);
    }

    [Fact]
    public void ReportHoldsDirectoriesAndCounts()
    {
      fcResults.CompareTargetDirDataWithBackupDirData(strTarget, strBackup);

      string strInfo = fcResults.GetStringInfo();

      Assert.Contains("Target Config Directory: " + strTarget, strInfo);
      Assert.Contains("Backup Config Directory: " + strBackup, strInfo);
      Assert.Contains("Target Directory Number of Config Files: 2", strInfo);
      Assert.Contains("Target Directory Number of Bad Format Config Files: 1", strInfo);
      Assert.Contains("Backup Directory Number of Config Files: 2", strInfo);
      Assert.Contains("Backup Directory Number of Bad Format Config Files: 0", strInfo);
    }

    [Fact]
    public void CopyWritesBackupValuesNotChangedSinceCompare()
    {
      fcResults.CompareTargetDirDataWithBackupDirData(strTarget, strBackup);
      string strFile = Path.Combine(strTarget, "a.ini");
      // m is changed on disk after the compare, so its old value 1 no longer matches and only k
      // should be rewritten.
      File.WriteAllText(strFile, strTargetText.Replace("m=1", "m=5"));

      Assert.True(fcResults.CopyBackupDirDataToTargetDirData());

      // ReadAllLines joined with "\n" plus a final "\n" rebuilds the written text. This shows that
      // "; note" and m=5 survive and that no comment line was added above k.
      Assert.Equal(strTargetText.Replace("k=1", "k=9").Replace("m=1", "m=5"), string.Join("\n", File.ReadAllLines(strFile)) + "\n");
      // m is absent from the list because its write was refused.
      ConfigKeyData ckK = Assert.Single(fcResults.ListKeyTargetModifiedWithCopyBackupDirDataToTargetDirData);
      Assert.Equal("k", ckK.KeyName);
      Assert.Equal("9", ckK.Value);
      Assert.Contains("1) Section: s Key: k Backup value: 9 Target value: 1", ListLog);
    }
  }
}
