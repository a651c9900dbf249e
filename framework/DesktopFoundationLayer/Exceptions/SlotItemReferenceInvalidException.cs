/*
 * Reports a failure to unregister child Action Items from an ActionGroupSlotItem. Both
 * constructors pass a fixed name and an optional cause, then format the message.
 */
using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
	public class SlotItemReferenceInvalidException : DDPApplicationException
	{
		#region Constructors

		public SlotItemReferenceInvalidException() :
			base("ActionGroupSlotItem Reference Invalid Exception")
		{
			FormatException();
		}

		public SlotItemReferenceInvalidException(Exception innerException)
			: base("ActionGroupSlotItem Reference Invalid Exception", innerException)
		{
			FormatException();
		}

		#endregion

		#region Overridden Methods

		protected override void FormatException()
		{
			base.FormatException();
			// This overwrites what base.FormatException left in messageText.
			messageText = "Unable to unregister child Action Items from the ActionGroupSlotItem.";
		}

		#endregion
	}
}
