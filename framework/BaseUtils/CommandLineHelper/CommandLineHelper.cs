using System;
using System.Collections.Generic;

namespace Callalor.DDP.BaseUtils.CommandLineHelper
{
    /// <summary>
    /// The command line arguments of the process. An argument is a name, optionally led by '-'
    /// or '/' and followed by a value after '=' or ':', e.g. <c>-tickcount=1A2B</c>,
    /// <c>/externalSplashImage:splash.png</c> or <c>NoSplashScreenInfo</c>. Arguments can be
    /// removed, so that they are not handed on.
    /// </summary>
    public class CommandLineHelper
    {
        #region Fields
        private static CommandLineHelper _instance;
        private static readonly object _lock = new object();
        private readonly List<string> _arguments;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance over a list of arguments.
        /// </summary>
        /// <param name="arguments">The arguments, without the program name.</param>
        public CommandLineHelper(string[] arguments)
        {
            _arguments = new List<string>(arguments ?? new string[0]);
        }

        /// <summary>
        /// Returns the instance that holds the arguments of the process.
        /// </summary>
        public static CommandLineHelper GetInstance()
        {
            lock (_lock)
            {
                if (_instance == null)
                {
                    string[] commandLine = Environment.GetCommandLineArgs();
                    string[] arguments = new string[Math.Max(0, commandLine.Length - 1)];
                    Array.Copy(commandLine, 1, arguments, 0, arguments.Length);
                    _instance = new CommandLineHelper(arguments);
                }
                return _instance;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns the arguments that are left (not removed), in their order.
        /// </summary>
        public string[] GetCommandLineArgs()
        {
            lock (_arguments)
            {
                return _arguments.ToArray();
            }
        }

        /// <summary>
        /// Tells whether an argument is given.
        /// </summary>
        /// <param name="name">The name of the argument, without '-' or '/'.</param>
        /// <param name="ignoreCase">Whether the name is compared without regard to case.</param>
        public bool ContainsCommandArg(string name, bool ignoreCase)
        {
            return IndexOf(name, ignoreCase) >= 0;
        }

        /// <summary>
        /// Returns the value of an argument.
        /// </summary>
        /// <param name="name">The name of the argument, without '-' or '/'.</param>
        /// <param name="ignoreCase">Whether the name is compared without regard to case.</param>
        /// <returns>The value; an empty string for an argument without value; null when the argument is not given.</returns>
        public string GetCommandArg(string name, bool ignoreCase)
        {
            lock (_arguments)
            {
                int index = IndexOf(name, ignoreCase);
                if (index < 0)
                {
                    return null;
                }
                string value;
                Split(_arguments[index], out value);
                return value;
            }
        }

        /// <summary>
        /// Removes every occurrence of an argument.
        /// </summary>
        /// <param name="name">The name of the argument, without '-' or '/'.</param>
        /// <param name="ignoreCase">Whether the name is compared without regard to case.</param>
        public void RemoveCommandArg(string name, bool ignoreCase)
        {
            lock (_arguments)
            {
                int index;
                while ((index = IndexOf(name, ignoreCase)) >= 0)
                {
                    _arguments.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// Returns the index of the first argument of a name, or -1.
        /// </summary>
        private int IndexOf(string name, bool ignoreCase)
        {
            if (string.IsNullOrEmpty(name))
            {
                return -1;
            }
            StringComparison comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            lock (_arguments)
            {
                for (int i = 0; i < _arguments.Count; i++)
                {
                    string value;
                    if (string.Equals(Split(_arguments[i], out value), name, comparison))
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Splits an argument into its name (without a leading '-' or '/') and its value.
        /// </summary>
        private static string Split(string argument, out string value)
        {
            string text = argument ?? string.Empty;
            if (text.StartsWith("-") || text.StartsWith("/"))
            {
                text = text.Substring(1);
            }
            int separator = text.IndexOfAny(new char[] { '=', ':' });
            if (separator < 0)
            {
                value = string.Empty;
                return text;
            }
            value = text.Substring(separator + 1);
            return text.Substring(0, separator);
        }
        #endregion
    }
}
