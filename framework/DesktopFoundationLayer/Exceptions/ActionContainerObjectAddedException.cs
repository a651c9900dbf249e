/*
 * Signals an unexpected error while an ActionGroupItem is being added to its parent. It uses the
 * same name-plus-optional-cause pattern as the sibling exceptions. The message is formatted once,
 * inside the constructor.
 */
using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
	/// <summary>
	/// Summary description for ActionContainerObjectAddedException.
	/// </summary>
	public class ActionContainerObjectAddedException : DDPApplicationException
	{	
		#region Constructors
		
		public ActionContainerObjectAddedException() : 
			base( "Action Container Object Added Exception" )
		{
			FormatException();
		}
        
		public ActionContainerObjectAddedException(Exception innerException)
			: base( "Action Container Object Added Exception", innerException )
		{
			FormatException();
		}

		#endregion

		#region Overridden Methods
		
		protected override void FormatException()
		{
			base.FormatException();
			// The two literals join into a single sentence with no trailing newline, and the
			// result overwrites what the base formatting stored.
			messageText = "An unexpected error occured when the " +
				"ActionGroupItem was added to the Parent.";
		}

		#endregion
	}
}
