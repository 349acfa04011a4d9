/*
 * Turns one input into the targets it yields; Program and SolutionReader concatenate these lists.
 */
using System.Collections.Generic;

namespace IBM.StaticAnalyzer.DiscoveryBase
{
    public interface IReader
    {
        List<TargetData> read();
    }
}
