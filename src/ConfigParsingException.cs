/*
 * Exception for configuration parsing failures, carrying a failure category and the name of the
 * offending field; both constructors prefix the message with "Parsing Error: ".
 */
using System;

namespace Elvovia.Setup.ClassLibraries.FileConfigParser
{
    public class ConfigParsingException : Exception
    {
        /// <summary>
        /// Numbering starts at 1, so an unset exType holds 0, which matches no named category.
        /// </summary>
        public enum ConfigParsingExceptionType { DuplicateKey = 1, DuplicateSection, Format, EmptySectionName, KeysWithoutSection };
        public ConfigParsingExceptionType exType;
        public string fieldError;
        public ConfigParsingException( string msg, ConfigParsingExceptionType type, string field ) : base( "Parsing Error: " + msg )
        {
            exType = type;
            fieldError = field;
        }
        public ConfigParsingException( string msg, ConfigParsingExceptionType type, string field, Exception innerException ) : base( "Parsing Error: " + msg, innerException )
        {
            exType = type;
            fieldError = field;
        }
    }
}
