namespace Callalor.DDP.EngineeringDesktop.WindowsImplementation
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Windows.Forms;

	using Callalor.DDP.DesktopFoundationLayer.FocusHook;

	/// <summary>
	/// Keeps track of the focus of the document and tool windows of the window manager.
	/// </summary>
	/// <remarks>
	/// <b>Description:</b>
	/// The forms and controls showing the windows are observed by the focus hook of the frame
	/// window (<see cref="DFLFocusHook"/>), with the window's GUID as information; its GotFocus and
	/// LostFocus events are handed to the window manager. The hook is started at the end of the
	/// start sequence; windows observed before are registered with it then.
	/// </remarks>
	public class WindowCreatorManager
	{
		#region Public methods

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="windowManager">The window manager whose windows are observed.</param>
		public WindowCreatorManager(ENGWindowManager windowManager)
		{
			_windowManager = windowManager;
		}

		/// <summary>
		/// Starts the focus hook of the frame window and registers the observed windows with it.
		/// </summary>
		public void StartFocusHook()
		{
			if (_focusHook != null)
			{
				return;
			}
			try
			{
				_focusHook = new DFLFocusHook(_windowManager.FrameWindow);
				_focusHook.GotFocus += new GotFocusEventHandler(FocusHook_GotFocus);
				_focusHook.LostFocus += new LostFocusEventHandler(FocusHook_LostFocus);
				_focusHook.SetHook();
				foreach (KeyValuePair<Control, string> observed in _observedWindows)
				{
					if (observed.Key.IsHandleCreated)
					{
						_focusHook.AddObservedWindow(observed.Key.Handle, observed.Value);
					}
				}
			}
			catch (Exception exception)
			{
				// Without the hook the windows' own activation events keep the active window.
				Trace.WriteLine("Focus hook not started: " + exception.Message);
				_focusHook = null;
			}
		}

		/// <summary>
		/// Stops the focus hook.
		/// </summary>
		public void StopFocusHook()
		{
			if (_focusHook != null)
			{
				_focusHook.GotFocus -= new GotFocusEventHandler(FocusHook_GotFocus);
				_focusHook.LostFocus -= new LostFocusEventHandler(FocusHook_LostFocus);
				_focusHook.Dispose();
				_focusHook = null;
			}
		}

		#endregion

		#region Internal methods

		/// <summary>
		/// Observes the control that shows a window.
		/// </summary>
		internal void AddObservedWindow(Control control, Callalor.DDP.DesktopObjects.Windows.Window window)
		{
			if (control == null)
			{
				return;
			}
			_observedWindows[control] = window.GUID;
			control.HandleCreated += new EventHandler(Control_HandleCreated);
			if (_focusHook != null && control.IsHandleCreated)
			{
				_focusHook.AddObservedWindow(control.Handle, window.GUID);
			}
		}

		/// <summary>
		/// Stops observing a control.
		/// </summary>
		internal void RemoveObservedWindow(Control control)
		{
			if (control == null || !_observedWindows.ContainsKey(control))
			{
				return;
			}
			_observedWindows.Remove(control);
			control.HandleCreated -= new EventHandler(Control_HandleCreated);
			if (_focusHook != null && control.IsHandleCreated)
			{
				_focusHook.RemoveObservedWindow(control.Handle);
			}
		}

		#endregion

		#region Private methods

		private void Control_HandleCreated(object sender, EventArgs e)
		{
			// A recreated handle (e.g. when a form moves into a tab) is observed again.
			Control control = (Control)sender;
			string info;
			if (_focusHook != null && _observedWindows.TryGetValue(control, out info))
			{
				_focusHook.AddObservedWindow(control.Handle, info);
			}
		}

		private void FocusHook_GotFocus(object sender, GotFocusEventArgs args)
		{
			_windowManager.OnFocusHookGotFocus(args.Info);
		}

		private void FocusHook_LostFocus(object sender, LostFocusEventArgs args)
		{
			_windowManager.OnFocusHookLostFocus(args.Info);
		}

		#endregion

		#region Private fields
		private readonly ENGWindowManager _windowManager;
		private readonly Dictionary<Control, string> _observedWindows = new Dictionary<Control, string>();
		private DFLFocusHook _focusHook;
		#endregion
	}
}
