/*
 * Builds one display string of protocol names from a set of bus protocol descriptors. It turns the
 * descriptors' FDT UUIDs into a filter expression, runs that filter against the catalogue sorted
 * by name, and joins the returned names with commas.
 */
using System;
using System.Collections.Generic;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.DTMCatalogData;

namespace OEMFDTContainer.Controls.Misc
{
    /// <summary>
    /// Contains utility methods for generating protocol lists.
    /// </summary>
    internal static class ProtocolHelper
    {
        /// <summary>
        /// Obtains a formatted protocol list for a set of given protocol IDs.
        /// </summary>
        /// <param name="dtmCatalog">DTM catalog to query for protocol information</param>
        /// <param name="protocolIds">List of protocol identifiers</param>
        /// <returns>Formatted protocol list</returns>
        public static string FormatProtocolList(IDTMCatalog dtmCatalog, IEnumerable<BusProtocolInfo> protocolIds)
        {
            List<string> protList = new List<string>();
            // Each descriptor becomes one LIKE clause, so two descriptors give "ProtocolID LIKE
            // 'a' OR ProtocolID LIKE 'b'".
            string expression = GenerateFilterExpressionForProtocolIds(protocolIds);
            // The second argument asks the catalogue to order the results by the Name field, so
            // the joined text follows that order.
            ProtocolInfo[] protInfo = dtmCatalog.ProtocolQuery(expression, "Name");
            foreach (ProtocolInfo nextProt in protInfo)
            {
                protList.Add(nextProt.Name);
            }
            // Zero names give an empty string; otherwise String.Join yields a single name
            // unchanged or, for example, "A,B".
            switch (protList.Count)
            {
                case 0:
                    return String.Empty;
                case 1:
                    return protList[0];
                default:
                    return String.Join(",", protList.ToArray());
            }
        }

        private static string GenerateFilterExpressionForProtocolIds(IEnumerable<BusProtocolInfo> protocolIds)
        {
            List<string> protList = new List<string>();
            foreach (BusProtocolInfo item in protocolIds)
            {
                // Single quotes are doubled before the UUID is wrapped in quotes, so a value such
                // as x'y becomes 'x''y' inside the expression.
                string expr = "ProtocolID LIKE '" + EscapeFilterValue(item.FdtUUID) + "'";
                protList.Add(expr);
            }
            switch (protList.Count)
            {
                case 0:
                    return String.Empty;
                case 1:
                    return protList[0];
                default:
                    return String.Join(" OR ", protList.ToArray());
            }
        }

        /// <summary>
        /// A null value passes through as null, and the caller's string concatenation then adds
        /// nothing for it.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            if (value == null)
            {
                return null;
            }
            return value.Replace("'", "''");
        }
    }
}
