using System;
using System.Text;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
	/// <summary>
	/// Exception for errors while creating a Document or Tool Window.
	/// </summary>
	public class DocumentToolWindowException : DDPApplicationException
	{
		#region Constructors

		private readonly Window _windowObject;
		private readonly string _msgText;

		/// <summary>
		/// Creates the exception with a message and the window that caused it.
		/// </summary>
		/// <param name="innerException">The exception that caused this one</param>
		/// <param name="msgText">The message text</param>
		/// <param name="windowObject">The window that caused the exception</param>
		public DocumentToolWindowException(Exception innerException, string msgText, Window windowObject)
			: base("DocumentToolWindowException", innerException)
		{
			_windowObject = windowObject;
			_msgText = msgText;
			FormatException();
		}

		
		public DocumentToolWindowException() : base("DocumentToolWindowException")
		{
			FormatException();
		}

		public DocumentToolWindowException(Exception innerException)
			: base("DocumentToolWindowException", innerException)
		{
			FormatException();
		}
		#endregion

		#region Overridden Methods

		protected override void FormatException()
		{
			base.FormatException();
		  // Custom text is used when it is non-empty. The two shorter constructors leave it null,
		  // so they always get the default creation message.
		  StringBuilder message =! string.IsNullOrEmpty(_msgText) ? new StringBuilder(_msgText) : new StringBuilder("An error occured while creating a Document or Tool Window.");
		  message.AppendLine();
        
        // The window name line is added only when a window was passed and its Name is non-empty.
        // Example: the name "Editor" appends the prefix text followed by "Editor".
        if (_windowObject != null && !string.IsNullOrEmpty(_windowObject.Name))
        {
          message.Append("The name of the window object that causes the exception is: ");
          message.AppendLine(_windowObject.Name);
        }
		
		messageText = message.ToString();
		}

  #endregion
	}
}
