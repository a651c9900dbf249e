using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
  /// <summary>
  /// An exception which describes that the adjust of toolbar and menus fails with an exception.
  /// </summary>
	public class AdjustMenuVisibilityException : DDPApplicationException
	{
		#region Constructors
		
		public AdjustMenuVisibilityException() : base( "AdjustMenuVisibilityException" )
		{
			FormatException();
		}
		
		public AdjustMenuVisibilityException(Exception innerException)
			: base( "AdjustMenuVisibilityException", innerException )
		{
			FormatException();
		}
		#endregion

		#region Overridden Methods
		
		protected override void FormatException()
		{
			base.FormatException();
			// The same fixed message is used whether or not an inner exception is supplied.
			messageText = "An error occured whilst changing the menu item visibility.\n";
		}

		#endregion
	}
}
