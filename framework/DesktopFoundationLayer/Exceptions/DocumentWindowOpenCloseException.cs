/*
 * Describes an error while opening or closing a Document Window. Both constructors pass a fixed
 * name and an optional cause to the base class. They then call FormatException, so messageText
 * holds the final text when construction ends.
 */
using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
	/// <summary>
	/// Exception for errors while opening or closing a Document Window.
	/// </summary>
	public class DocumentWindowOpenCloseException : DDPApplicationException
	{
		#region Constructors

		public DocumentWindowOpenCloseException() : base("DocumentWindowOpenCloseException")
		{
			FormatException();
		}
		
		public DocumentWindowOpenCloseException(Exception innerException)
			: base("DocumentWindowOpenCloseException", innerException)
		{
			FormatException();
		}
		#endregion

		#region Overridden Methods

		//----------------------------------------------------------------------------
		/// <summary>
		/// Sets the message text.
		/// </summary>
		//----------------------------------------------------------------------------
		protected override void FormatException()
		{
			base.FormatException();
			// This runs after base.FormatException, so the fixed sentence and trailing newline
			// replace what the base set.
			messageText = "An error occured whilst opening or closing a Document Window.\n";
		}
		#endregion
	}
}
