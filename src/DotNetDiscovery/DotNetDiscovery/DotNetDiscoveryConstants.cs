/*
 * Names shared across discovery: path pieces, the MSBuild properties, items and targets read from
 * projects, the solution properties built from web site sections, and the keys under which readers
 * store discovered values in TargetData.Properties.
 */
namespace IBM.StaticAnalyzer.DotNetDiscovery
{
    public static class DotNetDiscoveryConstants
    {
        // paths
        public const string BACKSLASH = "\\";
        /// <summary>
        /// AssemblyReader replaces BACKSLASH with this in output paths, so C:\out\a.dll is written
        /// as C:/out/a.dll.
        /// </summary>
        public const string FWDSLASH = "/";
        public const string BIN = "bin";
        public const string WIN_X64 = "win-x64";

        // MSBuild properties
        public const string ANYCPU = "Any CPU";
        public const string AVAILABLEPLATFORMS = "AvailablePlatforms";
        public const string CLR_SUPPORT = "CLRSupport";
        public const string CONFIGURATION = "Configuration";
        public const string COPY_LOCAL_ASSEMBLIES = "CopyLocalLockFileAssemblies";
        public const string DEBUG_TYPE = "DebugType";
        public const string DELETE_EXISTING_FILES = "DeleteExistingFiles";
        public const string EXCLUDE_APP_DATA = "ExcludeApp_Data";
        public const string INCLUDE_PATH = "IncludePath";
        public const string PLATFORM = "Platform";
        public const string PROJECT_DIR = "ProjectDir";
        public const string PROJECT_NAME = "ProjectName";
        public const string PROJECT_PATH = "ProjectPath";
        public const string PROJECT_TYPE_GUIDS = "ProjectTypeGuids";
        public const string PUBLISH_Dir = "PublishDir";
        public const string PUBLISH_URL = "PublishUrl";
        public const string RAZOR_COMPILE_ON_PUBLISH = "RazorCompileOnPublish";
        public const string RESTORE_NO_CACHE = "RestoreNoCache";
        public const string RESTORE_RECURSIVE = "RestoreRecursive";
        public const string TARGET_FILE_NAME = "TargetFileName";
        public const string TARGET_FRAMEWORK_IDENTIFIER = "TargetFrameworkIdentifier";
        public const string TARGET_FRAMEWORK_VERSION = "TargetFrameworkVersion";
        public const string TARGET_PATH = "TargetPath";
        public const string VS_VERSION = "VisualStudioVersion";
        public const string WEB_PUBLISH_METHOD = "WebPublishMethod";
        public const string DOTNET_CORE_APP = ".NETCoreApp";

        // solution properties written by SolutionWrapperProject: Project_<guid>_AspNet...
        public const string PROJECT_UNDER = "Project_";
        /// <summary>
        /// A web site's property name is PROJECT_UNDER, the site's GUID and one of these suffixes,
        /// for example Project_{guid}_AspNetPhysicalPath for its physical path.
        /// </summary>
        public const string UNDER_ASPNET_PHYSICAL = "_AspNetPhysicalPath";
        public const string UNDER_ASPNET_VIRTUAL = "_AspNetVirtualPath";
        public const string ASP_NET_TARGET_PATH = "AspNetTargetPath";

        // MSBuild items
        public const string COMPILE = "Compile";
        public const string PROJECT_CAPABILITY = "ProjectCapability";
        public const string REFERENCE_PATH = "ReferencePath";
        /// <summary>
        /// The item under which a solution's generated project lists its projects, one item for
        /// each project of MSBuild format.
        /// </summary>
        public const string SOLUTION_PROJECTS = "ProjectReference";
        public const string ASP_NET_CORE = "AspNetCore";
        public const string WEB = "Web";

        // MSBuild targets
        public const string PUBLISH = "Publish";
        public const string RESOLVE_REFERENCES = "ResolveReferences";
        public const string RESTORE = "Restore";
        public const string WEB_PUBLISH = "WebPublish";

        // keys of the discovered properties
        public const string TARGET_PROP = "target";
        /// <summary>
        /// Assembly and project targets both get OUTPUT_PROP, FRAMEWORK_PROP and REFERENCES_PROP;
        /// references are joined with semicolons by DotNetUtils.convertToString.
        /// </summary>
        public const string OUTPUT_PROP = "output";
        public const string FRAMEWORK_PROP = "framework";
        public const string REFERENCES_PROP = "references";
        /// <summary>
        /// Set for projects only, from the provider's own sources text; assembly targets have no
        /// such key.
        /// </summary>
        public const string SOURCES_PROP = "sources";
        /// <summary>
        /// PROJECT_FILE_PROP through MANAGED_PROP are set only by CppProjectReader; MANAGED_PROP
        /// holds lowercase true or false.
        /// </summary>
        public const string PROJECT_FILE_PROP = "project";
        public const string OPTIONS_PROP = "options";
        public const string MACROS_PROP = "macros";
        public const string INCLUDES_PROP = "includes";
        public const string MANAGED_PROP = "managed";
        /// <summary>
        /// CppProjectReader sets this from its provider; SolutionReader adds the solution's version
        /// only on targets that lack the key.
        /// </summary>
        public const string VS_VERSION_PROP = "vsversion";
    }
}
