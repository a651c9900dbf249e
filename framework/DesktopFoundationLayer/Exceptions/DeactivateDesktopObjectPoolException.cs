/*
 * Reports a failed deactivation of the DesktopObjectPool. The one constructor takes the causing
 * exception and sets a fixed message at construction.
 */
using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
	/// <summary>
	/// Summary description for DeactivateDesktopObjectPoolException.
	/// </summary>
	public class DeactivateDesktopObjectPoolException : DDPApplicationException
	{
		#region Constructors
		
		public DeactivateDesktopObjectPoolException(Exception innerException)
			: base( "DeactivateDesktopObjectPoolException", innerException )
		{
			FormatException();
		}

		#endregion

		#region Overridden Methods

		protected override void FormatException()
		{
			base.FormatException();
			// Assigned after the base call, so this sentence is the final messageText.
			messageText = "The deactivation of the DesktopObjectPool failed.";
		}

		#endregion
	}
}
