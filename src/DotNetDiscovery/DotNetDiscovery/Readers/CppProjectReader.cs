/*
 * Adds a C++ project's build settings to the common project properties that ProjectReader gathers.
 */
using IBM.StaticAnalyzer.DiscoveryBase;

namespace IBM.StaticAnalyzer.DotNetDiscovery.Readers
{
    public class CppProjectReader : ProjectReader
    {
        private ICppProjectProvider m_provider;

        public CppProjectReader(ICppProjectProvider provider)
            : base(provider)
        {
            m_provider = provider;
        }

        /// <summary>
        /// Runs from ProjectReader.read after the common properties, only for valid projects;
        /// setting VS_VERSION_PROP here keeps SolutionReader from replacing it with the solution's
        /// version.
        /// </summary>
        protected override void addProperties(TargetData target)
        {
            target.Properties[DotNetDiscoveryConstants.PROJECT_FILE_PROP] = m_provider.getProjectFile();
            target.Properties[DotNetDiscoveryConstants.OPTIONS_PROP] = m_provider.getCompilerOptions();
            target.Properties[DotNetDiscoveryConstants.MACROS_PROP] = m_provider.getMacros();
            target.Properties[DotNetDiscoveryConstants.INCLUDES_PROP] = m_provider.getIncludePaths();
            // True becomes true and False becomes false.
            target.Properties[DotNetDiscoveryConstants.MANAGED_PROP] = m_provider.isManaged().ToString().ToLower();
            target.Properties[DotNetDiscoveryConstants.VS_VERSION_PROP] = m_provider.getVisualStudioVersion();
        }
    }
}
