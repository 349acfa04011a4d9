/*
 * Runs the discovery program in its own process against its own DLL, then checks the key=value
 * record it prints for each target. The second test shows that unreadable targets are reported on
 * stderr while the remaining targets are still processed, with exit code 0.
 */
using System;
using System.IO;
using Xunit;

namespace IBM.StaticAnalyzer.DotNetDiscovery.Tests
{
    public class AssemblyTests
    {
        /// <summary>
        /// The program's DLL next to the test assembly, used here both as the program and as a
        /// target.
        /// </summary>
        private static readonly string m_assembly = Path.Combine(AppContext.BaseDirectory, "DotNetDiscovery.dll");

        [Fact]
        public void assemblyGivesItsMetadata()
        {
            var (exitCode, output, _) = Discovery.run(".", m_assembly);
            Assert.Equal(0, exitCode);
            Assert.StartsWith("target=DotNetDiscovery\noutput=" + m_assembly + "\nframework=v10.0\nreferences=System.Runtime;", output);
            Assert.Contains(";Microsoft.Build;", output);
        }

        [Fact]
        public void factoryLogsWhatItCannotReadAndGoesOn()
        {
            string directory = Discovery.makeFolder("real.txt", "text");
            // The empty argument produces no message at all, because the errors are compared
            // exactly and hold only the two lines below.
            var (exitCode, output, errors) = Discovery.run(directory, "", "missing.txt", "real.txt", m_assembly);
            Assert.Equal(0, exitCode);
            Assert.StartsWith("target=DotNetDiscovery\n", output);
            Assert.Equal("WARNING: The target missing.txt does not exist.\n"
                + "ERROR: The target real.txt is not of a supported type (.sln, .csproj, .vbproj, .vcxproj, .dll, .exe).\n", errors);
        }
    }
}
