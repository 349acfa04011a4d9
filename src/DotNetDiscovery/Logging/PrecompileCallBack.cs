/*
 * Receives ASP.NET precompilation callbacks from the ClientBuildManager in
 * SABuildManager.precompileWebSite. Compiler and parse errors are copied to LogManager as ERROR
 * messages, and progress text is logged only in debug mode.
 */
using IBM.StaticAnalyzer.DiscoveryBase;
using IBM.StaticAnalyzer.DiscoveryBase.Logging;
using System.Web;
using System.Web.Compilation;

namespace IBM.StaticAnalyzer.DotNetDiscovery.Logging
{
    class PrecompileCallBack : ClientBuildManagerCallback
    {
        override public void ReportCompilerError(System.CodeDom.Compiler.CompilerError error)
        {
            // The base implementation runs first, so default error handling is kept and logging is
            // added on top of it.
            base.ReportCompilerError(error);
            LogManager.Instance.log(new Message(MessageType.ERROR, error.ErrorText));
        }

        public override void ReportParseError(ParserError error)
        {
            base.ReportParseError(error);
            LogManager.Instance.log(new Message(MessageType.ERROR, error.ErrorText));
        }

        public override void ReportProgress(string message)
        {
            // Progress reports arrive throughout precompilation, so they are suppressed unless
            // debug mode is on; the base method is not called here.
            if (DotNetUtils.isDebug())
            {
                LogManager.Instance.log(new Message(MessageType.INFO, message));
            }
        }
    }
}
