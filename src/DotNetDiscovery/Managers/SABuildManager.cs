/*
 * Process-wide singleton that stores a configuration and platform pair and runs MSBuild builds,
 * publishes and ASP.NET precompilation. ProjectLoader.setConfig reads Config and Platform when a
 * project loads, so setBuildConfig has to run before loading for them to take effect.
 * publishCoreApp and publishSite set publish properties on the project they receive and leave them
 * set, reevaluate it, then build a target through buildProject. buildProject attaches a new
 * BuildLogger to each build. precompileWebSite can first publish a web project into a sibling
 * "pub" directory and then precompile from that directory.
 */
using System;
using System.Collections.Generic;
using IBM.StaticAnalyzer.DiscoveryBase;
using IBM.StaticAnalyzer.DiscoveryBase.Logging;
using IBM.StaticAnalyzer.DotNetDiscovery.Logging;
using IBM.StaticAnalyzer.DotNetDiscovery.Readers;
using Microsoft.Build.Evaluation;
using Microsoft.Build.Framework;
using System.IO;
using System.Web.Compilation;

namespace IBM.StaticAnalyzer.DotNetDiscovery.Managers
{
    public class SABuildManager
    {
        /// <summary>
        /// Folder name created next to targetDir, inside targetDir's parent directory.
        /// </summary>
        private static readonly string PUBLISH_DIR = "pub";

        /// <summary>
        /// Double-checked locking: volatile ensures that a thread skipping the lock sees a fully
        /// constructed instance.
        /// </summary>
        private static volatile SABuildManager m_instance = null;
        private static object m_lock = new object();

        private static string m_config = null;
        private static string m_platform = null;

        private SABuildManager() { }

        public static SABuildManager Instance
        {
            get
            {
                if (m_instance == null)
                {
                    lock (m_lock)
                    {
                        if (m_instance == null) { m_instance = new SABuildManager(); }

                    }
                }

                return m_instance;
            }
        }

        public void setBuildConfig(string configuration)
        {
            if (configuration != null)
            {
                // The input is split once on "^|": "Debug^|x64" gives Config "Debug" and Platform
                // "x64", and "A^|B^|C" gives "A" and "B^|C". Input with no separator, or with an
                // empty half such as "^|x64", yields one part and leaves the previous values
                // unchanged.
                string[] name_value = configuration.Split(new string[] { "^|" }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (name_value.Length == 2)
                {
                    m_config = name_value[0];
                    m_platform = name_value[1];
                }
            }
        }

        public string Config { get { return m_config; } }

        public string Platform { get { return m_platform; } }

        public bool buildProject(Project project)
        {
            return buildProject(project, null);
        }

        public bool buildProject(Project project, string target)
        {
            List<ILogger> logger = new List<ILogger>();
            logger.Add(new BuildLogger());

            // Returns MSBuild's success flag for the target; errors arrive only through the
            // BuildLogger, not as exceptions.
            return project.Build(target, logger);
        }

        public bool precompileWebSite(string sourceDir, string targetDir, Project project = null)
        {
            if (Directory.Exists(targetDir))
            {
                // The target directory is deleted recursively first, so a previous precompile
                // output never survives.
                Directory.Delete(targetDir, true);
            }
            //  MSBUILD publish expects the directory to not exist before it publishes the
            //  web project. The publish directory needs to be created in a differnt location.
            //  Because of that we are doing it in the parent directory of the targetDir.
            String parentDir = Directory.GetParent(targetDir).FullName;
            parentDir = Path.Combine(parentDir, PUBLISH_DIR);

            // Publishing happens only when a project is passed. If publishing fails,
            // precompilation still runs from the original sourceDir. Example: targetDir out\site
            // publishes to out\pub, then precompiles out\pub into out\site.
            if (project != null && publishSite(project, parentDir))
            {
                sourceDir = parentDir;
            }
            ClientBuildManagerParameter parms = new ClientBuildManagerParameter();
            // Overwrite the target, include debug information and clean before compiling.
            parms.PrecompilationFlags = PrecompilationFlags.OverwriteTarget | PrecompilationFlags.ForceDebug |
                                        PrecompilationFlags.Clean;

            ClientBuildManager cbm = new ClientBuildManager("/precompile", sourceDir, targetDir, parms);
            try
            {
                LogManager.Instance.log(new Message(MessageType.INFO, Messages.Messages.GetString("precompile.website", sourceDir)));
                cbm.PrecompileApplication(new PrecompileCallBack(),true);
            }
            catch (System.Exception e)
            {
                LogManager.Instance.log(new Message(MessageType.ERROR, Messages.Messages.GetString("precompile.failed")), e);
                return false;
            }
            finally
            {
                // Unload runs whether precompilation succeeded or threw, and the success message
                // below is logged only when no exception occurred.
                cbm.Unload();

            }

            LogManager.Instance.log(new Message(MessageType.INFO, Messages.Messages.GetString("precompile.success", targetDir)));

            return true;
        }

        public bool publishCoreApp(Project project, string dir)
        {
            //  delete dir if it exist
            if (Directory.Exists(dir))
            {
                Directory.Delete(dir, true);
            }

            // Every property here is set on the caller's project object and remains set after this
            // method returns.
            project.SetProperty(DotNetDiscoveryConstants.DELETE_EXISTING_FILES, "true");
            project.SetProperty(DotNetDiscoveryConstants.DEBUG_TYPE, "full"); // include debugging information
            project.SetProperty(DotNetDiscoveryConstants.RAZOR_COMPILE_ON_PUBLISH, "true");
            project.SetProperty(DotNetDiscoveryConstants.PUBLISH_Dir, dir);
            project.SetProperty(DotNetDiscoveryConstants.RESTORE_NO_CACHE, "true"); // clear cache
            project.SetProperty(DotNetDiscoveryConstants.RESTORE_RECURSIVE, "true");
            project.SetProperty(DotNetDiscoveryConstants.COPY_LOCAL_ASSEMBLIES, "true"); // copy dependencies
            project.SetProperty("RuntimeIdentifier", DotNetDiscoveryConstants.WIN_X64); // 64-bit Core App

            project.ReevaluateIfNecessary();

            // The restore result is ignored; only the result of the Publish build is returned.
            buildProject(project, DotNetDiscoveryConstants.RESTORE);

            //  MSBuild will output to the publish folder set above
            return buildProject(project, DotNetDiscoveryConstants.PUBLISH);
        }

        private bool publishSite(Project project, string dir)
        {   
            // Reads the solution file from SolutionManager, so it relies on
            // SolutionManager.initialize having run.
            String vsVersion = SolutionPeeker.getVersion(SolutionManager.Instance.SolutionFile);
            project.SetProperty(DotNetDiscoveryConstants.VS_VERSION, vsVersion);
            project.SetProperty(DotNetDiscoveryConstants.DELETE_EXISTING_FILES, "True");
            project.SetProperty(DotNetDiscoveryConstants.EXCLUDE_APP_DATA, "False");
            project.SetProperty(DotNetDiscoveryConstants.WEB_PUBLISH_METHOD, "FileSystem");
            project.SetProperty(DotNetDiscoveryConstants.PUBLISH_URL, dir);

            project.ReevaluateIfNecessary();

            // Builds the web publish target, which writes the site to the PUBLISH_URL directory
            // set above.
            return buildProject(project, DotNetDiscoveryConstants.WEB_PUBLISH);
        }
    }
}
