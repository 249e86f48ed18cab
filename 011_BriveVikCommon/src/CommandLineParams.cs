/*
 * Parses a command-line argument array into leading flags and the commands that follow, and can
 * pack them back into a tab-separated string that FromTabSeparatedString reads again. Element 0 is
 * kept as CurrentDirectory, and the arguments after it that start with / or - become flags. The
 * rest become commands, either numbered one by one or as key/value pairs. Valid records whether
 * parsing succeeded, and Default parses the process's own arguments on first use and caches the
 * result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;


namespace BriveVik.Common
{
    public class CommandLineParams
    {
        private CommandLineParams()
        { 
            m_CommandLineValid = true;
        }

        public bool Valid
        {
            get { return m_CommandLineValid; }
        }

        public static CommandLineParams Default
        {
            get
            {
                if (m_Default == null)
                    m_Default = Create(false);

                return m_Default;
            }
        }

        public static CommandLineParams Create(bool singleParams = false)
        {
            return FromCommandLine(System.Environment.GetCommandLineArgs(), singleParams);
        }

        public static CommandLineParams FromCommandLine(string[]commandLine, bool singleParams = false)
        {
            CommandLineParams result = new CommandLineParams();
            // The constructor sets the flag to true, so Valid ends up equal to what
            // FromStringArray returned.
            result.m_CommandLineValid = result.FromStringArray(commandLine, singleParams) ? result.m_CommandLineValid : false;

            return result;
        }

        public bool FromStringArray(string[] commandLine, bool singleParams = false)
        {
            // A single element parses as valid with no flags or commands; null or empty input is
            // invalid.
            if (commandLine != null && commandLine.Length == 1)
                return true;

            if (commandLine == null || commandLine.Length < 2)
                return false;

            m_CurrentDirectory = commandLine[0];

            // Example: for app, /debug, -mode:Fast, Print, a.txt the flags are debug with a null
            // value and mode with Fast, and start is 3; the two remaining arguments then form the
            // pair print and a.txt.
            int start = ParseFlags(commandLine);

            if (singleParams)
            {
                int i = 0;
                while (start < commandLine.Length)
                {
                    Commands.Add(new KeyValuePair<string, string>(
                        string.Format("{0}", i), commandLine[start]));
                    start++;
                    i++;
                }

                return true;
            }

            // One remaining argument becomes an open command. Otherwise the remainder must pair
            // up, and zero remaining arguments also passes that check and adds nothing.
            if (commandLine.Length == start + 1)
                Commands.Add(new KeyValuePair<string, string>("open", commandLine[start]));
            else
            {
                if ((commandLine.Length - start) % 2 != 0)
                    return false;

                while (start < commandLine.Length - 1)
                {
                    Commands.Add(new KeyValuePair<string, string>(
                         commandLine[start].ToLowerInvariant(), commandLine[start + 1]));
                    start += 2;
                }
            }

            return true;
        }

        private int ParseFlags(string[] commandLine)
        {
            int i = 1;
            // Stops at the first argument without a leading / or - and returns its index, or the
            // array length if every argument is a flag.
            for (i = 1; i < commandLine.Length; i++)
            {

                if (!(commandLine[i].StartsWith("/") || commandLine[i].StartsWith("-")))
                    break;

                var flags = commandLine[i].TrimStart('/', '-');
                if (!string.IsNullOrEmpty(flags))
                {
                    int pos = flags.IndexOf(':');

                    string key = null;
                    string value = null;

                    if (pos < 0)
                        key = flags.ToLowerInvariant();
                    else
                    {
                        key = flags.Substring(0, pos).ToLowerInvariant();
                        value = flags.Substring(pos + 1);
                    }

                    // Keys are lowercased and the first occurrence wins, so a repeated flag keeps
                    // its earlier value; an argument of only slashes and dashes is skipped but
                    // still consumed.
                    if (!m_Flags.ContainsKey(key))
                        m_Flags.Add(key, value);
                }
            }

            return i;
        }

        public bool FromTabSeparatedString(string text)
        {
            if (string.IsNullOrEmpty(text))
                return false;

            // At least one tab is needed, and the first part is taken as the directory, as element
            // 0 is in an argument array.
            var parts = text.Split(new char[] { '\t' });
            if (parts.Length <= 1)
                return false;

            return FromStringArray(parts);
        }

        public string PackCommandLine()
        { 
            List<string> args = new List<string>();

            args.Add(System.Environment.CurrentDirectory);

            // A flag without a value is written as /key:, which reads back as the key with an
            // empty value; GetFlagValue treats empty and null alike.
            foreach ( var flag in Flags)
                args.Add(string.Format("/{0}:{1}", flag.Key, flag.Value));

            // Commands are always written as key and value, so a single open command packs to two
            // parts and reads back as the pair open and its path.
            foreach (var command in Commands)
            {
                args.Add(command.Key);
                args.Add(command.Value);
            }

            StringBuilder result = new StringBuilder();
            foreach (var item in args)
            {
                if (result.Length > 0)
                    result.Append('\t');

                result.Append(item);
            }

            return result.ToString();
        }

        public Dictionary<string, string> Flags
        {
            get { return m_Flags; }
        }

        public bool ContainsFlag(string flag)
        {
            if (string.IsNullOrEmpty(flag))
                return false;

            return m_Flags.ContainsKey(flag.ToLowerInvariant());
        }

        public string GetFlagValueLowerInvariant(string flag, string defaultValue)
        {
            // Lookup lowercases the requested name to match the stored keys; a missing, null or
            // empty value yields defaultValue.
            if (!ContainsFlag(flag))
                return defaultValue;

            var value = Flags[flag.ToLowerInvariant()];
            if (string.IsNullOrEmpty(value))
                return defaultValue;

            return value.ToLowerInvariant();
        }

        public string GetFlagValueLowerInvariant(string flag)
        {
            return GetFlagValueLowerInvariant(flag, string.Empty);
        }

        public string GetFlagValue(string flag, string defaultValue)
        {
            if (!ContainsFlag(flag))
                return defaultValue;

            var value = Flags[flag.ToLowerInvariant()];
            if (string.IsNullOrEmpty(value))
                return defaultValue;

            return value;
        }

        public string GetFlagValue(string flag)
        {
            return GetFlagValue(flag, string.Empty);
        }

        public bool HasFlags
        {
            get { return m_Flags.Count > 0; }
        }

        public List<KeyValuePair<string,string>> Commands
        {
            get { return m_Commands; }
        }

        public string GetCommandParams(string commandName)
        {
            // Returns the first command whose key matches regardless of case, or null when none
            // does.
            return (from p in m_Commands
                    where string.Equals(p.Key, commandName, StringComparison.InvariantCultureIgnoreCase)
                    select p.Value).FirstOrDefault();
        }

        public bool HasCommands
        {
            get { return m_Commands.Count > 0; }
        }

        public string CurrentDirectory
        {
            get { return m_CurrentDirectory; }
        }

        private bool m_CommandLineValid;

        private static CommandLineParams m_Default;

        private string m_CurrentDirectory;
        private Dictionary<string, string>  m_Flags = new Dictionary<string,string>();
        private List<KeyValuePair<string, string>> m_Commands = new List<KeyValuePair<string,string>>();
    }
}
