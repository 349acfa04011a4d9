/*
 * Turns one project provider into at most one target holding its name, output, framework,
 * references and sources, with a hook for subclasses to add more.
 */
using System.Collections.Generic;
using IBM.StaticAnalyzer.DiscoveryBase;

namespace IBM.StaticAnalyzer.DotNetDiscovery.Readers
{
    public class ProjectReader : IReader
    {
        private IProjectProvider m_provider;

        public ProjectReader(IProjectProvider provider)
        {
            m_provider = provider;
        }

        List<TargetData> IReader.read()
        {
            List<TargetData> targets = new List<TargetData>();
            // An invalid project gives an empty list, and no other getter of the provider is
            // called for it.
            if (m_provider.isValidProject())
            {
                TargetData target = new TargetData(m_provider.getName());
                target.Properties[DotNetDiscoveryConstants.OUTPUT_PROP] = m_provider.getOutput(); //builds the project, so it comes first
                target.Properties[DotNetDiscoveryConstants.FRAMEWORK_PROP] = m_provider.getFrameworkVersion();
                target.Properties[DotNetDiscoveryConstants.REFERENCES_PROP] = DotNetUtils.convertToString(m_provider.getReferences());
                target.Properties[DotNetDiscoveryConstants.SOURCES_PROP] = m_provider.getSources();
                // Subclass properties come last, so a key set there would overwrite a common one.
                addProperties(target);
                targets.Add(target);
            }
            return targets;
        }

        /// <summary>
        /// Plain projects add nothing.
        /// </summary>
        protected virtual void addProperties(TargetData target)
        {
        }
    }
}
