// Stand-in for Microsoft.Build.BuildEngine.SolutionWrapperProject: the old MSBuild engine that made a project of a
// solution is in no package for .NET. Microsoft.Build.Construction.SolutionFile finds the projects; the web sites'
// WebsiteProperties sections and the Visual Studio version, which it keeps to itself, are read from the text here.
using System.IO;
using System.Xml.Linq;
using Microsoft.Build.Construction;
using Microsoft.Build.Framework;

namespace Microsoft.Build.BuildEngine
{
    public static class SolutionWrapperProject
    {
        private static readonly string[] WEB_SITE_PATHS = { "VirtualPath", "PhysicalPath", "TargetPath" };

        // the project XML: one ProjectReference item a project, Project_<GUID>_AspNet<path> properties a web site
        public static string Generate(string solutionPath, string toolsVersionOverride, BuildEventContext projectBuildEventContext)
        {
            XElement properties = new XElement("PropertyGroup");
            XElement items = new XElement("ItemGroup");
            foreach (ProjectInSolution project in SolutionFile.Parse(Path.GetFullPath(solutionPath)).ProjectsInOrder)
            {
                if (project.ProjectType == SolutionProjectType.KnownToBeMSBuildFormat)
                {
                    items.Add(new XElement("ProjectReference", new XAttribute("Include", project.RelativePath)));
                }
            }

            string guid = null;
            foreach (string line in File.ReadLines(solutionPath))
            {
                string[] pair = line.Split('=', 2);
                string key = pair[0].Trim();
                string value = (pair.Length == 2) ? pair[1].Trim().Trim('"') : string.Empty;
                if (key.StartsWith("Project("))
                {
                    guid = value.Substring(value.LastIndexOf('{') + 1).TrimEnd('"', '}');
                }
                else if (key.Equals("EndProject"))
                {
                    guid = null;
                }
                else if (key.Equals("VisualStudioVersion"))
                {
                    setProperty(properties, "VisualStudioVersion", string.Join(".", value.Split('.'), 0, 2));
                }
                else if (guid != null && key.Equals("TargetFrameworkMoniker"))
                {
                    setProperty(properties, "TargetFrameworkVersion", value.Substring(value.IndexOf("%3D") + 3));
                }
                else if (guid != null && key.Contains("AspNetCompiler."))
                {
                    //from Visual Studio 2010 on once a configuration, as Debug.AspNetCompiler.VirtualPath: the first one counts
                    string path = key.Substring(key.LastIndexOf('.') + 1);
                    if (System.Array.IndexOf(WEB_SITE_PATHS, path) != -1)
                    {
                        setProperty(properties, "Project_" + guid + "_AspNet" + path, value.Replace('\\', Path.DirectorySeparatorChar));
                    }
                }
            }
            return new XElement("Project", properties, items).ToString();
        }

        private static void setProperty(XElement properties, string name, string value)
        {
            if (properties.Element(name) == null)
            {
                properties.Add(new XElement(name, value));
            }
        }
    }
}
