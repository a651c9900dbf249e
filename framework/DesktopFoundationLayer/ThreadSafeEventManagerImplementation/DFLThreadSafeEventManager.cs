using System;

using Callalor.DDP.DesktopServices.ThreadSafeEventManager;
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.DesktopFoundationLayer.ThreadSafeEventManagerImplementation
{
	/// <summary>
	/// The thread-safe event manager service of a desktop: a message posted from any thread is
	/// raised as MessageReceived on the UI thread of the frame, through the frame's windows
	/// messenger.
	/// </summary>
	public class DFLThreadSafeEventManager : IThreadSafeEventManager
	{
		#region private members
		private readonly DFLWindowsMessenger _windowsMessenger;
		private readonly ThreadSafeEventManagerEvents _events = new ThreadSafeEventManagerEvents();
		#endregion

		#region construction
		/// <summary>
		/// Creates the manager on the windows messenger of the frame and registers the
		/// thread-safe event manager service.
		/// </summary>
		public DFLThreadSafeEventManager(DFLWindowsMessenger windowsMessenger)
		{
			_windowsMessenger = windowsMessenger;
			_windowsMessenger.MessageReceived += new MessageRecievedHandler(_events.OnMessageReceived);
			ServiceManager.GetInstance().RegisterService(ThreadSafeEventManagerService.GUID, this);
		}
		#endregion

		#region IThreadSafeEventManager
		/// <summary>
		/// The events raised on the UI thread.
		/// </summary>
		public ThreadSafeEventManagerEvents Events
		{
			get { return _events; }
		}

		/// <summary>
		/// Posts a message; MessageReceived is raised with it later on the UI thread.
		/// </summary>
		public void PostWindowsMessage(int id, IntPtr args)
		{
			_windowsMessenger.PostWindowsMessage(id, args);
		}
		#endregion
	}
}
