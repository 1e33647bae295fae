/*
 * Command-line example that needs exactly two arguments, a target and a backup directory, and
 * returns exit code 1 otherwise. It compares their config files, prints the report, copies backup
 * values into the target files and lists each key the copy changed. Log and GUI events are echoed
 * to the console.
 */
using System;
using Elvovia.Setup.ClassLibraries.FileConfigParser;

if (args.Length != 2)
{
  Console.WriteLine("Usage: dotnet run --project example -- TARGET_DIR BACKUP_DIR");
  return 1;
}

FileConfigDataCompareResults fcResults = new FileConfigDataCompareResults();
fcResults.NotifyLogEvent += (sender, a) => Console.WriteLine("Log: " + a.StatusMessage);
fcResults.NotifyGuiEvent += (sender, a) => Console.WriteLine("Gui {0}: {1}", a.enStatus, a.StatusMessage);

fcResults.CompareTargetDirDataWithBackupDirData(args[0], args[1]);
Console.Write(fcResults.GetStringInfo());
Console.WriteLine("Copy result: {0}", fcResults.CopyBackupDirDataToTargetDirData());
// The list holds the keys that the copy on the line above rewrote, and each Value printed is the
// new one.
foreach (ConfigKeyData ckTarget in fcResults.ListKeyTargetModifiedWithCopyBackupDirDataToTargetDirData)
{
  Console.WriteLine("File: {0} Section: {1} Key: {2} New value: {3}", ckTarget.SectionRef.FileConfigRef.strFileConfigFullPath, ckTarget.SectionRef.SectionName, ckTarget.KeyName, ckTarget.Value);
}
return 0;
