namespace Callalor.DDP.DesktopObjects.Actions
{
    /// <summary>
    /// How an ActionGroup is shown (XML attribute Style).
    /// </summary>
    public enum ActionGroupStyle
    {
        /// <summary>A popup or submenu.</summary>
        Menu,
        /// <summary>The menu bar of the frame.</summary>
        MainMenu,
        /// <summary>A toolbar.</summary>
        Toolbar,
        /// <summary>A context menu.</summary>
        ContextMenu
    }
}
