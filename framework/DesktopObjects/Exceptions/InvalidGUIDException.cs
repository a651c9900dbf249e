/*
 * Reports a string that is not a valid GUID and quotes that string in the message.
 */
using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopObjects.Exceptions
{
	/// <summary>
	/// Thrown when a string is not a valid GUID.
	/// </summary>
	public class InvalidGUIDException : DDPApplicationException
	{
		#region Constructors

		public InvalidGUIDException(string guid, Exception innerException)
			: base("InvalidGUIDException", innerException)
		{
			_guid = guid;
			// Stored before FormatException so the message can quote the string.
			FormatException();
		}

		#endregion

		#region Overridden Methods

		protected override void FormatException()
		{
			base.FormatException();
			messageText = "The string \"" + _guid + "\" is not a valid GUID.";
		}

		#endregion

		#region Properties

		private readonly string _guid;

		#endregion
	}
}
