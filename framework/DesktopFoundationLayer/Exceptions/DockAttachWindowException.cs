/*
 * Describes a rejected attempt to dock a Tool Window onto a Document Window. It can be built with
 * or without a cause, and its message is set during construction.
 */
using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
	/// <summary>
	/// Exception for attempts to dock a Tool Window to a Document Window.
	/// </summary>
	public class DockAttachWindowException : DDPApplicationException
	{
		#region Constructors

		public DockAttachWindowException() : base("DockAttachWindowException")
		{
			FormatException();
		}
		
		public DockAttachWindowException(Exception innerException)
			: base("DockAttachWindowException", innerException)
		{
			FormatException();
		}
		#endregion

		#region Overridden Methods

		protected override void FormatException()
		{
			base.FormatException();
			// The base call runs first; this fixed sentence with its newline then becomes the
			// message.
			messageText = "You cannot dock a Tool Window to a Document Window.\n";
		}

		#endregion
	}
}
