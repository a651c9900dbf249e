/*
 * Reports a GUID that is already registered and names the new object that tried to use it.
 */
using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopObjects.Exceptions
{
	/// <summary>
	/// Thrown when a desktop object is created with a GUID that another object has registered.
	/// </summary>
	public class DuplicateGUIDException : DDPApplicationException
	{
		#region Constructors

		public DuplicateGUIDException(Exception innerException, string guid, object existingObject, DesktopObject newObject)
			: base("DuplicateGUIDException", innerException)
		{
			_guid = guid;
			_newObject = newObject;
			// The GUID and new object are stored first, so FormatException can put them into the
			// message.
			FormatException();
		}

		#endregion

		#region Overridden Methods

		protected override void FormatException()
		{
			base.FormatException();
			// A null new object leaves the quoted name empty, giving "" in the text.
			messageText = "The GUID " + _guid + " of \"" + (_newObject != null ? _newObject.Name : string.Empty) + "\" is already used by another object.";
		}

		#endregion

		#region Properties

		private readonly string _guid;
		private readonly DesktopObject _newObject;

		#endregion
	}
}
