// Stands in for the FDT frame runtime's window callbacks (OEMFDTContainer.Runtime.Callbacks):
// the windows the frame opens for a DTM's user interface.

namespace OEMFDTContainer.Runtime.Callbacks
{
    /// <summary>
    /// A frame window holding a DTM's user interface.
    /// </summary>
    public interface IEnvironmentWindow
    {
        bool Sizable { get; set; }
        /// <summary>Creates the DTM's ActiveX control in the window and returns it.</summary>
        object AddActiveXControl(string progId);
        void CloseWindow();
        void Resize(int height, int width);
    }

    /// <summary>
    /// A frame window that also hosts .NET user controls.
    /// </summary>
    public interface IEnvironmentWindowEx : IEnvironmentWindow
    {
        void AddControl(object userControl);
    }

    /// <summary>
    /// A frame window shown modally.
    /// </summary>
    public interface IEnvironmentDialog : IEnvironmentWindow
    {
        void ShowModal();
    }

    /// <summary>
    /// The DTM side of a frame window.
    /// </summary>
    public interface IEnvironmentWindowCallback
    {
        /// <summary>Asks the DTM to close its window; throws to refuse unless forced.</summary>
        void CloseRequest(bool forced);
    }
}
