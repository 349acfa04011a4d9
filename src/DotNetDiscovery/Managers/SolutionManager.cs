/*
 * Singleton that keeps the solution loaded by SolutionLoader together with its file path.
 * ProjectLoader uses the solution's collection, and SABuildManager reads the file path. initialize
 * loads the solution right away. Solution stays null if loading failed, but Initialized becomes
 * true either way.
 */
using IBM.StaticAnalyzer.DiscoveryBase;
using IBM.StaticAnalyzer.DotNetDiscovery.Loaders;
using IBM.StaticAnalyzer.DotNetDiscovery.Messages;
using IBM.StaticAnalyzer.DotNetDiscovery.Readers;
using Microsoft.Build.Evaluation;

namespace IBM.StaticAnalyzer.DotNetDiscovery.Managers
{
    public class SolutionManager
    {
        private static volatile SolutionManager m_instance = null;
        private static object m_lock = new object();

        private Project m_solution;
        private string m_solution_file;
        /// <summary>
        /// Records only that initialize was called, not that the solution loaded; check Solution
        /// for null separately.
        /// </summary>
        private bool m_initialized;

        private SolutionManager() { }

        public static SolutionManager Instance
        {
            get
            {
                if (m_instance == null)
                {
                    lock (m_lock)
                    {
                        if (m_instance == null) { m_instance = new SolutionManager(); }

                    }
                }

                return m_instance;
            }
        }

        public void initialize(string solution)
        {
            // Calling initialize again replaces the stored solution and path with the newly given
            // ones.
            SolutionLoader loader = new SolutionLoader(solution);
            m_solution = loader.getSolution();
            m_solution_file = solution;            
            m_initialized = true;
        }

        public Project Solution
        {
            get { return m_solution; }
        }

        public string SolutionFile
        {
            get { return m_solution_file; }
        }
        
        public bool Initialized
        {
            get { return m_initialized; }
        }
    }
}
