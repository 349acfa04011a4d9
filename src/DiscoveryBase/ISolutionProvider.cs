/*
 * Supplies a solution's project and web site paths, which SolutionReader reads in turn, and its
 * Visual Studio version.
 */
using System.Collections.Generic;

namespace IBM.StaticAnalyzer.DiscoveryBase
{
    public interface ISolutionProvider
    {
        List<string> getProjects();
        List<string> getWebSites();
        string getVersion();
    }
}
