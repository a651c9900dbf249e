using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopObjects.Exceptions
{
	/// <summary>
	/// Thrown when a desktop object is used in a way that needs it created.
	/// </summary>
	public class DesktopObjectNotCreatedException : DDPApplicationException
	{
		#region Constructors

		public DesktopObjectNotCreatedException(Exception innerException)
			: base("DesktopObjectNotCreatedException", innerException)
		{
			FormatException();
		}

		#endregion

		#region Overridden Methods

		protected override void FormatException()
		{
			base.FormatException();
			messageText = "The desktop object is not created.";
		}

		#endregion

	}
}
