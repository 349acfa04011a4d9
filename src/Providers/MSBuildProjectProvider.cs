/*
 * Wraps one loaded MSBuild project and answers the provider questions from its evaluated
 * properties and items. getOutput actually builds. .NET Core projects are published into a temp
 * folder named after the project. Other projects are built with full debug information, and their
 * web apps are also precompiled. The returned path points at the produced binary, deps file or bin
 * folder. References come from running the reference-resolution target on a separate instance.
 * Paths are returned with forward slashes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using IBM.StaticAnalyzer.DiscoveryBase;
using IBM.StaticAnalyzer.DotNetDiscovery.Loaders;
using IBM.StaticAnalyzer.DotNetDiscovery.Managers;
using Microsoft.Build.Evaluation;
using Microsoft.Build.Execution;
using Microsoft.Build.Framework;

namespace IBM.StaticAnalyzer.DotNetDiscovery.Providers
{
    internal class MSBuildProjectProvider : IProjectProvider
    {
        private Project m_project;

        public MSBuildProjectProvider(string project)
        {
            // isValidProject is the only member that tolerates a null project.
            m_project = new ProjectLoader(project).getProject();
        }

        string IProjectProvider.getName()
        {
            return getName_();
        }

        string IProjectProvider.getOutput()
        {
            string output;
            if (isDotNetCore())
            {
                string publishDir = Path.Combine(Path.GetTempPath(), getName_());
                SABuildManager.Instance.publishCoreApp(m_project, publishDir);
                if (isWebApp())
                {
                    string[] deps = Directory.GetFiles(publishDir, "*.deps.json");
                    // The first *.deps.json in the publish folder is a web app's output; when none
                    // exists, the output is an empty string.
                    output = (deps != null && deps.Length != 0) ? deps[0] : string.Empty; //should only be one deps file in a publishing directory
                }
                else
                {
                    output = Path.Combine(publishDir, getProperty(DotNetDiscoveryConstants.TARGET_FILE_NAME));
                }
            }
            else
            {
                // The debug type is set and the project re-evaluated before building, so the build
                // runs with full debug information.
                m_project.SetProperty(DotNetDiscoveryConstants.DEBUG_TYPE, "full");
                m_project.ReevaluateIfNecessary();
                SABuildManager.Instance.buildProject(m_project);

                if (isWebApp())
                {
                    string physicalPath = getProperty(DotNetDiscoveryConstants.PROJECT_DIR);
                    output = Path.Combine(Path.GetTempPath(), getName_());
                    SABuildManager.Instance.precompileWebSite(physicalPath, output, m_project);
                    // A precompiled web app reports the BIN folder under temp/<project name>, not
                    // a single file.
                    output = Path.Combine(output, DotNetDiscoveryConstants.BIN);
                }
                else
                {
                    output = getProperty(DotNetDiscoveryConstants.TARGET_PATH);
                }
            }
            return output.Replace(DotNetDiscoveryConstants.BACKSLASH, DotNetDiscoveryConstants.FWDSLASH);
        }

        string IProjectProvider.getFrameworkVersion()
        {
            return getProperty(DotNetDiscoveryConstants.TARGET_FRAMEWORK_VERSION);
        }

        List<string> IProjectProvider.getReferences()
        {
            List<string> refs = new List<string>();
            // Building a separate ProjectInstance runs the target without changing m_project, and
            // the empty logger set keeps the build silent. The build result is not checked, so the
            // answer is whatever REFERENCE_PATH items the instance holds afterwards.
            ProjectInstance tempInstance = m_project.CreateProjectInstance();
            //this is not ideal...
            //because Roslyn compilations build, but don't produce the 'resolver.outputs' file, it is the only(?) way discover local project references...
            tempInstance.Build(DotNetDiscoveryConstants.RESOLVE_REFERENCES, new HashSet<ILogger>());

            ICollection<ProjectItemInstance> newRefs = tempInstance.GetItems(DotNetDiscoveryConstants.REFERENCE_PATH);
            foreach (ProjectItemInstance item in newRefs)
            {
                refs.Add(item.EvaluatedInclude.Replace(DotNetDiscoveryConstants.BACKSLASH, DotNetDiscoveryConstants.FWDSLASH));
            }
            return refs;
        }

        string IProjectProvider.getSources()
        {
            List<string> srcs = new List<string>();
            foreach (ProjectItem item in m_project.GetItems(DotNetDiscoveryConstants.COMPILE))
            {
                // Compile items are returned as written in the project and are not made absolute,
                // unlike the C++ sources.
                srcs.Add(item.EvaluatedInclude.Replace(DotNetDiscoveryConstants.BACKSLASH, DotNetDiscoveryConstants.FWDSLASH));
            }
            return DotNetUtils.convertToString(srcs);
        }

        bool IProjectProvider.isValidProject()
        {
            return m_project != null;
        }

        protected Project getProject()
        {
            return m_project;
        }

        private string getName_()
        {
            return getProperty(DotNetDiscoveryConstants.PROJECT_NAME);
        }

        protected string getProperty(string property)
        {
            // MSBuild returns an empty string for an undefined property, so callers compare and
            // split its result without null checks.
            return m_project.GetPropertyValue(property);
        }

        private bool isWebApp()
        {
            if (isDotNetCore())
            {
                foreach (ProjectItem item in m_project.GetItems(DotNetDiscoveryConstants.PROJECT_CAPABILITY))
                {
                    // A .NET Core project counts as a web app when any ProjectCapability item
                    // contains ASP_NET_CORE or WEB; other projects need the fixed GUID in
                    // PROJECT_TYPE_GUIDS.
                    if (item.EvaluatedInclude.Contains(DotNetDiscoveryConstants.ASP_NET_CORE) || item.EvaluatedInclude.Contains(DotNetDiscoveryConstants.WEB))
                    {
                        return true;
                    }
                }
                return false;
            }
            return getProperty(DotNetDiscoveryConstants.PROJECT_TYPE_GUIDS).Contains("349c5851-65df-11da-9384-00065b846f21");
        }

        private bool isDotNetCore()
        {
            return getProperty(DotNetDiscoveryConstants.TARGET_FRAMEWORK_IDENTIFIER).Equals(DotNetDiscoveryConstants.DOTNET_CORE_APP);
        }
    }
}
