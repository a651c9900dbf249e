/*
 * Reports that the Window manager could not be created. Both constructors forward a fixed name and
 * an optional cause, then set the message.
 */
using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
	/// <summary>
	/// Summary description for WindowManagerException.
	/// </summary>
	public class WindowManagerException : DDPApplicationException
	{
		#region Constructors
		
		public WindowManagerException() : base( "WindowManagerException" )
		{
			FormatException();
		}
		
		public WindowManagerException(Exception innerException)
			: base( "WindowManagerException", innerException )
		{
			FormatException();
		}
		#endregion

		#region Overridden Methods
		
		protected override void FormatException()
		{
			base.FormatException();
			// Set after base.FormatException, so this sentence overrides the base result.
			messageText = "The Window manager can not be created.";
		}

		#endregion
	}
}
