
namespace Callalor.DDP.DesktopServices.DesktopPerspectiveManager
{
    /// <summary>
    /// The perspectives (named sets of layouts) of the desktop.
    /// </summary>
    public interface IPerspectiveManager
    {
        /// <summary>The id of the perspective used when none is chosen.</summary>
        string DefaultPerspective { get; set; }

        /// <summary>The perspective with this id, or null.</summary>
        IPerspective QueryPerspective(string perspectiveID);

        void ActivatePerspective(string perspectiveID);
    }

    /// <summary>
    /// One perspective.
    /// </summary>
    public interface IPerspective
    {
        string Name { get; }

        /// <summary>True when the perspective may be activated while the desktop starts.</summary>
        bool CanBeActivatedOnStartup();
    }
}
