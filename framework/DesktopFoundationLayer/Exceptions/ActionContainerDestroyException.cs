/*
 * Describes a failure while tearing down a toolbar, menu bar or context menu. Both constructors
 * give the base class a fixed name, with the cause if one is passed, and then call
 * FormatException. That call fixes the message text during construction.
 */
using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
	/// <summary>
	/// Exception for errors while destroying a Toolbar, Menubar or ContextMenu.
	/// </summary>
	public class ActionContainerDestroyException : DDPApplicationException
	{
		#region Constructors

		public ActionContainerDestroyException() : base("ActionContainerDestroyException")
		{
			FormatException();
		}
		
		public ActionContainerDestroyException(Exception innerException)
			: base("ActionContainerDestroyException", innerException)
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
			// Set after base.FormatException so that this fixed text, not the base result, becomes
			// the message; the newline stays at its end.
			messageText = "An error occured whilst destroying a Toolbar, Menubar or ContextMenu.\n";
		}
		#endregion
	}
}
