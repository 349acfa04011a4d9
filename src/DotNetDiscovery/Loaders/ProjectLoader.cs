/*
 * Loads one MSBuild project file into an evaluated Project and applies the configuration and
 * platform held by SABuildManager. If SolutionManager already holds a solution, the project is
 * loaded into that solution's ProjectCollection; otherwise a standalone Project is created. An
 * InvalidProjectFileException with code MSB4019 or MSB4132 makes load_ call itself with the next
 * tools version, in the order default, 4.0, 12.0, 14.0. After that the FAIL sentinel ends the
 * chain with an error. load() swaps a still-null result for an empty Project, so getProject never
 * returns null.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using IBM.StaticAnalyzer.DiscoveryBase.Logging;
using Microsoft.Build.Evaluation;
using Microsoft.Build.Exceptions;
using IBM.StaticAnalyzer.DiscoveryBase;
using IBM.StaticAnalyzer.DotNetDiscovery.Messages;
using IBM.StaticAnalyzer.DotNetDiscovery.Managers;

namespace IBM.StaticAnalyzer.DotNetDiscovery.Loaders
{
    class ProjectLoader : ILoader
    {
        /// <summary>
        /// Path exactly as given to the constructor; it is used both for loading and in every log
        /// message.
        /// </summary>
        private string m_project_file;
        /// <summary>
        /// Stays null until load() runs; load() leaves it non-null, so the lazy check in getProject
        /// triggers loading at most once.
        /// </summary>
        private Project m_project;

        /// <summary>
        /// Sentinel from fallbackToolsVersion meaning the version sequence is used up; load_ stops
        /// on it and never passes it to MSBuild.
        /// </summary>
        private const string FAIL = "fail";

        public ProjectLoader(string project)
        {
            m_project_file = project;
        }

        public void load()
        {
            // A null tools version lets MSBuild choose its default for the first attempt; retries
            // supply explicit versions.
            load_(null);
            if (m_project == null)
            {
                // project could not be loaded, fall back to an empty project
                m_project = new Microsoft.Build.Evaluation.Project();
            }

        }

        public Project getProject()
        {
            if (m_project == null) { load(); }
            return m_project;
        }

        /// <summary>
        /// Runs only when setBuildConfig has supplied both values. Configuration is always set, but
        /// Platform is set only if it appears in the comma-separated AvailablePlatforms list and is
        /// not AnyCPU. For example, with AvailablePlatforms "x86,x64" and Platform "x64", both
        /// properties are set; with Platform "ARM", only Configuration is set.
        /// </summary>
        private void setConfig()
        {
            if (SABuildManager.Instance.Config != null && SABuildManager.Instance.Platform != null)
            {
                m_project.SetProperty(DotNetDiscoveryConstants.CONFIGURATION, SABuildManager.Instance.Config);

                //  some projects do not allow any CPU builds, so we make sure it does first.
                if (m_project.GetPropertyValue(DotNetDiscoveryConstants.AVAILABLEPLATFORMS).Split(',').Contains(SABuildManager.Instance.Platform))
                {
                    //  not supported by GetCompilersReferencePaths. Throws exception when reevaluating the project
                    if (!SABuildManager.Instance.Platform.Equals(DotNetDiscoveryConstants.ANYCPU))
                    {
                        m_project.SetProperty(DotNetDiscoveryConstants.PLATFORM, SABuildManager.Instance.Platform);
                    }
                }

                // Reevaluation makes later GetPropertyValue calls in load_ see values derived from
                // the properties just set.
                m_project.ReevaluateIfNecessary();
            }

        }

        /// <summary>
        /// Each failed attempt recurses with the next version, so one load makes at most four
        /// MSBuild attempts before the FAIL sentinel arrives.
        /// </summary>
        private void load_(string toolsVersion)
        {
            // this is a mechanism that allows us to attempt to load the project with a different tools version
            // 12.0 when we failed with version 4.0.
            if (toolsVersion != null && toolsVersion.Equals(FAIL))
            {
                LogManager.Instance.log(new Message(MessageType.ERROR, Messages.Messages.GetString("project.load.failed", m_project_file)));
                return;
            }

            try
            {
                /* trying to load the project from the solution project collection is important. A C# console application
                   that was loaded from a solution project collection will not be able to build an XAML configured project.
                   The XAML configured projects appear to rely on the version of msbuild that it is loaded into. Loading
                   a console application in the context of a solution project collection means that msbuild 4.0 is used
                   to build a 12.0 xaml project. This causes a build break.
                 */
                Project solution = SolutionManager.Instance.Solution;

                if (solution != null)
                {
                    m_project = solution.ProjectCollection.LoadProject(m_project_file, toolsVersion);
                }
                else
                {
                    m_project = new Project(m_project_file, null, toolsVersion);
                }

                setConfig();

                // Read after setConfig so the log shows the values actually in effect, including
                // project defaults when setConfig set nothing.
                String configuration = m_project.GetPropertyValue(DotNetDiscoveryConstants.CONFIGURATION);
                String platform = m_project.GetPropertyValue(DotNetDiscoveryConstants.PLATFORM);

                LogManager.Instance.log(new Message(MessageType.INFO, Messages.Messages.GetString("configuration.platform.used", configuration, platform)));

                //  Check for a C++ project whose architecture does not match the application's architecture. 
                //  This can happen for this reason: the DotNetDiscovery project's architecture is 64 by default.
                //  Since the DotNetDiscoery is used to cscan all project file type, we need to signal the C++
                //  user in cases where their app does not match the architecture.
                String platformArchitecture = m_project.GetPropertyValue("PlatformArchitecture");

                // GetPropertyValue returns an empty string for an undefined property, so these
                // Equals calls do not need null checks.
                if (m_project.GetPropertyValue("Language").Equals("C++") &&
                    platformArchitecture.Equals("32"))
                {
                    LogManager.Instance.log(new Message(MessageType.WARNING, Messages.Messages.GetString("warn.bad.platform")));
                }

                LogManager.Instance.log(new Message(MessageType.INFO, Messages.Messages.GetString("project.load.success", m_project_file)));
  
            }
            catch (InvalidProjectFileException e)
            {
                //  log that it failed, but recover and try an alternative tools version. This is to attempt
                //  to build C++ applications that are built with a DotNet version that is not 4.0
                LogManager.Instance.log(new Message(MessageType.ERROR, Messages.Messages.GetString("project.load.error", m_project_file)), e);

                // Only these two codes lead to a retry. Any other code ends loading here with only
                // the error logged, and load() then falls back to an empty project if nothing was
                // assigned.
                if (e.ErrorCode.Equals("MSB4019") // 12.0 targets
                    || e.ErrorCode.Equals("MSB4132")) // cannot determine build tools version
                {
                    LogManager.Instance.log(new Message(MessageType.INFO, Messages.Messages.GetString("project.load.retry")));
                    // Trace: the default attempt fails with MSB4019, then 4.0 and 12.0 fail, then
                    // 14.0 fails; the next call receives FAIL and logs project.load.failed.
                    load_(fallbackToolsVersion(toolsVersion));
                }

                return;
            }
            catch (IOException e)
            {
                // I/O failures are logged but never retried with another tools version.
                LogManager.Instance.log(new Message(MessageType.ERROR, Messages.Messages.GetString("project.load.error", m_project_file)), e);
            }
        }

        /// <summary>
        /// Maps the version that just failed to the next one to try; any version outside the
        /// sequence maps straight to FAIL.
        /// </summary>
        private string fallbackToolsVersion(string current_version)
        {
            switch (current_version)
            {
                case null:
                    return "4.0";
                case "4.0":
                    return "12.0";
                case "12.0":
                    return "14.0";
                default:
                    return FAIL;
            }
        }
    }
}
