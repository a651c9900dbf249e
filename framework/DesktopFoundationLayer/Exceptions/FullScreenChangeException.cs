using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
	/// <summary>
	/// Thrown when switching the frame window into or out of full-screen mode fails.
	/// </summary>
	public class FullScreenChangeException : DDPApplicationException
	{
		#region Constructors

		public FullScreenChangeException() : base( "FullScreenChangeException" )
		{
			FormatException();
		}

		public FullScreenChangeException(Exception innerException)
			: base( "FullScreenChangeException", innerException )
		{
			FormatException();
		}

		#endregion

		#region Overridden Methods

		protected override void FormatException()
		{
			base.FormatException();
			messageText = "An error occured while changing the full screen mode of the desktop.";
		}

		#endregion
	}
}
