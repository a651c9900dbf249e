using Callalor.DDP.DesktopObjects.Windows;

namespace Callalor.DDP.DesktopServices.DocumentWindowManager
{
    /// <summary>
    /// How document windows are shown.
    /// </summary>
    public enum DocumentWindowMDIStyle
    {
        SimpleMDI,
        TabbedMDI
    }

    /// <summary>
    /// The document windows of the desktop.
    /// </summary>
    public interface IDocumentWindowManager
    {
        DocumentWindowManagerEvents Events { get; }

        /// <summary>The open document windows.</summary>
        IDocumentWindowList Documents { get; }

        /// <summary>The active document window; setting it activates the window.</summary>
        DocumentWindow ActiveDocument { get; set; }

        DocumentWindowMDIStyle MDIStyle { get; set; }

        /// <summary>While frozen, windows are not rearranged.</summary>
        bool Freeze { get; set; }
    }

    /// <summary>
    /// A list of document windows.
    /// </summary>
    public interface IDocumentWindowList
    {
        int Count { get; }

        DocumentWindow GetAt(int index);

        /// <summary>The window with this GUID, or null.</summary>
        DocumentWindow GetByGUID(string guid);
    }
}
