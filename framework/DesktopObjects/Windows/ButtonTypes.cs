namespace Callalor.DDP.DesktopObjects.Windows
{
    /// <summary>
    /// The standard buttons of a modal form.
    /// </summary>
    public enum ButtonTypes
    {
        Ok,
        Cancel,
        Yes,
        No,
        Retry,
        Abort,
        Ignore,
        Help
    }

    /// <summary>
    /// The set of standard buttons a modal form shows (XML attribute ModalDialogButtons);
    /// UserButtons: only the buttons added with AddUserButton.
    /// </summary>
    public enum ModalDialogButtons
    {
        Ok,
        OkCancel,
        YesNo,
        YesNoCancel,
        RetryCancel,
        AbortRetryIgnore,
        UserButtons
    }

    /// <summary>
    /// Where the buttons of a modal form are (XML attribute ModalDialogLayoutStyle).
    /// </summary>
    public enum ModalDialogLayoutStyle
    {
        DialogbuttonsAtBottom,
        DialogbuttonsAtRight
    }
}
