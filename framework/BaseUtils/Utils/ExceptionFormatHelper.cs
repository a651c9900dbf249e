using System;
using System.Collections.Generic;
using System.Text;

namespace Callalor.DDP.BaseUtils.Utils
{
    /// <summary>
    /// Formats exceptions for display and for the text copied from the exception dialog.
    /// </summary>
    public static class ExceptionFormatHelper
    {
        /// <summary>
        /// Formats a stack trace for a multi line text box: one trimmed frame per line, lines
        /// separated by CR LF, empty lines dropped.
        /// </summary>
        /// <param name="stackTrace">The stack trace as given by Exception.StackTrace.</param>
        /// <returns>The formatted stack trace; an empty string for null.</returns>
        public static string FormatStackTrace(string stackTrace)
        {
            if (string.IsNullOrEmpty(stackTrace))
            {
                return string.Empty;
            }
            StringBuilder builder = new StringBuilder();
            foreach (string line in stackTrace.Split('\n'))
            {
                string frame = line.Trim();
                if (frame.Length == 0)
                {
                    continue;
                }
                if (builder.Length > 0)
                {
                    builder.Append("\r\n");
                }
                builder.Append(frame);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Builds the full text of an exception chain: for each exception its number, type, source,
        /// message and call stack, followed by the extra text if there is one.
        /// </summary>
        /// <param name="exceptions">The chain ordered from the outermost to the innermost exception.</param>
        /// <param name="extraText">Additional text; null or empty adds nothing.</param>
        /// <returns>The description text, lines separated by CR LF.</returns>
        public static string GetExceptionDescription(List<Exception> exceptions, string extraText)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("Date: ").Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")).Append("\r\n");
            if (exceptions != null)
            {
                for (int i = 0; i < exceptions.Count; i++)
                {
                    Exception ex = exceptions[i];
                    if (ex == null)
                    {
                        continue;
                    }
                    builder.Append("\r\n");
                    builder.Append("Exception ").Append(i + 1).Append(" of ").Append(exceptions.Count).Append(": ");
                    builder.Append(ex.GetType().FullName).Append("\r\n");
                    if (ex.Source != null)
                    {
                        builder.Append("Source: ").Append(ex.Source).Append("\r\n");
                    }
                    builder.Append("Description:\r\n");
                    builder.Append((ex.Message ?? string.Empty).Replace("\r\n", "\n").Replace("\n", "\r\n")).Append("\r\n");
                    builder.Append("Call stack:\r\n");
                    builder.Append(FormatStackTrace(ex.StackTrace)).Append("\r\n");
                }
            }
            if (!string.IsNullOrEmpty(extraText))
            {
                builder.Append("\r\n").Append(extraText).Append("\r\n");
            }
            return builder.ToString();
        }
    }
}
