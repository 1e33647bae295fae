namespace Elvovia.Setup.ClassLibraries.FileConfigParser
{
  /// <summary>Log message event args: status Info, message in StatusMessage</summary>
  public class NotifyConfigLogEventArgs : FileConfigParserNotifyGuiEventArgs
  {
    public NotifyConfigLogEventArgs(string strLog) : base(strLog, enumActionStatus.Info)
    {
    }
  }
}
