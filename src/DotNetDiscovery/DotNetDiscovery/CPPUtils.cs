/*
 * Maps a C++ platform toolset name to the Visual Studio version of its table, using one static
 * lookup shared by all callers.
 */
using System.Collections.Generic;

namespace IBM.StaticAnalyzer.DotNetDiscovery
{
    public static class CPPUtils
    {
        private const string XP = "_xp";

        private static readonly Dictionary<string, string> m_versions = new Dictionary<string, string>
        {
            { "v90", "9.0" }, { "v100", "10.0" }, { "v110", "11.0" }, { "v120", "12.0" },
            { "v140", "14.0" }, { "v141", "15.0" }, { "v142", "16.0" }, { "v143", "17.0" }, { "v145", "18.0" }
        };

        // the Visual Studio version that a platform toolset comes with, null when it is unknown
        public static string getVersionFromPlatformToolset(string platformToolset)
        {
            string version;
            // An _xp toolset takes its base toolset's version: v141_xp becomes v141 and yields
            // 15.0; lookup is case-sensitive, so V141 gives null, and a null toolset throws at
            // EndsWith.
            string toolset = platformToolset.EndsWith(XP) ? platformToolset.Substring(0, platformToolset.Length - XP.Length) : platformToolset;
            return m_versions.TryGetValue(toolset, out version) ? version : null;
        }
    }
}
