/*
 * One discovered target: a name fixed at construction and a string property map that readers fill
 * in place and writers read.
 */
using System.Collections.Generic;

namespace IBM.StaticAnalyzer.DiscoveryBase
{
    public class TargetData
    {
        private string m_name;
        private Dictionary<string, string> m_properties = new Dictionary<string, string>();

        public TargetData(string name)
        {
            m_name = name;
        }

        public string Name { get { return m_name; } }

        public Dictionary<string, string> Properties { get { return m_properties; } }
    }
}
