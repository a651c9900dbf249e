/*
 * Reports a desktop object that could not be read from XML, carrying its type, GUID and name with
 * the cause and building the message from them.
 */
using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopObjects.Exceptions
{
	/// <summary>
	/// Thrown when a desktop object cannot be read from its XML element.
	/// </summary>
	public class DeserializeDesktopObjectException : DDPApplicationException
	{
		#region Constructors

		public DeserializeDesktopObjectException(Exception innerException, string objectName, string objectType, string guid, string name)
			: base("DeserializeDesktopObjectException", innerException)
		{
			_objectType = objectType;
			_guid = guid;
			_name = name;
			// The fields are set before FormatException runs, so the message can include them.
			FormatException();
		}

		#endregion

		#region Overridden Methods

		protected override void FormatException()
		{
			base.FormatException();
			// Example: name "Main", type "DocumentWindow" and inner message "bad" end the text
			// with ": bad"; without an inner exception it ends with a period.
			messageText = "The desktop object \"" + _name + "\" (" + _objectType + ", GUID " + _guid + ") could not be read from XML" + (InnerException != null ? ": " + InnerException.Message : ".");
		}

		#endregion

		#region Properties

		private readonly string _objectType;
		private readonly string _guid;
		private readonly string _name;

		#endregion
	}
}
