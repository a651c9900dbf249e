namespace Callalor.DDP.EngineeringDesktop.WindowsImplementation
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	using Syncfusion.Windows.Forms.Tools;

	/// <summary>
	/// Creates and shows the control host of one tool window in the docking manager.
	/// </summary>
	/// <remarks>
	/// <b>Description:</b>
	/// The window manager keeps one creator per tool window in its window collection. The creator
	/// builds the <see cref="ENGToolWindowControlHost"/>, enables it for docking, docks or floats it
	/// as the tool window describes, and shows or hides it.
	/// </remarks>
	public class ENGToolWindowCreator
	{
		#region Public methods

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="window">The tool window.</param>
		public ENGToolWindowCreator(ENGToolWindow window)
		{
			_window = window;
			_window.Creator = this;
		}

		/// <summary>
		/// The tool window.
		/// </summary>
		public ENGToolWindow Window
		{
			get{return _window;}
		}

		/// <summary>
		/// Hides the tool window.
		/// </summary>
		public void Hide()
		{
			_window.Visible = false;
		}

		#endregion

		#region Internal methods

		/// <summary>
		/// The control that shows the window; null before Create.
		/// </summary>
		internal ENGToolWindowControlHost ControlHost
		{
			get{return _controlHost;}
		}

		/// <summary>
		/// Creates the control host and docks or floats it as the window describes.
		/// </summary>
		/// <param name="dockingManager">The docking manager of the frame.</param>
		/// <param name="frame">The frame window the window docks to.</param>
		internal void Create(ENGDockingManager dockingManager, Form frame)
		{
			// The described size is read before the host exists; afterwards the window reports the host's size.
			Size size = _window.Size;
			if (_controlHost == null)
			{
				_controlHost = new ENGToolWindowControlHost(_window);
			}
			Attach(dockingManager, frame, size);
		}

		/// <summary>
		/// Enables the control host in a docking manager and places it as the window describes.
		/// </summary>
		internal void Attach(ENGDockingManager dockingManager, Form frame)
		{
			Attach(dockingManager, frame, _window.Size);
		}

		private void Attach(ENGDockingManager dockingManager, Form frame, Size size)
		{
			_dockingManager = dockingManager;
			// Read before docking is enabled: enabling docks the host at a default place first,
			// which is reported back into the window.
			bool docked = _window.Docked;
			DockStyle dockStyle = _window.DockStyle;
			int dockSize = GetDockSize(size);
			if (!_dockingManager.GetEnableDocking(_controlHost))
			{
				_dockingManager.SetEnableDocking(_controlHost, true);
			}
			_dockingManager.SetDockLabel(_controlHost, _controlHost.Text);
			if (docked)
			{
				_dockingManager.ENGDockControl(_controlHost, frame, ToDockingStyle(dockStyle), dockSize);
			}
			else
			{
				Rectangle bounds = new Rectangle(_window.Location, size);
				_dockingManager.ENGFloatControl(_controlHost, bounds);
			}
			_dockingManager.ENGSetDockVisibility(_controlHost, _window.Visible && _window.ActiveState);
		}

		/// <summary>
		/// Forgets the docking manager (it is being replaced).
		/// </summary>
		internal void Detach()
		{
			_dockingManager = null;
		}

		/// <summary>
		/// Shows or hides the control host.
		/// </summary>
		internal void ApplyVisible(bool visible)
		{
			if (_dockingManager != null && _controlHost != null)
			{
				_dockingManager.ENGSetDockVisibility(_controlHost, visible);
			}
		}

		/// <summary>
		/// Removes the control host from the docking manager and disposes it.
		/// </summary>
		internal void Destroy()
		{
			if (_controlHost != null)
			{
				if (_dockingManager != null)
				{
					_dockingManager.SetEnableDocking(_controlHost, false);
				}
				_controlHost.Dispose();
				_controlHost = null;
			}
			_window.Creator = null;
		}

		/// <summary>
		/// Converts the dock style of the window into the docking style of the docking manager.
		/// </summary>
		internal static DockingStyle ToDockingStyle(DockStyle dockStyle)
		{
			switch (dockStyle)
			{
				case DockStyle.Top:
					return DockingStyle.Top;
				case DockStyle.Bottom:
					return DockingStyle.Bottom;
				case DockStyle.Right:
					return DockingStyle.Right;
				case DockStyle.Fill:
					return DockingStyle.Fill;
				default:
					return DockingStyle.Left;
			}
		}

		/// <summary>
		/// Converts a docking style of the docking manager into the dock style of the window.
		/// </summary>
		internal static DockStyle ToDockStyle(DockingStyle dockingStyle)
		{
			switch (dockingStyle)
			{
				case DockingStyle.Top:
					return DockStyle.Top;
				case DockingStyle.Bottom:
					return DockStyle.Bottom;
				case DockingStyle.Right:
					return DockStyle.Right;
				case DockingStyle.Fill:
				case DockingStyle.Tabbed:
					return DockStyle.Fill;
				default:
					return DockStyle.Left;
			}
		}

		#endregion

		#region Private methods

		/// <summary>
		/// The width (left and right) or height (top and bottom) the window is docked with.
		/// </summary>
		private int GetDockSize(Size size)
		{
			if (_window.DockStyle == DockStyle.Top || _window.DockStyle == DockStyle.Bottom)
			{
				return size.Height;
			}
			return size.Width;
		}

		#endregion

		#region Private fields
		private readonly ENGToolWindow _window;
		private ENGDockingManager _dockingManager;
		private ENGToolWindowControlHost _controlHost;
		#endregion
	}
}
