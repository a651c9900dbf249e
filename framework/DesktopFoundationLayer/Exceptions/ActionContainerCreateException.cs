/*
 * Describes a failure while building a toolbar, menu bar or context menu. Each constructor passes
 * a fixed name to DDPApplicationException, with the causing exception if one is given, and then
 * calls FormatException. That call sets the message text before the object is handed back.
 */
using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
	/// <summary>
	/// Exception for errors while creating a Toolbar, Menubar or ContextMenu.
	/// </summary>
	public class ActionContainerCreateException : DDPApplicationException
	{
		#region Constructors

		public ActionContainerCreateException() : base("ActionContainerCreateException")
		{
			FormatException();
		}
		
		public ActionContainerCreateException(Exception innerException)
			: base("ActionContainerCreateException", innerException)
		{
			FormatException();
		}
		#endregion

		#region Overridden Methods

		//----------------------------------------------------------------------------
		/// <summary>
		/// Sets the message text.
		/// </summary>
		//----------------------------------------------------------------------------
		protected override void FormatException()
		{
			base.FormatException();
			// This runs after the base call, so it replaces whatever the base formatting left in
			// messageText; the trailing newline is kept as part of the message.
			messageText = "An error occured whilst creating a Toolbar, Menubar or ContextMenu.\n";
		}
		#endregion
	}
}
