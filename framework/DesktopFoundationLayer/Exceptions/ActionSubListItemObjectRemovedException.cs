/*
 * Wraps an error raised while an object is being removed from an ActionSubListItem. The
 * name-plus-optional-cause constructors forward to the base class. They then call FormatException
 * to set the message.
 */
using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
	/// <summary>
	/// Summary description for ActionSubListItemObjectRemovedException.
	/// </summary>
	public class ActionSubListItemObjectRemovedException : DDPApplicationException
	{	
		#region Constructors
		
		public ActionSubListItemObjectRemovedException() : base( "ActionSubListItem Object Removed Exception" )
		{
			FormatException();
		}
		
		public ActionSubListItemObjectRemovedException(Exception innerException)
			: base( "ActionSubListItem Object Removed Exception", innerException )
		{
			FormatException();
		}
		#endregion

		#region Overridden Methods
		
		protected override void FormatException()
		{
			base.FormatException();
			// This overwrites the base-formatted messageText with one fixed sentence that has no
			// trailing newline.
			messageText = "An unexpected error ocurred handling the removal of an " +
				"object from the ActionSubListItem.";
		}

		#endregion
	}
}
