
namespace Callalor.DDP.DesktopServices.DesktopLayoutManager
{
    /// <summary>
    /// Saves and applies the layouts of menus, toolbars and tool windows.
    /// </summary>
    public interface IDesktopLayoutManager
    {
        void ResetMenuAndToolbarLayout();

        void ResetToolWindowLayout();

        /// <summary>Saves the current layout under this layout id.</summary>
        void SaveCurrentLayout(string layoutID);
    }
}
