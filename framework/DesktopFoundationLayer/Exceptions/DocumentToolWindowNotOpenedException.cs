using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
	/// <summary>
	/// Exception for operations on a Document or Tool Window that is not open.
	/// </summary>
	public class DocumentToolWindowNotOpenedException : DDPApplicationException
	{
		#region Constructors

		public DocumentToolWindowNotOpenedException() : base("DocumentToolWindowNotOpenedException")
		{
			FormatException();
		}

		public DocumentToolWindowNotOpenedException(Exception innerException)
			: base("DocumentToolWindowNotOpenedException", innerException)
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
			// base.FormatException set. Both constructors produce it.
			messageText = "The Document or Tool Window must be active or open for this operation.\n";
		}
		#endregion
	}
}
