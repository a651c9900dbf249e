/*
 * Reports an error during the shutdown sequence. It can be constructed with or without a cause,
 * and the message is fixed at construction.
 */
using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
	public class ShutDownException : DDPApplicationException
	{
		#region Constructors

		public ShutDownException() : base( "ShutDownException" )
		{
			FormatException();
		}

		public ShutDownException(Exception innerException)
			: base( "ShutDownException", innerException )
		{
			FormatException();
		}

		#endregion

		#region Overridden Methods

		protected override void FormatException()
		{
			base.FormatException();
			// The two-line message replaces the base-formatted text.
			messageText = "An error occured during the shutdown sequence.\nThe desktop will shutdown now.";
		}

		#endregion
	}
}
