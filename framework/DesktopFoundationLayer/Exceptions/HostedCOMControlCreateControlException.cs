/*
 * Reports that an ActiveX control could not be instantiated, naming the ProgID that was requested.
 * Both constructors store the ProgID before formatting, so it appears in the message.
 */
using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
    /// <summary>
    /// Exception that is thrown when an ActiveX control
    /// could not be instantiated.
    /// </summary>
    public class HostedCOMControlCreateControlException : DDPApplicationException
    {
        #region Fields

        private readonly string progID= string.Empty;

        #endregion

        #region Constructors

        public HostedCOMControlCreateControlException(string progId) : base("HostedCOMControlCreateControlException")
        {
            // This must come before FormatException, which reads progID; otherwise the message
            // would show the empty default.
            progID = progId;
            FormatException();
        }

        public HostedCOMControlCreateControlException(Exception innerException, string progId)
            : base("HostedCOMControlCreateControlException", innerException)
        {
            progID = progId;
            FormatException();
        }

        #endregion

        protected override void FormatException()
        {
            base.FormatException();
            // Example: progId "Lib.Control" yields "Could not instantiate ActiveXControl with
            // ProgID : Lib.Control.\n"; a null progId concatenates as empty.
            messageText = "Could not instantiate ActiveXControl with ProgID : " + progID + ".\n";
        }
    }
}
