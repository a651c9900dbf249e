using System;

namespace Callalor.DDP.FoundationObjects.Misc
{
    /// <summary>
    /// Helper for GUID strings.
    /// </summary>
    public static class GuidHelper
    {
        /// <summary>
        /// Brings a GUID string into the one form used as key everywhere (ISO 11404-5 conform,
        /// registry format): braces, upper case digits, e.g. "{77DCA585-42A4-43BE-937D-2659B66C7F11}".
        /// A string that is not a GUID is returned trimmed but otherwise unchanged; null stays null.
        /// </summary>
        /// <param name="guid">The GUID string, with or without braces, in any case.</param>
        /// <returns>The normalized GUID string.</returns>
        public static string NormalizeGUID(string guid)
        {
            if (guid == null)
            {
                return null;
            }
            Guid parsed;
            if (Guid.TryParse(guid.Trim(), out parsed))
            {
                return parsed.ToString("B").ToUpperInvariant();
            }
            return guid.Trim();
        }
    }
}
