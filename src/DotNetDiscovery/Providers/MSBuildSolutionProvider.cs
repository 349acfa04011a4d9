/*
 * Exposes the projects, web sites and version of a solution loaded through the SolutionManager
 * singleton. The constructor initializes that singleton, so the solution it holds is the shared
 * one that MSBuildWebSiteProvider later reads. Project paths are resolved against the solution
 * directory. Web sites are reported as the GUID found in their property names.
 */
using System.Collections.Generic;
using IBM.StaticAnalyzer.DiscoveryBase;
using IBM.StaticAnalyzer.DotNetDiscovery.Managers;
using Microsoft.Build.Evaluation;
using System.IO;

namespace IBM.StaticAnalyzer.DotNetDiscovery.Providers
{
    class MSBuildSolutionProvider : ISolutionProvider
    {
        private string m_solution_file;
        private Project m_solution;

        public MSBuildSolutionProvider(string solution)
        {
            m_solution_file = solution;
            SolutionManager.Instance.initialize(solution);
            m_solution = SolutionManager.Instance.Solution;           
        }

        List<string> ISolutionProvider.getProjects()
        {
            List<string> projects = new List<string>();
            foreach (ProjectItem item in m_solution.GetItems(DotNetDiscoveryConstants.SOLUTION_PROJECTS))
            {
                projects.Add(getProjectPath(item));
            }
            return projects;
        }

        List<string> ISolutionProvider.getWebSites()
        {
            List<string> sites = new List<string>();
            foreach (ProjectProperty p in m_solution.Properties)
            {
                if (p.Name.EndsWith(DotNetDiscoveryConstants.ASP_NET_TARGET_PATH))
                {
                    sites.Add(getGuid(p.Name));
                }
            }
            return sites;
        }

        string ISolutionProvider.getVersion()
        {
            return m_solution.GetPropertyValue(DotNetDiscoveryConstants.VS_VERSION);
        } 

        private string getProjectPath(ProjectItem item)
        {
            string path = item.EvaluatedInclude;
            if (!Path.IsPathRooted(path))
            {
                // Relative entries are combined with the solution file's directory and rooted ones
                // are kept; both end up with forward slashes.
                path = Path.Combine(Path.GetDirectoryName(m_solution_file), item.EvaluatedInclude);
            }
            return path.Replace(DotNetDiscoveryConstants.BACKSLASH, DotNetDiscoveryConstants.FWDSLASH);
        }

        private string getGuid(string project_string)
        {
            // Returns the text between the first and second underscore: for "P_abc_T", idx1 is 2,
            // idx2 is 5 and the result is "abc". With no underscore, idx1 is 0, idx2 is -1 and the
            // whole name comes back.
            int idx1 = project_string.IndexOf('_', 0) + 1;

            int idx2 = project_string.IndexOf('_', idx1 + 1);

            if (idx1 >= 0 && idx2 >= 0)
            {
                project_string = project_string.Substring(idx1, idx2 - idx1);
            }
            return project_string;
        }
    }
}
