
namespace Callalor.DDP.DesktopServices.DesktopFrameManager
{
    /// <summary>
    /// Describes which desktop runs.
    /// </summary>
    public interface IDesktopImplementation
    {
        DesktopImplementationId Id { get; }

        /// <summary>The short name of the desktop configuration (e.g. "ENG"), part of its file names.</summary>
        string ShortName { get; }

        /// <summary>True when the desktop runs with the default configuration files.</summary>
        bool IsDefaultConfigurationActive { get; }
    }

    /// <summary>
    /// The desktops built on the foundation layer.
    /// </summary>
    public enum DesktopImplementationId
    {
        ENG
    }
}
