// Stands in for the FDT frame runtime's environment callbacks (OEMFDTContainer.Runtime.Callbacks):
// the interfaces through which the runtime and its DTMs call back into the frame application.

namespace OEMFDTContainer.Runtime.Callbacks
{
    /// <summary>
    /// The frame environment a project and its DTMs run in.
    /// </summary>
    public interface IEnvironment
    {
        IDBAdapter Database { get; }
        IEnvironmentGui EnvironmentGui { get; }
        /// <summary>Null when the environment offers no communication channels of its own.</summary>
        IEnvironmentCommChannels EnvironmentCommChannels { get; }
    }

    /// <summary>
    /// Windows, dialogs and message boxes the frame offers to DTMs.
    /// </summary>
    public interface IEnvironmentGui
    {
        IEnvironmentWindow OpenWindow(string dtmID, string caption, bool captionIsApplicationID, bool sizable, IEnvironmentWindowCallback callback);
        IEnvironmentDialog OpenDialog(string dtmID, string caption, bool captionIsApplicationID, bool sizable, IEnvironmentWindowCallback callback);
        string GetWindowCaption(string dtmID, string defaultCaption, bool defaultCaptionIsApplicationID);
        DTMDialog.ResultMessageEnum ShowDialog(string dtmID, string text, string caption,
            DTMDialog.MessageButtonsEnum buttons, DTMDialog.MessageTypeEnum icon,
            DTMDialog.DefaultMessageButtonsEnum defaultButton, string helpFile, string helpContext);
    }

    /// <summary>
    /// Second version of the GUI callbacks: windows opened for a function.
    /// </summary>
    public interface IEnvironmentGui2 : IEnvironmentGui
    {
        IEnvironmentWindow OpenWindow(string dtmID, string caption, string functionID, bool defaultWindow, bool captionIsApplicationID, bool sizable, IEnvironmentWindowCallback callback);
    }

    /// <summary>
    /// Callbacks for DTM instances that share data.
    /// </summary>
    public interface IMultiUserEnvironment
    {
    }

    /// <summary>
    /// Communication channels the environment itself offers (shown as the environment node).
    /// </summary>
    public interface IEnvironmentCommChannels
    {
    }

    /// <summary>
    /// The frame's database access, passed through to DTMs.
    /// </summary>
    public interface IDBAdapter
    {
    }

    /// <summary>
    /// Intercepts DTM callbacks; the controls supply none.
    /// </summary>
    public interface IDTMCallbackInterceptor
    {
    }
}
