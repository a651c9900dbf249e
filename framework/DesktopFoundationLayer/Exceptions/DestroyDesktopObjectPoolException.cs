/*
 * Reports a failed destruction of the DesktopObjectPool. The single constructor requires the cause
 * and then formats a fixed message.
 */
using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
	/// <summary>
	/// Summary description for DestroyDesktopObjectPoolException.
	/// </summary>
	public class DestroyDesktopObjectPoolException : DDPApplicationException
	{
		#region Constructors
		
		public DestroyDesktopObjectPoolException(Exception innerException)
			: base( "DestroyDesktopObjectPoolException", innerException )
		{
			FormatException();
		}

		#endregion

		#region Overridden Methods

		protected override void FormatException()
		{
			base.FormatException();
			// Overwrites the base-formatted messageText; the cause stays reachable only as the
			// inner exception.
			messageText = "The destruction of the DesktopObjectPool failed.";
		}

		#endregion
	}
}
