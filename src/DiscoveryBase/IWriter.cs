/*
 * Declares one operation that hands a whole TargetData list over at once.
 */
using System.Collections.Generic;

namespace IBM.StaticAnalyzer.DiscoveryBase
{
    public interface IWriter
    {
        void write(List<TargetData> targets);
    }
}
