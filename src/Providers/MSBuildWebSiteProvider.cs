/*
 * Describes a web site that exists only as properties of the solution held by SolutionManager,
 * keyed by the site's GUID, so a solution must be initialized there before any member is called.
 * getOutput precompiles the site's physical folder into a temp folder named after the site and
 * returns its BIN subfolder. References and sources are always empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using IBM.StaticAnalyzer.DiscoveryBase;
using IBM.StaticAnalyzer.DiscoveryBase.Logging;
using IBM.StaticAnalyzer.DotNetDiscovery.Managers;
using Microsoft.Build.Evaluation;

namespace IBM.StaticAnalyzer.DotNetDiscovery.Providers
{
    internal class MSBuildWebSiteProvider : IProjectProvider
    {
        private string m_guid;

        public MSBuildWebSiteProvider(string guid)
        {
            m_guid = guid;
        }

        string IProjectProvider.getName()
        {
            return getName_();
        }

        string IProjectProvider.getOutput()
        {
            string output;
            Project solution = SolutionManager.Instance.Solution;
            string solutionFile = SolutionManager.Instance.SolutionFile;
            string physicalPath = solution.GetPropertyValue(DotNetDiscoveryConstants.PROJECT_UNDER + m_guid + DotNetDiscoveryConstants.UNDER_ASPNET_PHYSICAL);
            // The physical path read from the solution is joined to the solution directory;
            // Path.Combine returns it unchanged if it is already rooted.
            physicalPath = Path.Combine(Path.GetDirectoryName(solutionFile), physicalPath);

            string temp = Path.Combine(Path.GetTempPath(), getName_());
            // No project is passed to the precompile step, unlike the call for a web application
            // project.
            SABuildManager.Instance.precompileWebSite(physicalPath, temp, null);
            output = Path.Combine(temp, DotNetDiscoveryConstants.BIN);

            return output;
        }

        string IProjectProvider.getFrameworkVersion()
        {
            return SolutionManager.Instance.Solution.GetPropertyValue(DotNetDiscoveryConstants.TARGET_FRAMEWORK_VERSION);
        }

        List<string> IProjectProvider.getReferences()
        {
            return new List<string>();
        }

        string IProjectProvider.getSources()
        {
            return string.Empty;
        }

        bool IProjectProvider.isValidProject()
        {
            Guid parsed;
            return Guid.TryParse(m_guid, out parsed);
        }

        private string getName_()
        {
            string name = SolutionManager.Instance.Solution.GetPropertyValue(DotNetDiscoveryConstants.PROJECT_UNDER + m_guid + DotNetDiscoveryConstants.UNDER_ASPNET_VIRTUAL);
            if (!name.Equals(string.Empty))
            {
                // The virtual path loses all forward slashes, so "/Site" gives the temp folder
                // name "Site"; an empty virtual path falls back to the GUID.
                return name.Replace(DotNetDiscoveryConstants.FWDSLASH, string.Empty);
            }
            return m_guid;
        }
    }
}
