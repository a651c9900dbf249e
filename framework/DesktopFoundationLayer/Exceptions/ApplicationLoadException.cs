/*
 * Reports a failure to load an application, appending a caller-supplied description to a fixed
 * heading. Each constructor stores the description first and then formats the message.
 */
using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
	public class ApplicationLoadException : DDPApplicationException
	{
		private readonly string description = string.Empty;

		public ApplicationLoadException(string description)
			:base("ApplicationLoadException")
		{
			// This is assigned before FormatException because the override reads description; in
			// the reverse order the message would stop at the newline.
			this.description = description;
			FormatException();
		}

		public ApplicationLoadException(string description, Exception innerException)
			: base("ApplicationLoadException", innerException)
		{
			this.description = description;
			FormatException();
		}

		protected override void FormatException()
		{
			base.FormatException();
			// Example: description "missing module" gives "Error during the loading of an
			// application.\nmissing module".
			messageText = "Error during the loading of an application.\n" + description;
		}
	}
}
