using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopObjects.Exceptions
{
	/// <summary>
	/// Thrown when a desktop object needs an owner (e.g. for its access path) and has none.
	/// </summary>
	public class DesktopObjectNotOwnedException : DDPApplicationException
	{
		#region Constructors

		public DesktopObjectNotOwnedException(Exception innerException)
			: base("DesktopObjectNotOwnedException", innerException)
		{
			FormatException();
		}

		#endregion

		#region Overridden Methods

		protected override void FormatException()
		{
			base.FormatException();
			messageText = "The desktop object has no owner.";
		}

		#endregion

	}
}
