namespace Callalor.DDP.EngineeringDesktop.WindowsImplementation
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	using Callalor.DDP.DesktopFoundationLayer.WindowsImplementation;

	/// <summary>
	/// The document window of the Engineering Desktop.
	/// </summary>
	/// <remarks>
	/// <b>Description:</b>
	/// Opening and closing are done by the window manager of the desktop
	/// (<see cref="ENGWindowManager"/>), which shows the window in an
	/// <see cref="ENGDocumentWindowControlHost"/>. Size, location and focus are those of that form
	/// while the window is open.
	/// </remarks>
	public class ENGDocumentWindow : DFLDocumentWindow
	{
		#region Public methods

		/// <summary>
		/// Constructor.
		/// </summary>
		public ENGDocumentWindow()
		{
		}

		/// <summary>
		/// Opens the window through the window manager.
		/// </summary>
		public override void Open()
		{
			ENGWindowManager windowManager = ENGWindowManager.GetInstance();
			if (windowManager != null)
			{
				windowManager.OpenDocumentWindow(this);
			}
		}

		/// <summary>
		/// Closes the window through the window manager; the window and the window manager's
		/// listeners are asked first.
		/// </summary>
		/// <returns>False when the close was refused.</returns>
		public override bool Close()
		{
			ENGWindowManager windowManager = ENGWindowManager.GetInstance();
			if (windowManager == null || _controlHost == null)
			{
				return true;
			}
			return windowManager.CloseDocumentWindow(this, false);
		}

		/// <summary>
		/// Raises the Resize event, so that hosted editors update themselves.
		/// </summary>
		public void FireResize()
		{
			OnResize();
		}

		/// <summary>
		/// The hosted control of the open window; null when closed.
		/// </summary>
		public override object GetHostedControl()
		{
			return _controlHost == null ? null : _controlHost.HostedControl;
		}

		#endregion

		#region Internal methods

		/// <summary>
		/// The form showing the window; null while the window is closed.
		/// </summary>
		internal ENGDocumentWindowControlHost ControlHost
		{
			get{return _controlHost;}
			set{_controlHost = value;}
		}

		/// <summary>
		/// Asks the listeners of the window whether it may close.
		/// </summary>
		/// <param name="shutdown">True while the desktop shuts down.</param>
		/// <returns>True when no listener cancelled.</returns>
		internal bool QueryClose(bool shutdown)
		{
			return !OnQueryCloseDocumentWindow(shutdown);
		}

		/// <summary>
		/// Records the open state and tells the window's listeners.
		/// </summary>
		internal void SetOpened(bool opened)
		{
			SetOpen(opened);
			if (opened)
			{
				OnDocumentWindowOpened();
			}
			else
			{
				OnDocumentWindowClosed();
			}
		}

		/// <summary>
		/// The form was resized by the user or the MDI layout.
		/// </summary>
		internal void OnHostResized()
		{
			if (_controlHost != null && !_controlHost.IsDisposed)
			{
				SetSize = _controlHost.Size;
			}
		}

		#endregion

		#region Protected methods

		/// <summary>
		/// Registers the window with the window manager, which opens it when it is marked opened.
		/// </summary>
		protected internal override void PostCreate()
		{
			base.PostCreate();
			ENGWindowManager.RegisterWindow(this);
		}

		/// <summary>
		/// Closes the window without asking and unregisters it.
		/// </summary>
		protected internal override void PreDestroy()
		{
			ENGWindowManager windowManager = ENGWindowManager.GetInstance();
			if (windowManager != null)
			{
				windowManager.UnregisterDocumentWindow(this);
			}
			base.PreDestroy();
		}

		protected override bool InternalGetIsActiveDocumentWindow()
		{
			ENGWindowManager windowManager = ENGWindowManager.GetInstance();
			return windowManager != null && windowManager.ActiveDocumentWindow == this;
		}

		protected override bool InternalGetContainsFocus()
		{
			if (_controlHost == null || _controlHost.IsDisposed)
			{
				return false;
			}
			// In tabbed MDI the hosted control is shown in a tab, not in the form.
			return _controlHost.ContainsFocus || (_controlHost.HostedControl != null && _controlHost.HostedControl.ContainsFocus);
		}

		protected override Size InternalGetSize()
		{
			Control visual = GetVisualControl();
			return visual != null ? visual.Size : base.InternalGetSize();
		}

		protected override void InternalSetSize(Size mysize)
		{
			if (_controlHost != null && !_controlHost.IsDisposed && _controlHost.TopLevel == false && _controlHost.MdiParent != null)
			{
				_controlHost.Size = mysize;
			}
		}

		protected override Point InternalGetLocation()
		{
			return (_controlHost != null && !_controlHost.IsDisposed) ? _controlHost.Location : base.InternalGetLocation();
		}

		protected override void InternalSetLocation(Point mylocation)
		{
			if (_controlHost != null && !_controlHost.IsDisposed && _controlHost.MdiParent != null)
			{
				_controlHost.Location = mylocation;
			}
		}

		protected override Size InternalGetClientSize()
		{
			Control visual = GetVisualControl();
			return visual != null ? visual.ClientSize : base.InternalGetClientSize();
		}

		#endregion

		#region Private methods

		/// <summary>
		/// The control that shows the window: the form, or in tabbed MDI the hosted control in its tab.
		/// </summary>
		private Control GetVisualControl()
		{
			if (_controlHost == null || _controlHost.IsDisposed)
			{
				return null;
			}
			if (!_controlHost.Visible && _controlHost.HostedControl != null && _controlHost.HostedControl.Parent != _controlHost)
			{
				return _controlHost.HostedControl;
			}
			return _controlHost;
		}

		#endregion

		#region Private fields
		private ENGDocumentWindowControlHost _controlHost;
		#endregion
	}
}
