/*
 * Installs a Windows keyboard hook on the current thread and lets subscribers block key messages.
 * SetHook removes any earlier hook first and keeps the delegate in a field so the garbage
 * collector cannot collect it while native code holds it; UnHook, Dispose and the finalizer remove
 * the hook. KeyboardProc returns 0 for key releases, passes messages on while a popup menu is
 * active, and otherwise calls each subscriber in order until one returns 1, which blocks the key.
 */
using System;
using Callalor.DDP.DesktopFoundationLayer.Exceptions;
using Callalor.DDP.BaseUtils.Collections;
using Callalor.DDP.BaseUtils.NativeImplementation;
using Callalor.DDP.DesktopServices.KeyboardHook;
using Callalor.DDP.BaseUtils.NativeImplementation.Structures;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.DesktopFoundationLayer.DesktopFrameManagerImplementation;

namespace Callalor.DDP.DesktopFoundationLayer.KeyboardHook
{
	public class DFLKeyboardHook : IDisposable
	{
		#region protected members
		protected int hookID = 0;
		protected NativeAPI.HookProc hookProc;
		#endregion

		#region Events
		private NativeAPI.HookProc notifyKeyDownHandler;
		public event NativeAPI.HookProc NotifyKeyDown
		{
			add { notifyKeyDownHandler = (NativeAPI.HookProc)System.Delegate.Combine(notifyKeyDownHandler, value); }
			remove { notifyKeyDownHandler = (NativeAPI.HookProc)System.Delegate.Remove(notifyKeyDownHandler, value); }
		}
		#endregion

		#region construction


		~DFLKeyboardHook()
		{
			Dispose(false);
		}
		#endregion construction

		#region public methods
		public void SetHook()
		{
			UnHook();
			hookProc = new NativeAPI.HookProc(this.KeyboardProc);
			hookID = NativeAPI.SetWindowsHookEx(NativeAPI.WH_KEYBOARD, hookProc, IntPtr.Zero, NativeAPI.GetCurrentThreadId());
		}

		public void UnHook()
		{
			if(hookID == 0)
				return;
			NativeAPI.UnhookWindowsHookEx(hookID);
			hookID = 0;
		}
		#endregion

		#region hook proc

		public Int32 KeyboardProc(int nCode, int wParam, int lParam)
		{
			if(nCode < 0)
				return NativeAPI.CallNextHookEx(hookID, nCode, wParam, lParam);

			if(notifyKeyDownHandler != null && nCode == NativeAPI.HC_ACTION)
			{
				// Bit 31 of lParam is the transition state, set on key release; shifting by 16 and
				// masking 0x8000 isolates it, e.g. lParam 0xC0000001 gives 0x8000.
				if((lParam >> 16 & 0xFFFF & 0x8000) != 0)
					return 0;

				DFLDesktopFrameManager dfm = ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID) as DFLDesktopFrameManager;
				if(dfm != null && dfm.FrameWindow.GuiBarManager.IsPopupMenuActive)
					return NativeAPI.CallNextHookEx(hookID, nCode, wParam, lParam);

				Delegate[] list = notifyKeyDownHandler.GetInvocationList();
				foreach(Delegate callback in list)
				{
					object[] args = { nCode, wParam, lParam };
					int retvalue = (int) callback.Method.Invoke(callback.Target, args);
					// A return of 1 from any subscriber ends the loop, skips later subscribers and
					// the next hook, and blocks the key.
					if(retvalue == 1)
						return 1;
				}
			}
			return NativeAPI.CallNextHookEx(hookID, nCode, wParam, lParam);
		}

		#endregion
		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
		}

		protected void Dispose(bool disposing)
		{
			UnHook();
		}
		#endregion
	}
}
