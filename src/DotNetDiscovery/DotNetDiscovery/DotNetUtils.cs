/*
 * Holds the process-wide debug flag that Program sets from -debug, and joins lists into
 * semicolon-separated text.
 */
using System.Collections.Generic;

namespace IBM.StaticAnalyzer.DotNetDiscovery
{
    public static class DotNetUtils
    {
        private const string SEPARATOR = ";";

        private static bool m_debug = false;

        public static void setDebug(bool debug)
        {
            m_debug = debug;
        }

        public static bool isDebug()
        {
            return m_debug;
        }

        public static string convertToString(List<string> list)
        {
            // An empty list gives an empty string.
            return string.Join(SEPARATOR, list);
        }
    }
}
