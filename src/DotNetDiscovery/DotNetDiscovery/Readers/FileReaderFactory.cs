/*
 * Turns one discovery input string into the reader that handles it. An existing file is dispatched
 * on its extension to an assembly, C++ project, managed project or solution reader. A missing path
 * that parses as a GUID is treated as a web site of the solution already loaded. Every rejected
 * input is logged and yields null, so callers must check the result.
 */
using System;
using IBM.StaticAnalyzer.DiscoveryBase;
using IBM.StaticAnalyzer.DiscoveryBase.Logging;
using IBM.StaticAnalyzer.DotNetDiscovery.Providers;

namespace IBM.StaticAnalyzer.DotNetDiscovery.Readers {
    using Messages = IBM.StaticAnalyzer.DotNetDiscovery.Messages.Messages;
    public class FileReaderFactory : IReaderFactory {
        IReader IReaderFactory.getReader(string file) {
            // Null and empty input return null without any log entry.
            if (file == null || file.Equals(string.Empty)) {
                return null;
            }
            IReader reader;
            //file not found
            if (!System.IO.File.Exists(file)) {
                Guid parsed;
                // The GUID test runs only when no file exists at that path, so an existing file is
                // always dispatched by its extension.
                if (Guid.TryParse(file, out parsed)) {
                    LogManager.Instance.log(new Message(MessageType.INFO, Messages.GetString("website.added")));
                    return new WebSiteReader(new MSBuildWebSiteProvider(file));
                }
                LogManager.Instance.log(new Message(MessageType.WARNING, Messages.GetString("target.missing", file)));
                return null;
            }
            
            reader = null;
            // Matching is on the lower-cased extension, so "App.DLL" and "app.dll" both reach the
            // assembly case.
            switch (System.IO.Path.GetExtension(file).ToLower()) {
                case ".dll":
                case ".exe":
                    reader = new AssemblyReader(file);
                    break;
                case ".vcxproj":
                    LogManager.Instance.log(new Message(MessageType.INFO, Messages.GetString("project.added", file)));
                    reader = new CppProjectReader(new MSBuildCppProjectProvider(file));
                    break;
                case ".csproj":
                case ".vbproj":
                    LogManager.Instance.log(new Message(MessageType.INFO, Messages.GetString("project.added", file)));
                    reader = new ProjectReader(new MSBuildProjectProvider(file));
                    break;
                case ".sln":
                    // Solutions whose format version is below 11 are logged as unsupported and
                    // leave reader null.
                    if (SolutionPeeker.isSupported(file)) {
                        LogManager.Instance.log(new Message(MessageType.INFO, Messages.GetString("solution.added", file)));
                        reader = new SolutionReader(new MSBuildSolutionProvider(file), this);
                    }
                    else {
                        LogManager.Instance.log(new Message(MessageType.WARNING, Messages.GetString("solution.not.supported", file)));
                    }
                    break;
                default:
                    LogManager.Instance.log(new Message(MessageType.ERROR, Messages.GetString("item.unsupported", file)));
                    break;
            }
            return reader;
        }
    }
}
