using System;
using System.Threading;
using System.Windows.Forms;

using Callalor.DDP.DesktopServices.ThreadSafeEventManager;

namespace Callalor.DDP.DesktopFoundationLayer.ThreadSafeEventManagerImplementation
{
	/// <summary>
	/// Small control of the frame window that carries messages from any thread to the UI thread
	/// of the frame: each posted message is delivered, in posting order, to the MessageReceived
	/// listeners on the thread that created the frame.
	/// </summary>
	public class DFLWindowsMessenger : Control
	{
		#region private members
		/// <summary>
		/// Message ids start in the application's own range (WM_APP) and are unique in the
		/// process.
		/// </summary>
		private static int _lastMessageID = 0x8000 + 0x0100;
		#endregion

		#region events
		/// <summary>
		/// Raised on the UI thread for each posted message.
		/// </summary>
		public event MessageRecievedHandler MessageReceived;
		#endregion

		#region construction
		public DFLWindowsMessenger()
		{
			this.TabStop = false;
		}
		#endregion

		#region public methods
		/// <summary>
		/// Returns a new message id.
		/// </summary>
		public int GenerateMessageID()
		{
			return Interlocked.Increment(ref _lastMessageID);
		}

		/// <summary>
		/// Posts a message: it is delivered later on the UI thread, the caller does not wait. A
		/// message posted before the frame has its window, or after it is gone, is dropped.
		/// </summary>
		public void PostWindowsMessage(int id, IntPtr args)
		{
			Control target = this.IsHandleCreated ? this : this.Parent;
			if (target == null || target.IsDisposed || !target.IsHandleCreated)
			{
				return;
			}
			try
			{
				target.BeginInvoke(new MessageRecievedHandler(this.DeliverMessage), new object[] { id, args });
			}
			catch (InvalidOperationException)
			{
				// The window was destroyed meanwhile.
			}
		}
		#endregion

		#region private methods
		private void DeliverMessage(int id, IntPtr args)
		{
			MessageRecievedHandler handler = this.MessageReceived;
			if (handler != null)
			{
				handler(id, args);
			}
		}
		#endregion
	}
}
