/*
 * Signals that a UserControl meant for a ToolWindow could not be created. Constructors forward a
 * fixed name and an optional cause. They then set the message.
 */
using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
  /// <summary>
  /// Exception that is thrown for any problems
  /// with displaying a UserControl in a ToolWindow.
  /// </summary>
	public class HostedUserControlDescriptionException : DDPApplicationException
	{
		#region Constructors

		public HostedUserControlDescriptionException() : base("HostedUserControlDescriptionException")
		{
			FormatException();
		}

		public HostedUserControlDescriptionException(Exception innerException)
			: base("HostedUserControlDescriptionException", innerException)
		{
			FormatException();
		}

		#endregion

    #region Overridden Methods

		protected override void FormatException()
		{
			base.FormatException();
			// Assigned after the base formatting, so this fixed text with a trailing newline is
			// the final message.
			messageText = "Could not create the required UserControl.\n";
		}

		#endregion Overridden Methods
	}
}
