/*
 * Wraps an error raised while an object is being added to an ActionSubListItem. Both constructors
 * hand a fixed name, and the cause if one is given, to DDPApplicationException. They then format
 * the message right away.
 */
using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
	/// <summary>
	/// Summary description for ActionSubListItemObjectAddedException.
	/// </summary>
	public class ActionSubListItemObjectAddedException : DDPApplicationException
	{	
		#region Constructors
		
		public ActionSubListItemObjectAddedException() : 
			base( "ActionSubListItem Object Added Exception" )
		{
			FormatException();
		}
		
		public ActionSubListItemObjectAddedException(Exception innerException)
			: base( "ActionSubListItem Object Added Exception", innerException )
		{
			FormatException();
		}

		#endregion

		#region Overridden Methods
		
		protected override void FormatException()
		{
			base.FormatException();
			// The assignment comes after the base call, so this concatenated sentence is the final
			// messageText.
			messageText = "An unexpected error ocurred handling the addition of an " + 
				"object to the ActionSubListItem.";
		}

		#endregion
	}
}
