/*
 * Extends the common project data with the C++ build settings that CppProjectReader stores as
 * target properties.
 */
namespace IBM.StaticAnalyzer.DiscoveryBase
{
    public interface ICppProjectProvider : IProjectProvider
    {
        string getProjectFile();
        string getCompilerOptions();
        string getMacros();
        string getIncludePaths();
        bool isManaged();
        string getVisualStudioVersion();
    }
}
