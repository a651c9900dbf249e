/*
 * Reports a failed activation of the DesktopObjectPool. The only constructor demands the causing
 * exception, so this type cannot be created without one.
 */
using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
	/// <summary>
	/// Summary description for ActivateDesktopObjectPoolException.
	/// </summary>
	public class ActivateDesktopObjectPoolException : DDPApplicationException
	{
		#region Constructors
		
		public ActivateDesktopObjectPoolException(Exception innerException)
			: base( "ActivateDesktopObjectPoolException", innerException )
		{
			FormatException();
		}

		#endregion

		#region Overridden Methods

		protected override void FormatException()
		{
			base.FormatException();
			// The fixed text replaces the base result; the cause's own details are not folded into
			// this message.
			messageText = "The activation of the DesktopObjectPool failed.";
		}

		#endregion
	}
}
