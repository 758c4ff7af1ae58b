/*
 * Reads switches of the form -name or -name=value from a command line. Entries that do not start
 * with a dash, such as the executable path or a callback URL, are skipped.
 */
using System;
using System.Collections.Generic;

namespace QualeRo.Utils
{
    internal class CommandLineArguments
    {
        /// <summary>
        /// Switch names without their dash, compared case-insensitively.
        /// </summary>
        private readonly Dictionary<string, string> switches = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

        internal CommandLineArguments(string[] args)
        {
            foreach (string arg in args)
            {
                if (string.IsNullOrEmpty(arg) || !arg.StartsWith("-"))
                {
                    continue;
                }

                string entry = arg.TrimStart('-');
                int equals = entry.IndexOf('=');
                if (equals < 0)
                {
                    // A bare flag such as -identifier is present but has no value.
                    switches[entry] = "true";
                }
                else
                {
                    switches[entry.Substring(0, equals)] = entry.Substring(equals + 1);
                }
            }
        }

        /// <summary>
        /// Null when the switch was not given, "true" for a bare flag, else its value: for
        /// "-language=fr", this["language"] is "fr".
        /// </summary>
        internal string this[string name]
        {
            get { return switches.TryGetValue(name, out string value) ? value : null; }
        }
    }
}
