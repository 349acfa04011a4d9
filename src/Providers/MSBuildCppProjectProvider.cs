/*
 * Extends the managed project provider with the details a native C/C++ project needs. Sources,
 * headers, compiler options, macros and include paths are read from the evaluated ClCompile and
 * ClInclude items and their metadata, and paths are made absolute with forward slashes. The
 * constructor first lets the base load the project and then pins the VS_VERSION global property
 * from the platform toolset, so every later property read sees the re-evaluated project. Lists are
 * joined into strings by DotNetUtils.convertToString.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IBM.StaticAnalyzer.DiscoveryBase;
using Microsoft.Build.Evaluation;
using Microsoft.Build.Exceptions;
using IBM.StaticAnalyzer.DiscoveryBase.Logging;
using System.IO;

namespace IBM.StaticAnalyzer.DotNetDiscovery.Providers
{
    using Messages = IBM.StaticAnalyzer.DotNetDiscovery.Messages.Messages;
    class MSBuildCppProjectProvider : MSBuildProjectProvider, ICppProjectProvider, IProjectProvider
    {
        private const char SEPARATOR = ';';

        public MSBuildCppProjectProvider(string project)
            : base(project)
        {
            setPlatformToolSet(); //only c++ projects depend on the external configuration files, so it is important to set the build environment before evaluating any properties
        }

        string ICppProjectProvider.getProjectFile()
        {
            return getProperty(DotNetDiscoveryConstants.PROJECT_PATH);
        }

        string ICppProjectProvider.getCompilerOptions()
        {
            Dictionary<string, string> clOptions = new Dictionary<string, string>();
            // Metadata from all ClCompile items is merged by name. Dictionary.Add throws on a
            // repeated name and the catch swallows it, so the first item's value for each name is
            // the one kept.
            foreach (ProjectItem item in getProject().GetItems("ClCompile"))
            {
                foreach (ProjectMetadata data in item.Metadata)
                {
                    try
                    {
                        clOptions.Add(data.Name, data.EvaluatedValue);
                    }
                    catch (Exception)
                    {
                        //multiple compile entries for file
                    }
                }
            }
            return DotNetUtils.convertToString(VSCompilerOptionsMapping.getOptionsString(clOptions));
        }

        string ICppProjectProvider.getMacros()
        {
            List<string> macros = new List<string>();
            foreach (ProjectItem item in getProject().GetItems("ClCompile"))
            {
                ProjectMetadata pDefs = item.GetMetadata("PreprocessorDefinitions");
                if (pDefs != null)
                {
                    string[] defs = pDefs.EvaluatedValue.Split(SEPARATOR);
                    foreach (string def in defs)
                    {
                        // Definitions are split on ';'. Empty pieces, such as those from a
                        // trailing separator, are dropped, and a definition repeated across items
                        // is kept once.
                        if (!macros.Contains(def) && def.Length > 0) { macros.Add(def); }
                    }
                }


                ProjectMetadata runtime = item.GetMetadata("RuntimeLibrary");
                if (runtime != null)
                {
                    // RuntimeLibrary implies extra macros: "MultiThreadedDebugDLL" adds _MT and
                    // _DLL, while plain "MultiThreaded" adds only _MT.
                    if (runtime.EvaluatedValue.StartsWith("MultiThreaded"))
                    {
                        if (!macros.Contains("_MT")) { macros.Add("_MT"); }
                        if (runtime.EvaluatedValue.EndsWith("DLL") && !macros.Contains("_DLL")) { macros.Add("_DLL"); }
                    }
                }
            }
            return DotNetUtils.convertToString(macros);
        }

        string ICppProjectProvider.getIncludePaths()
        {
            // The order is the global include path, then AdditionalIncludeDirectories, then each
            // header's parent directory. Only the header directories added here are checked
            // against what is already in the list.
            List<string> includes = getGlobalIncludes().Concat(getAdditionalIncludes()).ToList<string>();
            foreach (string path in getFilesByType("ClInclude"))
            {
                string parent;
                try
                {
                    // A header's directory is used as an include path; if GetParent yields null or
                    // throws, the header path itself is added.
                    parent = Directory.GetParent(path).FullName.Replace(DotNetDiscoveryConstants.BACKSLASH, DotNetDiscoveryConstants.FWDSLASH);
                }
                catch (Exception)
                {
                    parent = path;
                }
                if (!includes.Contains(parent)) { includes.Add(parent); }
            }
            return DotNetUtils.convertToString(includes);
        }

        bool ICppProjectProvider.isManaged()
        {
            // Matching is exact and case-sensitive, so an undefined property, which reads as an
            // empty string, counts as unmanaged.
            return new[] { "true", "Pure", "Safe", "NetCore" }.Contains(getProperty(DotNetDiscoveryConstants.CLR_SUPPORT));
        }

        string ICppProjectProvider.getVisualStudioVersion()
        {
            return getVisualStudioVersion_();
        }

        string IProjectProvider.getSources()
        {
            return DotNetUtils.convertToString(getFilesByType("ClCompile"));
        }

        private List<string> getFilesByType(string type)
        {
            List<string> files = new List<string>();
            foreach (ProjectItem item in getProject().GetItems(type))
            {
                string path = makeAbsolute(item.EvaluatedInclude);
                files.Add(path.Replace(DotNetDiscoveryConstants.BACKSLASH, DotNetDiscoveryConstants.FWDSLASH));
            }
            return files;
        }

        private List<string> getAdditionalIncludes()
        {
            List<string> includes = new List<string>();
            foreach (ProjectItem item in getProject().GetItems("ClCompile"))
            {
                ProjectMetadata data = item.GetMetadata("AdditionalIncludeDirectories");
                if (data != null)
                {
                    // Each ';'-separated entry is made absolute but keeps its own slashes, so
                    // duplicates are removed only when the strings match exactly.
                    string[] paths = data.EvaluatedValue.Split(SEPARATOR);
                    foreach (string path in paths)
                    {
                        string absolutePath = makeAbsolute(path);
                        if (!includes.Contains(absolutePath)) { includes.Add(absolutePath); }                       
                    }
                }
            }
            return includes;
        }

        private List<string> getGlobalIncludes()
        {
            // An empty INCLUDE_PATH splits into a single empty entry rather than an empty list.
            return getProperty(DotNetDiscoveryConstants.INCLUDE_PATH).Replace(DotNetDiscoveryConstants.BACKSLASH, DotNetDiscoveryConstants.FWDSLASH).Split(SEPARATOR).ToList();
        }

        private string makeAbsolute(string path)
        {
            //if this fails for some reason, we assume that the path is already absolute and return the original anyway
            try
            {
                if (!Path.IsPathRooted(path))
                {
                    // A relative path such as "inc" is joined to the PROJECT_DIR property; if
                    // Path.Combine throws, the path is returned unchanged.
                    path = Path.Combine(getProperty(DotNetDiscoveryConstants.PROJECT_DIR), path);
                }
            }
            catch (Exception)
            {
            }
            return path;
        }

        #region Visual Studio

        /// <summary>
        /// Maps the PlatformToolSet property to a version through CPPUtils. When no mapping exists,
        /// the raw toolset string is returned, possibly empty. A warning then names the project,
        /// using "unknown" for an empty toolset.
        /// </summary>
        private string getVisualStudioVersion_()
        {
            string platformToolSet = getProject().GetPropertyValue("PlatformToolSet");
            string version = CPPUtils.getVersionFromPlatformToolset(platformToolSet);

            if (version == null)
            {
                version = platformToolSet;
                platformToolSet = (platformToolSet == string.Empty) ? "unknown" : platformToolSet;
                LogManager.Instance.log(new Message(MessageType.WARNING, Messages.GetString("warn.bad.toolset", getProject().FullPath, System.Environment.NewLine, platformToolSet)));
            }
            return version;
        }

        private void setPlatformToolSet()
        {
            double vsVersion;
            string visualStudioVersion = getVisualStudioVersion_();
            // Only a value that parses as a number is pushed into the project; anything else
            // leaves the project as it was loaded.
            if (!double.TryParse(visualStudioVersion, out vsVersion)) //not a given version
            {
                return;
            }
            try
            {
                // Setting the global property changes the evaluation inputs, and
                // ReevaluateIfNecessary applies them at once so later reads see the new imports.
                // An invalid project file during this step is logged rather than thrown.
                getProject().SetGlobalProperty(DotNetDiscoveryConstants.VS_VERSION, visualStudioVersion); //this will trigger a re-evaluation of all external props and imports based on this version
                getProject().ReevaluateIfNecessary();
            }
            catch (InvalidProjectFileException ex)
            {
                LogManager.Instance.log(new Message(MessageType.ERROR, Messages.GetString("project.load.invalid.error", getProject().FullPath, ex.Message)));
            }
        }
        #endregion Visual Studio
    }
}
