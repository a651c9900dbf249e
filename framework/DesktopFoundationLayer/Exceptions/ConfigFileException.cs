/*
 * Reports that an XML configuration file could not be loaded, naming the file when one is known.
 * The message is built in the constructor from the readonly fileName.
 */
using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
	public class ConfigFileException : DDPApplicationException
	{
		#region Fields
		private readonly string fileName;
		#endregion

		#region Constructors

		/// <summary>
		/// In this overload fileName stays null; the IsNullOrEmpty check below skips the file line.
		/// </summary>
		public ConfigFileException() : base("Config File Exception")
		{
			FormatException();
		}

		public ConfigFileException( Exception innerException )
			: base("Config File Exception", innerException)
		{
			fileName = string.Empty;
			FormatException();
		}

		public ConfigFileException( String fileName )
			: base("Config File Exception")
		{
			this.fileName = fileName;
			FormatException();
		}

		#endregion

		#region Overridden Methods

		protected override void FormatException()
		{
			base.FormatException ();
			messageText = "The XML configuration file could not be loaded.";
			// Example: fileName "app.xml" adds "\nFile Name: app.xml"; an empty or null name
			// leaves only the first sentence.
			if ( !string.IsNullOrEmpty(fileName) )
			{
				messageText += "\nFile Name: " + fileName;
			}
		}

		#endregion
	}
}
