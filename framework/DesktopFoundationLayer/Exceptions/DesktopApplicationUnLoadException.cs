/*
 * Reports that a DesktopApplication could not be unloaded. It is built only around a causing
 * exception, with a fixed message.
 */
using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
	public class DesktopApplicationUnLoadException : DDPApplicationException
	{
		#region Constructors

		public DesktopApplicationUnLoadException(Exception innerException)
			: base( "DesktopApplicationUnLoadException", innerException )
		{
			FormatException();
		}

		#endregion

		#region Overridden Methods

		protected override void FormatException()
		{
			base.FormatException();
			// This overwrites the base-formatted text.
			messageText = "DesktopApplication cannot be unloaded.";
		}

		#endregion
	}
}
