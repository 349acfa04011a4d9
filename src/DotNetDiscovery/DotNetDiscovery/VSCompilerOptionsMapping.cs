/*
 * Turns MSBuild ClCompile metadata into cl.exe command-line options by looking up each metadata
 * name, then its value, in one fixed two-level table.
 */
using System.Collections.Generic;

namespace IBM.StaticAnalyzer.DotNetDiscovery
{
    // maps the ClCompile metadata of a C++ project to the cl.exe options they stand for
    public static class VSCompilerOptionsMapping
    {
        /// <summary>
        /// Outer key is the metadata name, inner key its value, inner value the option. Both
        /// lookups use default, case-sensitive comparison, so True or level4 match nothing.
        /// Switch-like metadata list only the value that produces an option: BufferSecurityCheck
        /// maps false to /GS-, while true gives no option.
        /// </summary>
        private static readonly Dictionary<string, Dictionary<string, string>> m_mapping = new Dictionary<string, Dictionary<string, string>>
        {
            { "WarningLevel", new Dictionary<string, string> { { "TurnOffAllWarnings", "/W0" }, { "Level1", "/W1" }, { "Level2", "/W2" }, { "Level3", "/W3" }, { "Level4", "/W4" }, { "EnableAllWarnings", "/Wall" } } },
            { "TreatWarningAsError", new Dictionary<string, string> { { "true", "/WX" } } },
            { "Optimization", new Dictionary<string, string> { { "Disabled", "/Od" }, { "MinSpace", "/O1" }, { "MaxSpeed", "/O2" }, { "Full", "/Ox" } } },
            { "InlineFunctionExpansion", new Dictionary<string, string> { { "Disabled", "/Ob0" }, { "OnlyExplicitInline", "/Ob1" }, { "AnySuitable", "/Ob2" } } },
            { "IntrinsicFunctions", new Dictionary<string, string> { { "true", "/Oi" } } },
            { "FavorSizeOrSpeed", new Dictionary<string, string> { { "Size", "/Os" }, { "Speed", "/Ot" } } },
            { "OmitFramePointers", new Dictionary<string, string> { { "true", "/Oy" } } },
            { "WholeProgramOptimization", new Dictionary<string, string> { { "true", "/GL" } } },
            { "RuntimeLibrary", new Dictionary<string, string> { { "MultiThreaded", "/MT" }, { "MultiThreadedDebug", "/MTd" }, { "MultiThreadedDLL", "/MD" }, { "MultiThreadedDebugDLL", "/MDd" } } },
            { "ExceptionHandling", new Dictionary<string, string> { { "Sync", "/EHsc" }, { "SyncCThrow", "/EHs" }, { "Async", "/EHa" } } },
            { "LanguageStandard", new Dictionary<string, string> { { "stdcpp14", "/std:c++14" }, { "stdcpp17", "/std:c++17" }, { "stdcpp20", "/std:c++20" }, { "stdcpplatest", "/std:c++latest" } } },
            { "LanguageStandard_C", new Dictionary<string, string> { { "stdc11", "/std:c11" }, { "stdc17", "/std:c17" } } },
            { "CompileAs", new Dictionary<string, string> { { "CompileAsC", "/TC" }, { "CompileAsCpp", "/TP" } } },
            { "CompileAsManaged", new Dictionary<string, string> { { "true", "/clr" } } },
            { "DebugInformationFormat", new Dictionary<string, string> { { "OldStyle", "/Z7" }, { "ProgramDatabase", "/Zi" }, { "EditAndContinue", "/ZI" } } },
            { "BasicRuntimeChecks", new Dictionary<string, string> { { "StackFrameRuntimeCheck", "/RTCs" }, { "UninitializedLocalUsageCheck", "/RTCu" }, { "EnableFastChecks", "/RTC1" } } },
            { "BufferSecurityCheck", new Dictionary<string, string> { { "false", "/GS-" } } },
            { "FunctionLevelLinking", new Dictionary<string, string> { { "true", "/Gy" } } },
            { "StringPooling", new Dictionary<string, string> { { "true", "/GF" } } },
            { "MinimalRebuild", new Dictionary<string, string> { { "true", "/Gm" } } },
            { "RuntimeTypeInfo", new Dictionary<string, string> { { "false", "/GR-" } } },
            { "CallingConvention", new Dictionary<string, string> { { "Cdecl", "/Gd" }, { "FastCall", "/Gr" }, { "StdCall", "/Gz" }, { "VectorCall", "/Gv" } } },
            { "FloatingPointModel", new Dictionary<string, string> { { "Precise", "/fp:precise" }, { "Strict", "/fp:strict" }, { "Fast", "/fp:fast" } } },
            { "PrecompiledHeader", new Dictionary<string, string> { { "Create", "/Yc" }, { "Use", "/Yu" } } },
            { "OpenMPSupport", new Dictionary<string, string> { { "true", "/openmp" } } },
            { "SDLCheck", new Dictionary<string, string> { { "true", "/sdl" } } },
            { "ConformanceMode", new Dictionary<string, string> { { "true", "/permissive-" } } },
            { "MultiProcessorCompilation", new Dictionary<string, string> { { "true", "/MP" } } },
            { "TreatWChar_tAsBuiltInType", new Dictionary<string, string> { { "false", "/Zc:wchar_t-" } } },
            { "SuppressStartupBanner", new Dictionary<string, string> { { "true", "/nologo" } } }
        };

        // metadata or values that stand for no option are left out
        public static List<string> getOptionsString(Dictionary<string, string> metadata)
        {
            // Options come out in the metadata dictionary's enumeration order, at most one for
            // each entry; an empty map gives an empty list.
            List<string> options = new List<string>();
            foreach (KeyValuePair<string, string> data in metadata)
            {
                Dictionary<string, string> values;
                string option;
                // Example: WarningLevel Level4, Optimization Disabled and Foo Bar give /W4 and
                // /Od; Foo fails the first lookup, and Optimization Custom would fail the second.
                if (m_mapping.TryGetValue(data.Key, out values) && values.TryGetValue(data.Value, out option))
                {
                    // Options are added exactly as listed, with nothing from the metadata
                    // appended, so PrecompiledHeader Use gives a bare /Yu.
                    options.Add(option);
                }
            }
            return options;
        }
    }
}
