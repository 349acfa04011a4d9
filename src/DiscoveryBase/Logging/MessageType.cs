/*
 * Type labels for messages, which LogManager prints before the message text.
 */
namespace IBM.StaticAnalyzer.DiscoveryBase.Logging
{
    public static class MessageType
    {
        public const string INFO = "INFO";
        public const string WARNING = "WARNING";
        public const string ERROR = "ERROR";
    }
}
