// Stands in for the FDT frame runtime's message dialog enums (OEMFDTContainer.Runtime.Callbacks).
// The controls were written against two spellings of some names; both are given (aliases).

namespace OEMFDTContainer.Runtime.Callbacks
{
    /// <summary>
    /// Buttons, icons and results of the message dialogs DTMs ask the frame to show.
    /// </summary>
    public sealed class DTMDialog
    {
        private DTMDialog()
        {
        }

        public enum ResultMessageEnum
        {
            None,
            Ok,
            OK = Ok,
            Cancel,
            Abort,
            Retry,
            Ignore,
            Yes,
            No
        }

        public enum MessageButtonsEnum
        {
            OK,
            Ok = OK,
            OKCancel,
            AbortRetryIgnore,
            YesNo,
            YesNoCancel,
            RetryCancel
        }

        public enum MessageTypeEnum
        {
            Knowledge,
            Information = Knowledge,
            Warning,
            Alert,
            Question = Alert,
            Error
        }

        /// <summary>First and Second name the button by its place.</summary>
        public enum DefaultMessageButtonsEnum
        {
            Ok,
            Cancel,
            Abort,
            Retry,
            Ignore,
            Yes,
            No,
            First,
            Second
        }
    }
}
