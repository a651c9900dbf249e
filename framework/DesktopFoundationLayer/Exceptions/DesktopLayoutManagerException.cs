/*
 * Describes an error while saving or restoring a layout. Constructors forward a fixed name and an
 * optional cause to DDPApplicationException. They then call FormatException so the message is
 * ready as soon as the object exists.
 */
using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
	/// <summary>
	/// Exception for errors while saving or restoring a Layout.
	/// </summary>
	public class DesktopLayoutManagerException : DDPApplicationException
	{
		#region Constructors

		public DesktopLayoutManagerException() : base("DesktopLayoutManagerException")
		{
			FormatException();
		}
		
		public DesktopLayoutManagerException(Exception innerException)
			: base("DesktopLayoutManagerException", innerException)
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
			// Set after base.FormatException, so this text, including its trailing newline,
			// replaces the base result.
			messageText = "An error occured whilst saving or restoring a Layout.\n";
		}
		#endregion
	}
}
