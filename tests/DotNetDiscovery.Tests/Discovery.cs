/*
 * Test helpers that drive the discovery program the way a user would. A `dotnet` process is
 * started in a chosen working directory, and its exit code, stdout and stderr are returned. run
 * passes the program DLL as the first argument, and restore runs `dotnet restore` and asserts
 * success. makeFolder builds the target files in a fresh temporary directory.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace IBM.StaticAnalyzer.DotNetDiscovery.Tests
{
    // runs DotNetDiscovery as its user does, in a process of its own, and makes the targets it is given
    internal static class Discovery
    {
        private static readonly string m_program = Path.Combine(AppContext.BaseDirectory, "DotNetDiscovery.dll");

        /// <summary>
        /// The working directory is the given folder, so relative target names in args resolve
        /// against it.
        /// </summary>
        public static (int exitCode, string output, string errors) run(string directory, params string[] args)
        {
            return execute(directory, m_program, args);
        }

        public static void restore(string directory, string project)
        {
            Assert.Equal(0, execute(directory, "restore", project).exitCode);
        }

        // a new folder that holds the files given as pairs of a relative path and a text
        public static string makeFolder(params string[] files)
        {
            string directory = Directory.CreateTempSubdirectory("discovery").FullName;
            // Arguments must come in path/text pairs. An odd count makes files[i + 1] run past the
            // end and throw.
            for (int i = 0; i < files.Length; i += 2)
            {
                string path = Path.Combine(directory, files[i]);
                // Creates parent folders so that nested paths such as "lib/Lib.cs" can be written.
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, files[i + 1]);
            }
            return directory;
        }

        private static (int exitCode, string output, string errors) execute(string directory, string command, params string[] args)
        {
            ProcessStartInfo info = new ProcessStartInfo("dotnet") { WorkingDirectory = directory, RedirectStandardOutput = true, RedirectStandardError = true };
            info.ArgumentList.Add(command);
            foreach (string arg in args)
            {
                info.ArgumentList.Add(arg);
            }
            using (Process process = Process.Start(info))
            {
                // Stderr is drained asynchronously while stdout is read synchronously. Reading one
                // stream to its end before starting the other could leave the child blocked on a
                // full pipe.
                Task<string> errors = process.StandardError.ReadToEndAsync();
                string output = process.StandardOutput.ReadToEnd();
                // The process must have exited before ExitCode can be read.
                process.WaitForExit();
                return (process.ExitCode, output, errors.Result);
            }
        }
    }
}
