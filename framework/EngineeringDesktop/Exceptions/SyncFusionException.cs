using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.EngineeringDesktop.Exceptions
{
	/// <summary>
	/// Thrown when a call into the docking or tabbed MDI library fails; wraps the library's exception.
	/// </summary>
	public class SyncFusionException : DDPApplicationException
	{
		#region Constructors

		public SyncFusionException() : base( "SyncFusionException" )
		{
			FormatException();
		}

		public SyncFusionException(Exception innerException)
			: base( "SyncFusionException", innerException )
		{
			FormatException();
		}

		#endregion

		#region Overridden Methods

		protected override void FormatException()
		{
			base.FormatException();
			messageText = "An error occured in the docking or tabbed MDI management of the desktop.";
		}

		#endregion
	}
}
