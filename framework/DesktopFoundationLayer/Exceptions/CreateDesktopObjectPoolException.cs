/*
 * Reports a failed creation of the DesktopObjectPool. Its single constructor requires the
 * exception that caused the failure and formats a fixed message.
 */
using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
	/// <summary>
	/// Summary description for CreateDesktopObjectPoolException.
	/// </summary>
	public class CreateDesktopObjectPoolException : DDPApplicationException
	{
		#region Constructors
		
		public CreateDesktopObjectPoolException(Exception innerException)
			: base( "CreateDesktopObjectPoolException", innerException )
		{
			FormatException();
		}

		#endregion

		#region Overridden Methods

		protected override void FormatException()
		{
			base.FormatException();
			// This replaces whatever base.FormatException stored; the cause is kept only as the
			// inner exception.
			messageText = "The creation of the DesktopObjectPool failed.";
		}

		#endregion
	}
}
