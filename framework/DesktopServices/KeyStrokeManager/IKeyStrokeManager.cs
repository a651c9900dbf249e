using Callalor.DDP.DesktopObjects;

namespace Callalor.DDP.DesktopServices.KeyStrokeManager
{
    /// <summary>
    /// Runs actions and opens windows by their key strokes.
    /// </summary>
    public interface IKeyStrokeManager
    {
        /// <summary>The key stroke of this action or window starts to work.</summary>
        void RegisterKeyStroke(DesktopObject desktopObject);

        void UnRegisterKeyStroke(DesktopObject desktopObject);
    }
}
