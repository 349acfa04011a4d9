/*
 * Maps a file path to an IReader chosen by the implementer.
 */
namespace IBM.StaticAnalyzer.DiscoveryBase
{
    public interface IReaderFactory
    {
        IReader getReader(string file);
    }
}
