namespace Callalor.DDP.FoundationObjects.Dialogs
{
    /// <summary>
    /// Marks a form as a dialog of the desktop, so the focus tracking treats it as a dialog.
    /// </summary>
    public interface IDialogBase
    {
    }
}
