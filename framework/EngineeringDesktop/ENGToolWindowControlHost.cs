using System;
using System.Windows.Forms;
using Callalor.DDP.EngineeringDesktop.WindowsImplementation;

namespace Callalor.DDP.EngineeringDesktop
{
	/// <summary>
	/// The control that shows a tool window of the Engineering Desktop inside the docking manager.
	/// </summary>
	/// <remarks>
	/// <b>Description:</b>
	/// The docking manager docks or floats this control; it hosts the control that the tool
	/// window's hosted control description creates. Getting the focus makes the tool window the
	/// active window of the window manager.
	/// </remarks>
	public class ENGToolWindowControlHost : UserControl
	{
		#region Public methods

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="toolWindow">The tool window shown by the control.</param>
		public ENGToolWindowControlHost(ENGToolWindow toolWindow)
		{
			_toolWindow = toolWindow;
			SuspendLayout();
			// The docking manager stores its state by this name, so it must stay the same over restarts.
			Name = string.IsNullOrEmpty(toolWindow.GUID) ? toolWindow.Name : toolWindow.GUID;
			Text = ENGDocumentWindowControlHost.GetTitle(toolWindow);
			_hostedControl = ENGDocumentWindowControlHost.CreateHostedControl(toolWindow);
			if (_hostedControl != null)
			{
				_hostedControl.Dock = DockStyle.Fill;
				Controls.Add(_hostedControl);
			}
			ResumeLayout(false);
		}

		/// <summary>
		/// The tool window shown by the control.
		/// </summary>
		public ENGToolWindow ToolWindow
		{
			get{return _toolWindow;}
		}

		/// <summary>
		/// The hosted control; null when the description created none.
		/// </summary>
		public Control HostedControl
		{
			get{return _hostedControl;}
		}

		#endregion

		#region Protected methods

		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);
			ENGWindowManager windowManager = ENGWindowManager.GetInstance();
			if (windowManager != null)
			{
				windowManager.OnToolWindowActivated(_toolWindow);
			}
		}

		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
			ENGWindowManager windowManager = ENGWindowManager.GetInstance();
			if (windowManager != null)
			{
				windowManager.OnToolWindowDeactivated(_toolWindow);
			}
		}

		#endregion

		#region Private fields
		private readonly ENGToolWindow _toolWindow;
		private readonly Control _hostedControl;
		#endregion
	}
}
