/*
 * Pairs a status message with a severity level, both set by the constructor and changeable
 * afterwards through the property and public field.
 */
using System;

namespace Elvovia.Setup.ClassLibraries.FileConfigParser
{
    /// <summary>
    /// defines the GUI EventArgs class
    /// </summary>
    public class FileConfigParserNotifyGuiEventArgs
    {
        /// <summary>
        /// Current Statue
        /// </summary>
        public string StatusMessage
        {
            set
            {
                _StatusMessage = value;
            }
            get
            {
                return _StatusMessage;
            }
        }
        /// <summary>
        /// Info takes 0, so a default-valued enumActionStatus reads as Info, not Normal.
        /// </summary>
        public enum enumActionStatus
        {
            Info = 0,
            Normal,
            Warning,
            Error
        }
        public enumActionStatus enStatus = enumActionStatus.Normal;
        private string _StatusMessage = string.Empty;
        /// <summary>
        /// The constructor stores strMsg as given, so a null message replaces the empty-string
        /// initializer.
        /// </summary>
        public FileConfigParserNotifyGuiEventArgs(string strMsg, enumActionStatus status)
        {
            StatusMessage = strMsg;
            enStatus = status;
        }
    }
}
