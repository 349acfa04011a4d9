/*
 * Declares a parameterless load step with no result for implementers.
 */
namespace IBM.StaticAnalyzer.DiscoveryBase
{
    public interface ILoader
    {
        void load();
    }
}
