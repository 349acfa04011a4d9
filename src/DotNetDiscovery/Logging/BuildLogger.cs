/*
 * Forwards MSBuild build events to the shared LogManager. Project start and finish are logged as
 * INFO, warnings as WARNING and errors as ERROR. Ordinary build messages are logged only in debug
 * mode. SABuildManager attaches a new instance to each Project.Build call, so MSBuild calls
 * Initialize once per build.
 */
using IBM.StaticAnalyzer.DiscoveryBase;
using IBM.StaticAnalyzer.DiscoveryBase.Logging;
using Microsoft.Build.Framework;

namespace IBM.StaticAnalyzer.DotNetDiscovery.Logging
{
    class BuildLogger : Microsoft.Build.Utilities.Logger
    {
        /// <summary>
        /// Routing depends only on these subscriptions and on DotNetUtils.isDebug; the base
        /// Logger's Verbosity setting is never read.
        /// </summary>
        public override void Initialize(IEventSource source)
        {
            source.ProjectStarted += new ProjectStartedEventHandler(projectStarted);
            source.ProjectFinished += new ProjectFinishedEventHandler(projectFinished);
            source.MessageRaised += new BuildMessageEventHandler(messageRaised);
            source.WarningRaised += new BuildWarningEventHandler(warningRaised);
            source.ErrorRaised += new BuildErrorEventHandler(errorRaised);
        }

        void projectStarted(object sender, ProjectStartedEventArgs e)
        {
            log(MessageType.INFO, e.Message);
        }

        void projectFinished(object sender, ProjectFinishedEventArgs e)
        {
            log(MessageType.INFO, e.Message);
        }

        void messageRaised(object sender, BuildMessageEventArgs e)
        {
            // Ordinary messages are the most numerous build events, so they are dropped unless
            // debug mode is on.
            if (DotNetUtils.isDebug())
            {
                log(MessageType.INFO, e.Message);
            }
        }

        void warningRaised(object sender, BuildWarningEventArgs e)
        {
            log(MessageType.WARNING, e.Message);
        }

        void errorRaised(object sender, BuildErrorEventArgs e)
        {
            log(MessageType.ERROR, e.Message);
        }

        /// <summary>
        /// Every handler forwards only the event's Message text; file, line and code details of
        /// warnings and errors are not passed on.
        /// </summary>
        private void log(string type, string message)
        {
            LogManager.Instance.log(new Message(type, message));
        }
    }
}
