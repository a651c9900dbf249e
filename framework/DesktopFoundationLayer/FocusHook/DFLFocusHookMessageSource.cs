using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

using Callalor.DDP.BaseUtils.NativeImplementation;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.DesktopFoundationLayer.DesktopFrameManagerImplementation;

namespace Callalor.DDP.DesktopFoundationLayer.FocusHook
{
	/// <summary>
	/// Hands a DFLFocusHook the messages its call-window-procedure hooks would see, where no such
	/// native hooks can be installed: the focus moving between the controls of the thread
	/// (WM_KILLFOCUS, WM_SETFOCUS), the application being activated or deactivated
	/// (WM_ACTIVATEAPP to the frame), forms of the thread being shown (WM_SHOWWINDOW, after it was
	/// handled) and closed (WM_CLOSE, WM_DESTROY). It watches the forms of the thread that created
	/// it whenever that thread's message loop is idle; the activation it takes from the Activated
	/// and Deactivate events of those forms.
	/// </summary>
	internal sealed class DFLFocusHookMessageSource : IDisposable
	{
		#region private members
		private const int WM_SHOWWINDOW = 0x0018;
		private const int WM_DESTROY = 0x0002;
		private const int WM_CLOSE = 0x0010;

		private readonly DFLFocusHook _focusHook;
		private readonly DFLDesktopFrameManager _desktopFrameManager;
		private readonly Thread _thread;
		private readonly List<Form> _knownForms = new List<Form>();
		private readonly EventHandler _idleHandler;
		private readonly System.Windows.Forms.Timer _timer;
		private IntPtr _focus = IntPtr.Zero;
		private Form _activeForm;
		private bool _applicationActive;
		private bool _disposed;
		private bool _watching;
		#endregion

		#region construction
		/// <summary>
		/// Starts watching the forms of the calling thread for the focus hook.
		/// </summary>
		public DFLFocusHookMessageSource(DFLFocusHook focusHook)
		{
			_focusHook = focusHook;
			_desktopFrameManager = ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID) as DFLDesktopFrameManager;
			_thread = Thread.CurrentThread;
			_idleHandler = new EventHandler(this.Watch);
			Application.Idle += _idleHandler;
			// Idle time comes after input; the timer also catches changes made without any input.
			_timer = new System.Windows.Forms.Timer();
			_timer.Interval = 250;
			_timer.Tick += _idleHandler;
			_timer.Start();
		}

		/// <summary>
		/// Stops watching.
		/// </summary>
		public void Dispose()
		{
			if (_disposed)
			{
				return;
			}
			_disposed = true;
			Application.Idle -= _idleHandler;
			_timer.Stop();
			_timer.Dispose();
			foreach (Form form in _knownForms)
			{
				form.VisibleChanged -= new EventHandler(this.Form_VisibleChanged);
				form.FormClosed -= new FormClosedEventHandler(this.Form_FormClosed);
				form.Activated -= new EventHandler(this.Form_Activated);
				form.Deactivate -= new EventHandler(this.Form_Deactivate);
			}
			_knownForms.Clear();
		}
		#endregion

