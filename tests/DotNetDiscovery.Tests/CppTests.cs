/*
 * Checks discovery of Visual C++ projects: the compiler options, macros and include paths derived
 * from project metadata, the toolset-to-Visual Studio version mapping, and the warning for an
 * unknown toolset. One template yields two projects that differ only in toolset and CLR support.
 */
using System.Collections.Generic;
using Xunit;

namespace IBM.StaticAnalyzer.DotNetDiscovery.Tests
{
    public class CppTests
    {
        // sets itself what Microsoft.Cpp.*.props would: the Visual C++ build tools are not on these machines
        private const string PROJECT = "<Project DefaultTargets=\"Build\"><PropertyGroup><PlatformToolset>{0}</PlatformToolset>"
            + "<ProjectDir>$(MSBuildProjectDirectory)/</ProjectDir><ProjectName>Native</ProjectName><ProjectPath>$(MSBuildProjectFullPath)</ProjectPath>"
            + "<TargetPath>$(ProjectDir)bin/Native.dll</TargetPath><IncludePath>C:\\SDK\\include;/usr/include</IncludePath><CLRSupport>{1}</CLRSupport></PropertyGroup>"
            + "<ItemDefinitionGroup><ClCompile><WarningLevel>Level3</WarningLevel><Optimization>Disabled</Optimization><RuntimeLibrary>MultiThreadedDebugDLL</RuntimeLibrary>"
            + "<PreprocessorDefinitions>WIN32;_DEBUG</PreprocessorDefinitions><AdditionalIncludeDirectories>extra;/opt/include</AdditionalIncludeDirectories></ClCompile></ItemDefinitionGroup>"
            + "<ItemGroup><ClCompile Include=\"main.cpp\" /><ClInclude Include=\"inc\\main.h\" /></ItemGroup><Target Name=\"Build\" /></Project>";

        [Fact]
        public void cppProjectGivesItsCompilerSettings()
        {
            // {0} fills PlatformToolset and {1} fills CLRSupport. Native is unmanaged with a known
            // toolset, while Managed is managed with a made-up toolset.
            string directory = Discovery.makeFolder("Native.vcxproj", string.Format(PROJECT, "v140", "false"), "Managed.vcxproj", string.Format(PROJECT, "v999", "true"));
            var (_, output, errors) = Discovery.run(directory, "Native.vcxproj", "Managed.vcxproj");
            string[] targets = output.Split("target=");
            // Level3 maps to /W3, Disabled to /Od and MultiThreadedDebugDLL to /MDd. That runtime
            // library also appends _MT;_DLL after the project's own macros. Includes come from
            // IncludePath with backslashes turned into slashes, then AdditionalIncludeDirectories
            // with "extra" resolved against the project folder, then the folder of the ClInclude
            // header. Only ClCompile items become sources.
            Assert.Equal("Native\noutput=" + directory + "/bin/Native.dll\nframework=\nreferences=\nsources=" + directory + "/main.cpp\n"
                + "project=" + directory + "/Native.vcxproj\noptions=/W3;/Od;/MDd\nmacros=WIN32;_DEBUG;_MT;_DLL\n"
                + "includes=C:/SDK/include;/usr/include;" + directory + "/extra;/opt/include;" + directory + "/inc\nmanaged=false\nvsversion=14.0\n", targets[1]);
            // With an unrecognized toolset the raw toolset string stands in for vsversion, and a
            // warning names the project.
            Assert.Contains("\nmanaged=true\nvsversion=v999\n", targets[2]);
            Assert.Contains("WARNING: The project " + directory + "/Managed.vcxproj has an unknown platform toolset:\nv999", errors);
        }

        [Fact]
        public void compilerOptionsMapTheKnownMetadataOnly()
        {
            // Only four of the seven entries give options. IntrinsicFunctions set to false adds
            // nothing, the key Optimization2 is not recognized, and Level9 is not a recognized
            // warning level.
            Dictionary<string, string> metadata = new Dictionary<string, string>
            {
                { "Optimization", "MaxSpeed" }, { "ExceptionHandling", "Sync" }, { "LanguageStandard", "stdcpp17" },
                { "FunctionLevelLinking", "true" }, { "IntrinsicFunctions", "false" }, { "Optimization2", "Full" }, { "WarningLevel", "Level9" }
            };
            Assert.Equal(new List<string> { "/O2", "/EHsc", "/std:c++17", "/Gy" }, VSCompilerOptionsMapping.getOptionsString(metadata));
        }

        /// <summary>
        /// A suffix after the underscore does not change the version. "v14", which has only two
        /// digits, gives null.
        /// </summary>
        [Theory]
        [InlineData("v140", "14.0")]
        [InlineData("v141_xp", "15.0")]
        [InlineData("v14", null)]
        public void toolsetGivesItsVisualStudioVersion(string toolset, string version)
        {
            Assert.Equal(version, CPPUtils.getVersionFromPlatformToolset(toolset));
        }
    }
}
