using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
	/// <summary>
	/// Exception for a Document or Tool Window missing from a Tab Folder.
	/// </summary>
	public class DocumentOrToolWindowNotInContainer : DDPApplicationException
	{
		#region Constructors

		public DocumentOrToolWindowNotInContainer() : base("DocumentOrToolWindowNotInContainer")
		{
			FormatException();
		}
		
		public DocumentOrToolWindowNotInContainer(Exception innerException)
			: base("DocumentOrToolWindowNotInContainer", innerException)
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
			// This fixed text is the whole message, since it replaces whatever
			// base.FormatException set. The Tab Folder is not named in it.
			messageText = "The Document or Tool Window does not exist within the specified Tab Folder.\n";
		}
		#endregion
	}
}
