using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopObjects.Exceptions
{
	/// <summary>
	/// Thrown when a desktop object is changed in a way that is only allowed before it is created.
	/// </summary>
	public class DesktopObjectAlreadyCreatedException : DDPApplicationException
	{
		#region Constructors

		public DesktopObjectAlreadyCreatedException(Exception innerException)
			: base("DesktopObjectAlreadyCreatedException", innerException)
		{
			FormatException();
		}

		#endregion

		#region Overridden Methods

		protected override void FormatException()
		{
			base.FormatException();
			messageText = "The desktop object is already created; this change is only allowed before creation.";
		}

		#endregion

	}
}
