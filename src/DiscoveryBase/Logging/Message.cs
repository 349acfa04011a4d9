/*
 * Holds a type string and a text string, both set once by the constructor and then only read
 * through getters.
 */
namespace IBM.StaticAnalyzer.DiscoveryBase.Logging
{
    public class Message
    {
        private string m_type;
        private string m_text;

        public Message(string type, string text)
        {
            m_type = type;
            m_text = text;
        }

        public string Type { get { return m_type; } }

        public string Text { get { return m_text; } }
    }
}
