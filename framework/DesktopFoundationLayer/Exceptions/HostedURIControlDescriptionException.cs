using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
    /// <summary>
    /// Exception that is thrown for any problems
    /// with displaying a URI Control in a ToolWindow.
    /// </summary>
	public class HostedURIControlDescriptionException : DDPApplicationException
	{
		#region Constructors

		public HostedURIControlDescriptionException() : base("HostedURIControlDescriptionException")
		{
			FormatException();
		}
		
		public HostedURIControlDescriptionException(Exception innerException)
			: base("HostedURIControlDescriptionException", innerException)
		{
			FormatException();
		}
		#endregion

		#region Overridden Methods
		
		protected override void FormatException()
		{
			base.FormatException();
			// The same fixed message is used whether or not an inner exception is supplied.
			messageText = "Could not display the required resource.\n";
		}

		#endregion
	}
}
