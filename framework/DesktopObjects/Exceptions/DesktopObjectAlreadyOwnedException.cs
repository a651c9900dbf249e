using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopObjects.Exceptions
{
	/// <summary>
	/// Thrown when an owned desktop object is changed in a way only allowed for objects without owner.
	/// </summary>
	public class DesktopObjectAlreadyOwnedException : DDPApplicationException
	{
		#region Constructors

		public DesktopObjectAlreadyOwnedException(Exception innerException)
			: base("DesktopObjectAlreadyOwnedException", innerException)
		{
			FormatException();
		}

		#endregion

		#region Overridden Methods

		protected override void FormatException()
		{
			base.FormatException();
			messageText = "The desktop object already has an owner; this change is only allowed before it is owned.";
		}

		#endregion

	}
}
