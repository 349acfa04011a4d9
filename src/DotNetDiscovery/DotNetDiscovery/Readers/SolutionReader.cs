/*
 * Reads every project and web site of a solution through the factory and stamps the solution's
 * Visual Studio version on the targets that lack one.
 */
using System.Collections.Generic;
using IBM.StaticAnalyzer.DiscoveryBase;

namespace IBM.StaticAnalyzer.DotNetDiscovery.Readers
{
    public class SolutionReader : IReader
    {
        private ISolutionProvider m_provider;
        private IReaderFactory m_factory;

        public SolutionReader(ISolutionProvider provider, IReaderFactory factory)
        {
            m_provider = provider;
            m_factory = factory;
        }

        List<TargetData> IReader.read()
        {
            List<TargetData> targets = new List<TargetData>();
            List<string> items = m_provider.getProjects();
            // Web sites are appended to the list the provider returned, so they are read after all
            // projects.
            items.AddRange(m_provider.getWebSites());
            foreach (string item in items)
            {
                IReader reader = m_factory.getReader(item);
                // Items the factory gives no reader for are skipped.
                if (reader != null) { targets.AddRange(reader.read()); }
            }

            string version = m_provider.getVersion();
            foreach (TargetData target in targets)
            {
                // TryAdd keeps a version a reader already set.
                target.Properties.TryAdd(DotNetDiscoveryConstants.VS_VERSION_PROP, version);
            }
            return targets;
        }
    }
}
