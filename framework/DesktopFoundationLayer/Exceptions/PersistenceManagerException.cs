/*
 * Describes an error while processing a Layout file in Isolated Storage. Constructors hand a fixed
 * name and an optional cause to DDPApplicationException. They then format the message, so it is
 * complete once construction returns.
 */
using System;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
	/// <summary>
	/// Exception for errors while processing a Layout file in Isolated Storage.
	/// </summary>
	public class PersistenceManagerException : DDPApplicationException
	{
		#region Constructors

		public PersistenceManagerException() : base("PersistenceManagerException")
		{
			FormatException();
		}
		
		public PersistenceManagerException(Exception innerException)
			: base("PersistenceManagerException", innerException)
		{
			FormatException();
		}
		#endregion

		#region Overridden Methods
		
		//----------------------------------------------------------------------------
		/// <summary>
		/// Sets the message text.
		/// </summary>
		//----------------------------------------------------------------------------
		protected override void FormatException()
		{
			base.FormatException();
			// Set after the base call, so this fixed text, ending in a newline, is the message
			// that is kept.
			messageText = "An error occured processing a Layout file in Isolated Storage.\n";
		}
		#endregion
	}
}
