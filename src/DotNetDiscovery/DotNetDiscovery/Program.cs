/*
 * Discovers analysis targets from the files named on the command line and prints them. Options are
 * taken first; each remaining argument goes to FileReaderFactory, inputs that get no reader are
 * skipped, and all targets found are written by ConsoleWriter in input order. Exit code 1 means no
 * input file was given, 0 otherwise.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using IBM.StaticAnalyzer.DiscoveryBase;
using IBM.StaticAnalyzer.DotNetDiscovery.Managers;
using IBM.StaticAnalyzer.DotNetDiscovery.Readers;
using IBM.StaticAnalyzer.DotNetDiscovery.Writers;
using Microsoft.Build.Locator;

namespace IBM.StaticAnalyzer.DotNetDiscovery
{
    public class Program
    {
        public static int Main(string[] args)
        {
            MSBuildLocator.RegisterDefaults(); //the MSBuild of the installed SDK, before any method that touches an MSBuild type
            return run(args);
        }

        /// <summary>
        /// Kept out of Main so that MSBuild types are resolved only after RegisterDefaults has run;
        /// inlining this into Main would load them too early.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int run(string[] args)
        {
            List<string> files = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i].Equals("-debug"))
                {
                    DotNetUtils.setDebug(true);
                }
                else if (args[i].Equals("-config") && i + 1 < args.Length)
                {
                    // ++i consumes the value so it is not also taken as an input file.
                    SABuildManager.Instance.setBuildConfig(args[++i]);
                }
                else
                {
                    files.Add(args[i]);
                }
            }
            if (files.Count == 0)
            {
                Console.Error.WriteLine(Messages.Messages.GetString("usage"));
                return 1;
            }

            IReaderFactory factory = new FileReaderFactory();
            List<TargetData> targets = new List<TargetData>();
            foreach (string file in files)
            {
                IReader reader = factory.getReader(file);
                if (reader != null) { targets.AddRange(reader.read()); }
            }
            IWriter writer = new ConsoleWriter();
            writer.write(targets);
            return 0;
        }
    }
}
