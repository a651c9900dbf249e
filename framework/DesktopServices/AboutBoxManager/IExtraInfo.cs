namespace Callalor.DDP.DesktopServices.AboutBoxManager
{
    /// <summary>
    /// Implemented by a class that shows extra information for an about box entry. The about box
    /// finds it by reflection in the component's assembly (the about XML names it with the type
    /// attribute) and creates it through its parameterless constructor.
    /// </summary>
    public interface IExtraInfo
    {
        /// <summary>
        /// Shows the extra information.
        /// </summary>
        void DoExtraInfo();
    }
}
