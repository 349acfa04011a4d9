/*
 * Prints each target to standard output as key=value lines: first the target name under
 * TARGET_PROP, then each of its properties in dictionary enumeration order.
 */
using System;
using System.Collections.Generic;
using IBM.StaticAnalyzer.DiscoveryBase;

namespace IBM.StaticAnalyzer.DotNetDiscovery.Writers
{
    public class ConsoleWriter : IWriter
    {
         void IWriter.write(List<TargetData> targets)
        {
            foreach (TargetData target in targets)
            {
                Console.WriteLine("{0}={1}", DotNetDiscoveryConstants.TARGET_PROP, target.Name);
                foreach (string key in target.Properties.Keys)
                {
                    Console.WriteLine("{0}={1}", key, target.Properties[key]);
                }
            }
        }
    }
}
