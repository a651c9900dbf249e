/*
 * Signals an unexpected error while an ActionGroupItem is being removed from its parent. Each
 * constructor passes a fixed name and an optional cause to the base class. Each then calls
 * FormatException to fill in the message.
 */
using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
	/// <summary>
	/// Summary description for ActionContainerObjectRemovedException.
	/// </summary>
	public class ActionContainerObjectRemovedException : DDPApplicationException
	{	
		#region Constructors
		
		public ActionContainerObjectRemovedException() : 
			base( "Action Container Object Removed Exception" )
		{
			FormatException();
		}
        
		public ActionContainerObjectRemovedException(Exception innerException)
			: base( "Action Container Object Removed Exception", innerException )
		{
			FormatException();
		}

		#endregion

		#region Overridden Methods
		
		protected override void FormatException()
		{
			base.FormatException();
			// The joined literals replace the base-formatted text, because this assignment comes
			// after base.FormatException.
			messageText = "An unexpected error occured when the " +
				"ActionGroupItem was removed from the Parent.";
		}

		#endregion
	}
}
