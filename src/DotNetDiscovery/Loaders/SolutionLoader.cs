/*
 * Turns a solution file into an in-memory MSBuild project. It generates the solution wrapper
 * project XML and loads that text into the global ProjectCollection. SolutionManager keeps the
 * result, and ProjectLoader then loads individual projects into the same collection. Any failure
 * is logged and leaves the solution null.
 */
using IBM.StaticAnalyzer.DiscoveryBase;
using IBM.StaticAnalyzer.DiscoveryBase.Logging;
using IBM.StaticAnalyzer.DotNetDiscovery.Messages;
using Microsoft.Build.BuildEngine;
using Microsoft.Build.Evaluation;
using Microsoft.Build.Exceptions;
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace IBM.StaticAnalyzer.DotNetDiscovery.Loaders
{
    class SolutionLoader : ILoader
    {
        private Microsoft.Build.Evaluation.Project m_solution;
        private string m_solution_file;
        
        public SolutionLoader(string solution)
        {
            //  load the given solution as a project
            m_solution_file = solution;
        }

        public void load()
        {
            try
            {
                String projectString = SolutionWrapperProject.Generate(m_solution_file, null, null);
                // The generated XML string is encoded as UTF-16 bytes and read back through a
                // MemoryStream, so no file is written to disk.
                XmlTextReader thereader = new XmlTextReader(new System.IO.MemoryStream(Encoding.Unicode.GetBytes(projectString)));
                m_solution = ProjectCollection.GlobalProjectCollection.LoadProject(thereader);
            }
            catch (Exception e)
            {
                LogManager.Instance.log(new Message(MessageType.ERROR, Messages.Messages.GetString("solution.load.error")), e);
            }
        }

        public Microsoft.Build.Evaluation.Project getSolution()
        {
            if (m_solution == null) { load(); }

            // While the solution is null, every call attempts loading again; once loaded, every
            // call reevaluates it so property changes made since the last call are visible.
            if(m_solution != null) { m_solution.ReevaluateIfNecessary(); }
            return m_solution;
        }
    }
}
