/*
 * Writes typed messages through one shared instance, created on first access to Instance; the
 * exception variant appends only the exception's Message text, not its stack trace.
 */
using System;

namespace IBM.StaticAnalyzer.DiscoveryBase.Logging
{
    // standard output carries the discovered targets, so every message goes to standard error
    public class LogManager
    {
        private static volatile LogManager m_instance = null;
        private static object m_lock = new object();

        private LogManager() { }

        public static LogManager Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner one stops two threads that both saw null from each creating one;
                // volatile makes the stored reference visible to every thread.
                if (m_instance == null)
                {
                    lock (m_lock)
                    {
                        if (m_instance == null) { m_instance = new LogManager(); }
                    }
                }

                return m_instance;
            }
        }

        public void log(Message message)
        {
            Console.Error.WriteLine("{0}: {1}", message.Type, message.Text);
        }

        public void log(Message message, Exception e)
        {
            Console.Error.WriteLine("{0}: {1} {2}", message.Type, message.Text, e.Message);
        }
    }
}
