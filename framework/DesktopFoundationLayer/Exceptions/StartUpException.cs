/*
 * Reports an error during the start-up sequence. It can be constructed with or without a cause,
 * and the message is formatted inside each constructor.
 */
using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
	/// <summary>
	/// This is the base class for the start up exceptions.
	/// </summary>
	public class StartUpException : DDPApplicationException
	{
		#region Constructors

		public StartUpException() : base( "StartUpException" )
		{
			FormatException();
		}

		public StartUpException(Exception innerException)
			: base( "StartUpException", innerException )
		{
			FormatException();
		}

		#endregion

		#region Overridden Methods

		protected override void FormatException()
		{
			base.FormatException();
			// The fixed two-line text replaces the base-formatted messageText.
			messageText = "An error occured during the start up sequence.\nThe desktop will shutdown now.";
		}

		#endregion
	}
}
