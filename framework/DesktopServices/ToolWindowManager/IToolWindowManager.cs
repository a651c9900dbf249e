using Callalor.DDP.DesktopObjects.Windows;

namespace Callalor.DDP.DesktopServices.ToolWindowManager
{
    /// <summary>
    /// The tool windows of the desktop.
    /// </summary>
    public interface IToolWindowManager
    {
        IToolWindowList ToolWindows { get; }
    }

    /// <summary>
    /// A list of tool windows.
    /// </summary>
    public interface IToolWindowList
    {
        int Count { get; }

        ToolWindow GetAt(int index);
    }
}
