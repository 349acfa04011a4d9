/*
 * Reads a solution file as plain text to find its "Format Version" header and decides from it
 * whether the solution can be loaded. isSupported needs a parsed major version of 11 or more. Any
 * read or parse failure counts as version 0 and so as unsupported.
 */
using System;
using System.Globalization;
using System.IO;
using IBM.StaticAnalyzer.DiscoveryBase.Logging;

namespace IBM.StaticAnalyzer.DotNetDiscovery.Readers
{
    using Messages = IBM.StaticAnalyzer.DotNetDiscovery.Messages.Messages;
    internal class SolutionPeeker
    {
        public static bool isSupported(string sln)
        {
            return getVersion_(sln) >= 11;
        }

        public static string getVersion(string sln)
        {
            string version = null;
            try
            {
                using (StreamReader reader = new StreamReader(sln))
                {
                    while (!reader.EndOfStream)
                    {
                        string line = reader.ReadLine();
                        int index;
                        if ((index = line.IndexOf("Format Version")) != -1)
                        {
                            // The marker is 14 characters long, so Remove keeps only the text
                            // after it; for "Format Version 12.00" that is " 12.00".
                            version = line.Remove(0, index + 14);
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.Instance.log(new Message(MessageType.ERROR, Messages.GetString("solution.read.exception")), ex);
            }
            // Null when no line has the marker or the file could not be read.
            if (string.IsNullOrEmpty(version))
            {
                return version;
            }
            // Drops the last character and trims, so " 12.00" becomes "12.0", which getVersion_
            // still parses as 12 because NumberStyles.Any allows a decimal point with a zero
            // fraction.
            version = version.Substring(0, version.Length - 1);
            return version.Trim();
        }

        private static int getVersion_(string sln)
        {
            int version = 0;
            string sVersion = getVersion(sln);
            if (sVersion != null)
            {
                try
                {
                    Int32.TryParse(sVersion, NumberStyles.Any, CultureInfo.InvariantCulture, out version);
                }
                catch (Exception ex)
                {
                    LogManager.Instance.log(new Message(MessageType.ERROR, Messages.GetString("solution.read.exception")), ex);
                }
            }
            return version;
        }
    }
}
