/*
 * Reports a problem while validating an XML file, optionally followed by a caller-supplied
 * description. The message is built in each constructor from the readonly description.
 */
using System;
using System.Resources;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
	/// <summary>
	/// Exception that is thrown for any problems with the XML Validation.
	/// </summary>
	public class XMLValidationException : DDPApplicationException
	{
		#region Fields

		private readonly string description = string.Empty;

		#endregion

		#region Constructors

		public XMLValidationException() : base("XMLValidationException")
		{
			FormatException();
		}

		public XMLValidationException(string description)
			: base("XMLValidationException")
		{
			// Stored before FormatException so the override can append it; the parameterless and
			// cause-only overloads keep the empty default.
			this.description = description;
			FormatException();
		}

		public XMLValidationException(Exception innerException)
			: base("XMLValidationException", innerException)
		{
			FormatException();
		}

		#endregion

		#region Overridden Methods

		protected override void FormatException()
		{
			base.FormatException();
			// Example: description "bad root" gives "An error occurred whilst validating an XML
			// file.\nbad root"; without one the text ends at the newline.
			messageText =
				"An error occurred whilst validating an XML file.\n" + description;
		}

		#endregion Overridden Methods
	}
}
