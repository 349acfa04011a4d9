/*
 * Running with no target exits non-zero, prints nothing on stdout, and writes the usage text to
 * stderr.
 */
using Xunit;

namespace IBM.StaticAnalyzer.DotNetDiscovery.Tests
{
    public class StartTests
    {
        [Fact]
        public void noTargetShowsTheUsage()
        {
            var (exitCode, output, errors) = Discovery.run(".");
            Assert.NotEqual(0, exitCode);
            Assert.Equal(string.Empty, output);
            Assert.StartsWith("Usage: DotNetDiscovery [-debug] [-config <Configuration>^|<Platform>] <target>...", errors);
        }
    }
}
