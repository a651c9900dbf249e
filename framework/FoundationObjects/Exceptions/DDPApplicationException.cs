using System;

namespace Callalor.DDP.FoundationObjects.Exceptions
{
    /// <summary>
    /// Base class of the program's own exceptions. A subclass passes its name to the constructor,
    /// then calls <see cref="FormatException"/>, whose overrides build the text returned by
    /// <see cref="Message"/> in <see cref="messageText"/>. Created directly, the string given is
    /// the message.
    /// </summary>
    [Serializable]
    public class DDPApplicationException : ApplicationException
    {
        #region Fields
        /// <summary>
        /// The message text; set by <see cref="FormatException"/> and its overrides.
        /// </summary>
        protected string messageText = string.Empty;

        private readonly string _name = string.Empty;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance with the name of the exception (or its message).
        /// </summary>
        /// <param name="name">The name of the exception, or its message when created directly.</param>
        public DDPApplicationException(string name)
            : base(name)
        {
            _name = name ?? string.Empty;
            messageText = _name;
        }

        /// <summary>
        /// Initializes a new instance with the name of the exception (or its message) and the
        /// exception that caused it.
        /// </summary>
        /// <param name="name">The name of the exception, or its message when created directly.</param>
        /// <param name="innerException">The exception that is the cause of this exception.</param>
        public DDPApplicationException(string name, Exception innerException)
            : base(name, innerException)
        {
            _name = name ?? string.Empty;
            messageText = _name;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the message text built by <see cref="FormatException"/>.
        /// </summary>
        public override string Message
        {
            get { return string.IsNullOrEmpty(messageText) ? base.Message : messageText; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Builds the message text. The base sets it to the name; overrides call the base first and
        /// then set or extend <see cref="messageText"/>.
        /// </summary>
        protected virtual void FormatException()
        {
            messageText = _name;
        }
        #endregion
    }
}
