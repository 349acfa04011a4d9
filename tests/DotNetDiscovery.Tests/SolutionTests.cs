/*
 * Runs the discovery program on generated solution files. A solution holding a library project, a
 * web application project, a solution folder and a web site yields one target per buildable entry.
 * A solution format that is too old yields no targets, only a warning. HEADER takes the format
 * version, while PROJECT takes extra properties for an SDK project.
 */
using System.IO;
using Xunit;

namespace IBM.StaticAnalyzer.DotNetDiscovery.Tests
{
    public class SolutionTests
    {
        /// <summary>
        /// {0} is the format version. The VisualStudioVersion line is what gives vsversion=17.0 on
        /// every target.
        /// </summary>
        private const string HEADER = "\nMicrosoft Visual Studio Solution File, Format Version {0}\nVisualStudioVersion = 17.0.31903.59\n";
        private const string PROJECT = "<Project Sdk=\"Microsoft.NET.Sdk\"><PropertyGroup><TargetFramework>netstandard2.0</TargetFramework>{0}</PropertyGroup></Project>";

        [Fact]
        public void solutionGivesItsProjectsAndWebSite()
        {
            // The web app is marked by its ProjectTypeGuids. The solution folder entry has no
            // project file. The web site entry carries its framework and paths in a
            // WebsiteProperties section, and site/bin holds a file that must end up copied.
            string directory = Discovery.makeFolder(
                "lib/SolutionLib.csproj", string.Format(PROJECT, string.Empty),
                "lib/Lib.cs", "class Lib { }",
                "app/SolutionWebApp.csproj", string.Format(PROJECT, "<ProjectTypeGuids>{349c5851-65df-11da-9384-00065b846f21};{fae04ec0-301f-11d3-bf4b-00c04f79efbc}</ProjectTypeGuids>"),
                "site/Default.aspx", "<%@ Page Language=\"C#\" %>",
                "site/bin/Site.dll", "site",
                "Solution.sln", string.Format(HEADER, "12.00")
                    + "Project(\"{9A19103F-16F7-4668-BE54-9A1E7A4F7556}\") = \"SolutionLib\", \"lib\\SolutionLib.csproj\", \"{11111111-1111-1111-1111-111111111111}\"\nEndProject\n"
                    + "Project(\"{9A19103F-16F7-4668-BE54-9A1E7A4F7556}\") = \"SolutionWebApp\", \"app\\SolutionWebApp.csproj\", \"{22222222-2222-2222-2222-222222222222}\"\nEndProject\n"
                    + "Project(\"{2150E333-8FDC-42A3-9474-1A3956D46DE8}\") = \"Folder\", \"Folder\", \"{44444444-4444-4444-4444-444444444444}\"\nEndProject\n"
                    + "Project(\"{E24C65DC-7377-472B-9ABA-BC803B73C61A}\") = \"site\", \"site\\\", \"{33333333-3333-3333-3333-333333333333}\"\n"
                    + "\tProjectSection(WebsiteProperties) = preProject\n\t\tTargetFrameworkMoniker = \".NETFramework,Version%3Dv4.8\"\n"
                    + "\t\tDebug.AspNetCompiler.VirtualPath = \"/SolutionSite\"\n\t\tDebug.AspNetCompiler.PhysicalPath = \"site\\\"\n\t\tDebug.AspNetCompiler.TargetPath = \"PrecompiledWeb\\site\\\"\n"
                    + "\t\tRelease.AspNetCompiler.VirtualPath = \"/Other\"\n\tEndProjectSection\nEndProject\n");
            // Both SDK projects are restored before discovery builds them.
            Discovery.restore(directory, "lib/SolutionLib.csproj");
            Discovery.restore(directory, "app/SolutionWebApp.csproj");
            var (_, output, _) = Discovery.run(directory, "Solution.sln");
            string temp = Path.GetTempPath();

            // The text before the first "target=" is empty, so four parts mean three targets. The
            // solution folder produces none.
            string[] targets = output.Split("target=");
            Assert.Equal(4, targets.Length);
            Assert.StartsWith("SolutionLib\noutput=" + directory + "/lib/bin/Debug/netstandard2.0/SolutionLib.dll\n", targets[1]);
            Assert.EndsWith("sources=Lib.cs\nvsversion=17.0\n", targets[1]);
            // The web application is reported by its bin folder under temp, and its built DLL must
            // exist there.
            Assert.StartsWith("SolutionWebApp\noutput=" + temp + "SolutionWebApp/bin\n", targets[2]);
            Assert.True(File.Exists(temp + "SolutionWebApp/bin/Debug/netstandard2.0/SolutionWebApp.dll"));
            // The site is named from the Debug VirtualPath without its leading slash, so the
            // Release value is not used. Its framework comes from the moniker with "%3D" standing
            // for '=', and its bin contents are copied to temp.
            Assert.Equal("SolutionSite\noutput=" + temp + "SolutionSite/bin\nframework=v4.8\nreferences=\nsources=\nvsversion=17.0\n", targets[3]);
            Assert.True(File.Exists(temp + "SolutionSite/bin/Site.dll"));
        }

        [Fact]
        public void olderSolutionIsNotSupported()
        {
            // Format version 10.00 produces no target at all, yet the run still exits with 0.
            string directory = Discovery.makeFolder("Old.sln", string.Format(HEADER, "10.00"));
            var (exitCode, output, errors) = Discovery.run(directory, "Old.sln");
            Assert.Equal(0, exitCode);
            Assert.Equal(string.Empty, output);
            Assert.Contains("WARNING: The solution Old.sln is older than", errors);
        }
    }
}
