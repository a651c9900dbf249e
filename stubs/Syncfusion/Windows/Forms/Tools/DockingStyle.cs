// Stand-in for Syncfusion.Windows.Forms.Tools.DockingStyle (Syncfusion Essential Tools, not available here).
namespace Syncfusion.Windows.Forms.Tools
{
    /// <summary>
    /// Where a control is docked, relative to the host form or to another docked control.
    /// </summary>
    public enum DockingStyle
    {
        Top,
        Bottom,
        Left,
        Right,
        Fill,
        Tabbed,
        None
    }
}
