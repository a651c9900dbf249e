namespace Callalor.DDP.EngineeringDesktop.WindowsImplementation
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	using Callalor.DDP.DesktopObjects.Windows;

	/// <summary>
	/// The tool window of the Engineering Desktop.
	/// </summary>
	/// <remarks>
	/// <b>Description:</b>
	/// The window manager of the desktop creates an <see cref="ENGToolWindowCreator"/> for every
	/// tool window; the creator shows the window in an <see cref="ENGToolWindowControlHost"/>,
	/// docked or floating in the docking manager. Showing and hiding (the Visible property) go to
	/// the creator; docking and floating done by the user are written back into the window.
	/// </remarks>
	public class ENGToolWindow : ToolWindow
	{
		#region Public methods

		/// <summary>
		/// Constructor.
		/// </summary>
		public ENGToolWindow()
		{
		}

		/// <summary>
		/// True when the tool window is shown and not deactivated (e.g. by a perspective).
		/// </summary>
		public bool Active
		{
			get{return ActiveState && Visible && _creator != null;}
		}

		/// <summary>
		/// The hosted control of the window; null before it is shown.
		/// </summary>
		public override object GetHostedControl()
		{
			return (_creator == null || _creator.ControlHost == null) ? null : _creator.ControlHost.HostedControl;
		}

		#endregion

		#region Internal methods

		/// <summary>
		/// The creator that shows the window; null while the window manager does not know it.
		/// </summary>
		internal ENGToolWindowCreator Creator
		{
			get{return _creator;}
			set{_creator = value;}
		}

		/// <summary>
		/// Takes the dock state the user gave the window over into its properties.
		/// </summary>
		/// <param name="docked">False when the window floats.</param>
		/// <param name="dockStyle">The side the window is docked to.</param>
		internal void UpdateDockState(bool docked, DockStyle dockStyle)
		{
			Docked = docked;
			if (docked)
			{
				DockStyle = dockStyle;
			}
		}

		/// <summary>
		/// Takes the visibility the user gave the window (e.g. by closing its floating window) over
		/// into its Visible property without showing or hiding it again.
		/// </summary>
		internal void UpdateVisible(bool visible)
		{
			_updatingFromHost = true;
			try
			{
				Visible = visible;
			}
			finally
			{
				_updatingFromHost = false;
			}
		}

		#endregion

		#region Protected methods

		/// <summary>
		/// Registers the window with the window manager, which shows it.
		/// </summary>
		protected internal override void PostCreate()
		{
			base.PostCreate();
			ENGWindowManager.RegisterWindow(this);
		}

		/// <summary>
		/// Removes the window from the docking manager and the window manager.
		/// </summary>
		protected internal override void PreDestroy()
		{
			ENGWindowManager windowManager = ENGWindowManager.GetInstance();
			if (windowManager != null)
			{
				windowManager.UnregisterToolWindow(this);
			}
			base.PreDestroy();
		}

		/// <summary>
		/// Shows or hides the window in the docking manager.
		/// </summary>
		protected override void InternalSetVisible(bool visible)
		{
			if (!_updatingFromHost && _creator != null)
			{
				_creator.ApplyVisible(visible);
			}
		}

		protected override bool InternalGetContainsFocus()
		{
			if (_creator == null || _creator.ControlHost == null || _creator.ControlHost.IsDisposed)
			{
				return false;
			}
			return _creator.ControlHost.ContainsFocus;
		}

		protected override Size InternalGetSize()
		{
			if (_creator == null || _creator.ControlHost == null || _creator.ControlHost.IsDisposed)
			{
				return base.InternalGetSize();
			}
			return _creator.ControlHost.Size;
		}

		protected override Size InternalGetClientSize()
		{
			if (_creator == null || _creator.ControlHost == null || _creator.ControlHost.IsDisposed)
			{
				return base.InternalGetClientSize();
			}
			return _creator.ControlHost.ClientSize;
		}

		#endregion

		#region Private fields
		private ENGToolWindowCreator _creator;
		private bool _updatingFromHost;
		#endregion
	}
}
