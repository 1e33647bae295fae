/*
 * Tests the config parser. A valid file must yield its sections, keys, values and back references
 * in file order. Each kind of broken file must throw ConfigParsingException with its type and
 * offending field. WriteFile also lays out the temp directories for CompareTests.
 */
using System.IO;
using Xunit;
using static Elvovia.Setup.ClassLibraries.FileConfigParser.ConfigParsingException;

namespace Elvovia.Setup.ClassLibraries.FileConfigParser.Tests
{
  public class ConfigDataTests
  {
    /// <summary>Writes strText to a new file in a new temp folder</summary>
    public static string WriteFile(string strText, string strDir = null, string strName = "a.ini")
    {
      // Without a directory, each call makes a new temp folder so tests do not share files.
      // CreateDirectory does nothing when the folder already exists.
      strDir = strDir ?? Directory.CreateTempSubdirectory().FullName;
      Directory.CreateDirectory(strDir);
      string strFile = Path.Combine(strDir, strName);
      File.WriteAllText(strFile, strText);
      return strFile;
    }

    [Fact]
    public void ParsesSectionsAndKeysInFileOrder()
    {
      // Covers skipped comment and blank lines, a trimmed header, a trimmed key and value where "A
      // B" keeps its inner space, and a value containing '='.
      string strFile = WriteFile("; comment\n\n[ Main ]\n  Name = A B \n[Other]\nx=1=2\n");

      ConfigData cdData = new ConfigData(strFile);

      Assert.Equal("a.ini", cdData.strFileConfigName);
      Assert.Equal(Path.GetDirectoryName(strFile), cdData.strFilePath);
      Assert.Equal(strFile, cdData.strFileConfigFullPath);
      Assert.Equal(new[] { "Main", "Other" }, cdData.Sections.ConvertAll(cs => cs.SectionName));
      ConfigKeyData ckName = cdData.Sections[0].Keys[0];
      Assert.Equal("Name", ckName.KeyName);
      Assert.Equal("A B", ckName.Value);
      Assert.Equal("1=2", cdData.Sections[1].Keys[0].Value);
      Assert.Same(cdData, ckName.SectionRef.FileConfigRef);
      Assert.Same(cdData.Sections[1], cdData.Sections[1].Keys[0].SectionRef);
    }

    [Theory]
    [InlineData("[s]\nk=1\nk=2", ConfigParsingExceptionType.DuplicateKey, "k")]
    [InlineData("[s]\n[ s ]", ConfigParsingExceptionType.DuplicateSection, "s")]
    [InlineData("[s]\n=1", ConfigParsingExceptionType.Format, "=1")]
    [InlineData("[ ]", ConfigParsingExceptionType.EmptySectionName, "")]
    [InlineData("k=1\n[s]", ConfigParsingExceptionType.KeysWithoutSection, "k")]
    public void BrokenFileThrowsItsType(string strText, ConfigParsingExceptionType exType, string strField)
    {
      ConfigParsingException ex = Assert.Throws<ConfigParsingException>(() => new ConfigData(WriteFile(strText)));

      Assert.Equal(exType, ex.exType);
      Assert.Equal(strField, ex.fieldError);
    }
  }
}
