/*
 * Reports a failure to register child Action Items with an ActionGroupSlotItem. It follows the
 * same name-plus-optional-cause pattern, and the message is set in the constructor.
 */
using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
	public class SlotItemReferenceValidException : DDPApplicationException
	{
		#region Constructors

		public SlotItemReferenceValidException()
			: base("ActionGroupSlotItem Reference Valid Exception")
		{
			FormatException();
		}

		public SlotItemReferenceValidException(Exception innerException)
			: base("ActionGroupSlotItem Reference Valid Exception", innerException)
		{
			FormatException();
		}

		#endregion

		#region Overridden Methods

		protected override void FormatException()
		{
			base.FormatException();
			// Assigned after the base call, so this sentence is the final text.
			messageText = "Unable to register child Action Items with the ActionGroupSlotItem.";
		}

		#endregion
	}
}
