// Stands in for the FDT frame runtime's diagnostic types (OEMFDTContainer.Runtime.Diagnostic).
namespace OEMFDTContainer.Runtime.Diagnostic
{
    /// <summary>
    /// The communication error passed with a DTM state change; null when there was none.
    /// </summary>
    public class CommunicationError
    {
    }
}
