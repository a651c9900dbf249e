/*
 * Describes an invalid index assigned to a Document or Tool Window. It is built with or without a
 * cause, and each constructor ends by calling FormatException. That call sets the message text.
 */
using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
	/// <summary>
	/// Exception for an invalid Document or Tool Window index.
	/// </summary>
	public class InvalidDocumentToolWindowIndexException : DDPApplicationException
	{
		#region Constructors

		public InvalidDocumentToolWindowIndexException() : 
			base("InvalidDocumentToolWindowIndexException")
		{
			FormatException();
		}

		public InvalidDocumentToolWindowIndexException(Exception innerException)
			: base("InvalidDocumentToolWindowIndexException", innerException)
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
			// This follows base.FormatException and so replaces its messageText with this sentence
			// and a trailing newline.
			messageText = "A invalid index has been assigned to a Document or Tool Window.\n";
		}
		#endregion
	}
}
