/*
 * Reports that a DesktopApplication could not be loaded. The only constructor requires the
 * underlying cause and then fixes the message text.
 */
using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
	/// <summary>
	/// Summary description for DesktopApplicationLoadException.
	/// </summary>
	public class DesktopApplicationLoadException : DDPApplicationException
	{
		#region Constructors

		public DesktopApplicationLoadException(Exception innerException)
			: base( "DesktopApplicationLoadException", innerException )
		{
			FormatException();
		}

		#endregion

		#region Overridden Methods

		protected override void FormatException()
		{
			base.FormatException();
			// The base formatting runs first and this line then overwrites its messageText.
			messageText = "DesktopApplication cannot be loaded.";
		}

		#endregion
	}
}