		#region watching
		/// <summary>
		/// Compares the forms, the activation and the focus of the thread with what they were,
		/// and hands each change to the hook as its message.
		/// </summary>
		internal void Watch(object sender, EventArgs e)
		{
			// A hook procedure that processes messages (DoEvents) raises Idle again: not re-entered.
			if (_disposed || _watching || Thread.CurrentThread != _thread)
			{
				return;
			}
			Control frame = LiveFrame();
			if (frame == null)
			{
				return;
			}
			_watching = true;
			try
			{
				// Mono tells a form's thread only once its window is made: a form of another
				// desktop's thread can be taken for one of this thread meanwhile. Its events come on
				// its own thread, and the handlers below leave them alone.
				foreach (Form form in Application.OpenForms)
				{
					if (form.IsDisposed || !form.IsHandleCreated || form.InvokeRequired || _knownForms.Contains(form))
					{
						continue;
					}
					_knownForms.Add(form);
					form.VisibleChanged += new EventHandler(this.Form_VisibleChanged);
					form.FormClosed += new FormClosedEventHandler(this.Form_FormClosed);
					form.Activated += new EventHandler(this.Form_Activated);
					form.Deactivate += new EventHandler(this.Form_Deactivate);
					if (form.Visible)
					{
						CallWndProcRet(WM_SHOWWINDOW, form.Handle, 1);
					}
				}

				// Mono: Form.ActiveForm asks the X server outside Mono's Xlib lock, which hangs
				// when the UI thread of another desktop uses the display at the same time.
				bool applicationActive = _activeForm != null;
				if (applicationActive != _applicationActive)
				{
					_applicationActive = applicationActive;
					CallWndProc((int)NativeAPI.MessageID.WM_ACTIVATEAPP, frame.Handle, applicationActive ? 1 : 0);
				}

				IntPtr focus = NativeAPI.GetFocus();
				if (focus != _focus)
				{
					IntPtr lostFocus = _focus;
					_focus = focus;
					if (lostFocus != IntPtr.Zero)
					{
						CallWndProc((int)NativeAPI.MessageID.WM_KILLFOCUS, lostFocus, unchecked((int)focus.ToInt64()));
					}
					if (focus != IntPtr.Zero)
					{
						CallWndProc((int)NativeAPI.MessageID.WM_SETFOCUS, focus, unchecked((int)lostFocus.ToInt64()));
					}
				}
			}
			catch (Exception exception)
			{
				System.Diagnostics.Trace.WriteLine(exception.ToString());
			}
			finally
			{
				_watching = false;
			}
		}

		/// <summary>
		/// The frame while it has its window; once it is gone there is nothing to track (as the
		/// hook procedure checks), and its window must not be created again by asking for it.
		/// </summary>
		private Control LiveFrame()
		{
			Control frame = (_desktopFrameManager != null) ? _desktopFrameManager.FrameWindow : null;
			if (frame == null || frame.IsDisposed || !frame.IsHandleCreated)
			{
				return null;
			}
			return frame;
		}

		private void Form_VisibleChanged(object sender, EventArgs e)
		{
			Form form = (Form)sender;
			if (!_disposed && Thread.CurrentThread == _thread && form.IsHandleCreated && LiveFrame() != null)
			{
				CallWndProcRet(WM_SHOWWINDOW, form.Handle, form.Visible ? 1 : 0);
			}
		}

		private void Form_Activated(object sender, EventArgs e)
		{
			if (Thread.CurrentThread == _thread)
			{
				_activeForm = (Form)sender;
			}
		}

		private void Form_Deactivate(object sender, EventArgs e)
		{
			if (_activeForm == sender)
			{
				_activeForm = null;
			}
		}

		private void Form_FormClosed(object sender, FormClosedEventArgs e)
		{
			if (Thread.CurrentThread != _thread)
			{
				return;
			}
			Form form = (Form)sender;
			form.VisibleChanged -= new EventHandler(this.Form_VisibleChanged);
			form.FormClosed -= new FormClosedEventHandler(this.Form_FormClosed);
			form.Activated -= new EventHandler(this.Form_Activated);
			form.Deactivate -= new EventHandler(this.Form_Deactivate);
			if (_activeForm == form)
			{
				_activeForm = null;
			}
			_knownForms.Remove(form);
			if (!_disposed && form.IsHandleCreated && LiveFrame() != null)
			{
				CallWndProc(WM_CLOSE, form.Handle, 0);
				CallWndProc(WM_DESTROY, form.Handle, 0);
			}
		}

		private void CallWndProc(int message, IntPtr hwnd, int wParam)
		{
			NativeAPI.CWPSTRUCT msg;
			msg.lParam = 0;
			msg.wParam = wParam;
			msg.message = message;
			msg.hwnd = hwnd;
			_focusHook.CallWndProc(msg);
		}

		private void CallWndProcRet(int message, IntPtr hwnd, int wParam)
		{
			NativeAPI.CWPRETSTRUCT msg;
			msg.lResult = 0;
			msg.lParam = 0;
			msg.wParam = wParam;
			msg.message = message;
			msg.hwnd = hwnd;
			_focusHook.CallWndProcRet(msg);
		}
		#endregion
	}
}
