namespace Elvovia.Setup.ClassLibraries.FileConfigParser
{
  /// <summary>
  /// Notify Event Handler
  /// </summary>
  /// <param name="sender"></param>
  /// <param name="a"></param>
  public delegate void FileConfigParserNotifyGuiEventHandler(object sender, FileConfigParserNotifyGuiEventArgs a);
}
