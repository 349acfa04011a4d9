/*
 * Supplies one project's data to ProjectReader, which calls isValidProject first and reads the
 * other values only when it returns true.
 */
using System.Collections.Generic;

namespace IBM.StaticAnalyzer.DiscoveryBase
{
    public interface IProjectProvider
    {
        string getName();
        string getOutput();
        string getFrameworkVersion();
        List<string> getReferences();
        string getSources();
        bool isValidProject();
    }
}
