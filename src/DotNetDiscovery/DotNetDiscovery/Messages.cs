/*
 * Looks up message texts by key in a key=value resource embedded in the running assembly, then
 * fills in placeholders from arguments. GetString goes through the res property, which builds a
 * MyResourceManager on first use. That constructor picks the resource closest to the current
 * culture and loads every entry into a map once. Later calls read only that map. An unknown key
 * gives an empty string rather than null.
 */
using System;
using System.Reflection;
using System.Resources;
using System.Globalization;
using System.IO;
using System.Collections;

namespace IBM.StaticAnalyzer.DotNetDiscovery.Messages
{
    public sealed class Messages
    {

        /// <summary>
        /// Starts null and is set once by res. After that every lookup reuses the same loaded map.
        /// </summary>
        private static ResourceManager m_res;
      

        private Messages()
        {
        }

        public static String GetString(String key)
        {
            return GetString(key, null);
        }

        /// <summary>
        /// With null or no args the stored text comes back untouched, so braces in it are not
        /// treated as placeholders. Example: "Done {0}" with args ["x"] gives "Done x".
        /// </summary>
        public static String GetString(String key, params String[] args)
        {
            String str = res.GetString(key);

            // The map-backed GetString already gives an empty string for unknown keys. This guard
            // keeps the result non-null regardless.
            if (str == null)
            {
                str = string.Empty;
            }

            if (args != null && args.Length > 0)
            {
                // Placeholders use string.Format's {0}, {1} style. A text naming more placeholders
                // than args are given makes string.Format throw a FormatException.
                str = string.Format(CultureInfo.CurrentCulture, str, args);
            }
            return str;
        }

        private static ResourceManager res
        {
            get
            {
                if (m_res == null)
                {
                    m_res = new MyResourceManager();
                }
                return m_res;
            }
        }

        private sealed class MyResourceManager : ResourceManager
        {
            /// <summary>
            /// Key-to-value strings from the chosen resource, filled once by the constructor.
            /// </summary>
            private readonly Hashtable m_map;

            public MyResourceManager()
            {
                m_map = new Hashtable();
                Assembly asm = Assembly.GetExecutingAssembly();
                CultureInfo culture = CultureInfo.CurrentCulture;
                readResourceFile(asm, culture);
            }

            /// <summary>
            /// Tries resource names from most to least specific. For culture "fr-CA" it tries
            /// messages_fr_CA, then the name from culture.ToString(), then messages_fr, and finally
            /// messages with no suffix.
            /// </summary>
            private void readResourceFile(Assembly asm, CultureInfo culture)
            {
                string props = ".properties";

                //First try to find the resource file that matches the current culture
                string resourceName = "DotNetDiscovery.Resource_Files.messages_" + culture.Name.Replace("-", "_") + props;

                Stream contents = asm.GetManifestResourceStream(resourceName);

                //Didn't find a resource ... doh, let's try to match at least the language
                if (contents == null)
                {
                    resourceName = "DotNetDiscovery.Resource_Files.messages_" + culture.ToString().Replace("-", "_") + props;
                    contents = asm.GetManifestResourceStream(resourceName);
                    if (contents == null)
                    {
                        resourceName = "DotNetDiscovery.Resource_Files.messages_" + culture.TwoLetterISOLanguageName + props;
                        contents = asm.GetManifestResourceStream(resourceName);
                        if (contents == null)
                        {
                            contents = asm.GetManifestResourceStream("DotNetDiscovery.Resource_Files.messages" + props);
                        }
                    }
                }

                // Only whole lines are trimmed. Blank lines and '#' lines are skipped. The split
                // is at the first '=', so a value may itself contain '='. A line with no '=' or
                // starting with '=' is ignored. A later duplicate key replaces the earlier one. "a
                // = b" gives the key "a " and the value " b".
                using (StreamReader rdr = new StreamReader(contents))
                {
                    string line;
                    while ((line = rdr.ReadLine()) != null)
                    {
                        line = line.Trim();
                        if (line.Length > 0 && !line.StartsWith("#"))
                        {
                            int pos = line.IndexOf("=");
                            if (pos > 0)
                            {
                                string key = line.Substring(0, pos);
                                string value = line.Substring(pos + 1);
                                m_map[key] = value;
                            }
                        }
                    }
                }

            }

            /// <summary>
            /// Answers only from the map. A key absent from the resource gives an empty string,
            /// never null.
            /// </summary>
            public override string GetString(string key)
            {
                if (m_map.ContainsKey(key))
                {
                    return m_map[key] as string;
                }
                return string.Empty;
            }
        }
    }
}
