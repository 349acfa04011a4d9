// Stand-in for ASP.NET's precompiler (System.Web.Compilation.ClientBuildManager and the types beside it), which is
// in no package for .NET and throws in Mono. It compiles nothing: PrecompileApplication lays the site's files,
// bin/ included, into the target folder as its flags say, and reports each file to the callback as progress.
using System;
using System.CodeDom.Compiler;
using System.IO;

namespace System.Web
{
    public class ParserError
    {
        public string ErrorText { get; set; }
    }
}

namespace System.Web.Compilation
{
    [Flags]
    public enum PrecompilationFlags
    {
        Default = 0,
        OverwriteTarget = 1,
        ForceDebug = 2,
        Clean = 4
    }

    public class ClientBuildManagerParameter
    {
        public PrecompilationFlags PrecompilationFlags { get; set; }
    }

    public class ClientBuildManagerCallback
    {
        public virtual void ReportCompilerError(CompilerError error)
        {
        }

        public virtual void ReportParseError(ParserError error)
        {
        }

        public virtual void ReportProgress(string message)
        {
        }
    }

    public class ClientBuildManager
    {
        private const string DEBUG_SYMBOLS = ".pdb";

        private string m_source;
        private string m_target;
        private PrecompilationFlags m_flags;

        public ClientBuildManager(string appVirtualDir, string appPhysicalSourceDir, string appPhysicalTargetDir, ClientBuildManagerParameter parameter)
        {
            m_source = appPhysicalSourceDir;
            m_target = appPhysicalTargetDir;
            m_flags = parameter.PrecompilationFlags;
        }

        public void PrecompileApplication(ClientBuildManagerCallback callback, bool forceCleanBuild)
        {
            if (!Directory.Exists(m_source))
            {
                throw new DirectoryNotFoundException(m_source);
            }
            if (Directory.Exists(m_target))
            {
                if (!m_flags.HasFlag(PrecompilationFlags.OverwriteTarget))
                {
                    throw new IOException(m_target);
                }
                if (forceCleanBuild || m_flags.HasFlag(PrecompilationFlags.Clean))
                {
                    Directory.Delete(m_target, true);
                }
            }
            foreach (string file in Directory.GetFiles(m_source, "*", SearchOption.AllDirectories))
            {
                //debug symbols go with the site only when it is precompiled for debugging
                if (file.EndsWith(DEBUG_SYMBOLS) && !m_flags.HasFlag(PrecompilationFlags.ForceDebug))
                {
                    continue;
                }
                string target = Path.Combine(m_target, Path.GetRelativePath(m_source, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
                callback.ReportProgress(target);
            }
        }

        public void Unload()
        {
        }
    }
}
