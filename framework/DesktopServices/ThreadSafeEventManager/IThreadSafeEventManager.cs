using System;

namespace Callalor.DDP.DesktopServices.ThreadSafeEventManager
{
    /// <summary>
    /// A message posted from any thread; it arrives on the frame's thread.
    /// </summary>
    public delegate void MessageRecievedHandler(int id, IntPtr args);

    /// <summary>
    /// Passes events from any thread to the thread of the frame window.
    /// </summary>
    public interface IThreadSafeEventManager
    {
        ThreadSafeEventManagerEvents Events { get; }

        /// <summary>Posts the message; MessageReceived is raised on the frame's thread.</summary>
        void PostWindowsMessage(int id, IntPtr args);
    }

    /// <summary>
    /// The events of the thread-safe event manager.
    /// </summary>
    public class ThreadSafeEventManagerEvents
    {
        public event MessageRecievedHandler MessageReceived;

        /// <summary>Raises MessageReceived (on the frame's thread).</summary>
        public void OnMessageReceived(int id, IntPtr args)
        {
            MessageRecievedHandler handler = MessageReceived;
            if (handler != null)
                handler(id, args);
        }
    }
}
