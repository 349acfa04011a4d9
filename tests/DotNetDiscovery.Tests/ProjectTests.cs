/*
 * Runs the discovery program on small SDK-style projects created on the fly. It checks where each
 * kind of project's output is reported: a library's build folder, a published console app, or a
 * web app's deps file. Also covered are the -config and -debug options, and how load failures are
 * logged without stopping later targets.
 */
using System;
using System.IO;
using Xunit;

namespace IBM.StaticAnalyzer.DotNetDiscovery.Tests
{
    public class ProjectTests
    {
        /// <summary>
        /// The start of a line that appears on stderr only when -debug is given. The tests check it
        /// is absent or present accordingly.
        /// </summary>
        private const string DEBUG_MESSAGE = "INFO: Using \"";

        /// <summary>
        /// Each project gets a single property group plus a minimal Program.cs as its one source.
        /// </summary>
        private static string makeProject(string name, string sdk, string properties)
        {
            return Discovery.makeFolder(name + ".csproj", "<Project Sdk=\"" + sdk + "\"><PropertyGroup>" + properties + "</PropertyGroup></Project>",
                "Program.cs", "class Program { static void Main() { } }");
        }

        [Fact]
        public void libraryIsBuiltWithTheGivenConfiguration()
        {
            string directory = makeProject("DiscoveryLib", "Microsoft.NET.Sdk", "<TargetFramework>netstandard2.0</TargetFramework>");
            Discovery.restore(directory, "DiscoveryLib.csproj");
            // The configuration argument reaches the program exactly as written, in the usage form
            // with "^|". Release becomes the configuration and x64 the platform, giving the
            // bin/x64/Release path. netstandard2.0 is reported as framework v2.0.
            var (_, output, errors) = Discovery.run(directory, "-config", "Release^|x64", "DiscoveryLib.csproj");
            Assert.StartsWith("target=DiscoveryLib\noutput=" + directory + "/bin/x64/Release/netstandard2.0/DiscoveryLib.dll\nframework=v2.0\nreferences=", output);
            Assert.Contains("/netstandard.dll;", output);
            // Sources are listed relative to the project folder.
            Assert.EndsWith("\nsources=Program.cs\n", output);
            Assert.Contains("INFO: Configuration Release and platform x64 used.", errors);
            Assert.DoesNotContain(DEBUG_MESSAGE, errors);
        }

        [Fact]
        public void coreAppIsPublished()
        {
            string directory = makeProject("DiscoveryConsole", "Microsoft.NET.Sdk", "<OutputType>Exe</OutputType><TargetFramework>net10.0</TargetFramework>");
            var (_, output, errors) = Discovery.run(directory, "-debug", "DiscoveryConsole.csproj");
            // An executable targeting net10.0 is published into a folder named after the project
            // under the temp directory. Its output points at the published DLL.
            string published = Path.Combine(Path.GetTempPath(), "DiscoveryConsole", "DiscoveryConsole.dll");
            Assert.StartsWith("target=DiscoveryConsole\noutput=" + published + "\nframework=v10.0\n", output);
            Assert.True(File.Exists(published));
            Assert.Contains(DEBUG_MESSAGE, errors);
        }

        [Fact]
        public void aspNetCoreAppGivesItsDepsFile()
        {
            string directory = makeProject("DiscoveryWeb", "Microsoft.NET.Sdk.Web", "<TargetFramework>net10.0</TargetFramework>");
            var (_, output, _) = Discovery.run(directory, "DiscoveryWeb.csproj");
            // For the web SDK the reported output is the deps.json in the published folder, and
            // ASP.NET Core assemblies appear among the references.
            string deps = Path.Combine(Path.GetTempPath(), "DiscoveryWeb", "DiscoveryWeb.deps.json");
            Assert.StartsWith("target=DiscoveryWeb\noutput=" + deps + "\n", output);
            Assert.Contains("/Microsoft.AspNetCore.dll;", output);
            Assert.True(File.Exists(deps));
        }

        [Fact]
        public void projectThatCannotBeLoadedIsLogged()
        {
            // The import of a file that does not exist makes every load attempt fail. The loader
            // then retries with tools version 4.0 and gives up, yet the DLL given after it is
            // still discovered and the exit code stays 0.
            string directory = Discovery.makeFolder("Broken.csproj", "<Project><Import Project=\"Missing.props\" /></Project>");
            var (exitCode, output, errors) = Discovery.run(directory, "Broken.csproj", Path.Combine(AppContext.BaseDirectory, "DotNetDiscovery.dll"));
            Assert.Equal(0, exitCode);
            Assert.Contains("ERROR: Project Broken.csproj could not be loaded: The imported project", errors);
            Assert.Contains("ERROR: Project Broken.csproj could not be loaded: The tools version \"4.0\" is unrecognized.", errors);
            Assert.Contains("ERROR: Project Broken.csproj could not be loaded with any tools version.", errors);
            Assert.Contains("target=DotNetDiscovery\n", output);
        }
    }
}
