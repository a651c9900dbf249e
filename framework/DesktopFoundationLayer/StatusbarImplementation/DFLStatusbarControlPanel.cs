/*
 * Shows the control described by a control panel's HostedControl reference inside a status bar
 * cell. Attach builds the control and follows the reference: when it becomes valid the control is
 * rebuilt, when it becomes invalid the host is emptied. Detach stops following and disposes the
 * control.
 */
namespace Callalor.DDP.DesktopFoundationLayer.StatusbarImplementation
{
using System;
using System.Windows.Forms;

using Callalor.DDP.DesktopFoundationLayer.WindowsImplementation;
using Callalor.DDP.DesktopObjects.Events;
using Callalor.DDP.DesktopObjects.HostedControls;
using Callalor.DDP.DesktopObjects.References;
using Callalor.DDP.DesktopObjects.Statusbar;

	/// <summary>
	/// A status bar cell hosting the control described by the HostedControl reference of a
	/// StatusbarControlPanel; the control is made again when the reference changes.
	/// </summary>
	public class DFLStatusbarControlPanel : DFLStatusbarPanel
	{
		#region Members
		private readonly DFLControlHost controlHost;
		/// <summary>
		/// Null when the attached panel is not a control panel; then no events are followed and the
		/// host stays empty.
		/// </summary>
		private StatusbarControlPanel controlPanel;
		#endregion

		public DFLStatusbarControlPanel()
		{
			controlHost = new DFLControlHost();
			controlHost.Dock = DockStyle.Fill;
			Controls.Add(controlHost);
		}

		#region Properties
		/// <summary>
		/// The host of the control.
		/// </summary>
		public DFLControlHost ControlHost
		{
			get { return controlHost; }
		}
		#endregion

		#region Public methods
		public override void Attach(StatusbarPanel panel)
		{
			base.Attach(panel);
			controlPanel = panel as StatusbarControlPanel;
			if (controlPanel != null)
			{
				controlHost.CreateHostedControl(controlPanel.HostedControl.Reference);
				controlPanel.HostedControl.ReferenceValid += new ReferenceValidEventHandler(HostedControl_ReferenceValid);
				controlPanel.HostedControl.ReferenceInvalid += new ReferenceInvalidEventHandler(HostedControl_ReferenceInvalid);
			}
		}

		public override void Detach()
		{
			if (controlPanel != null)
			{
				controlPanel.HostedControl.ReferenceValid -= new ReferenceValidEventHandler(HostedControl_ReferenceValid);
				controlPanel.HostedControl.ReferenceInvalid -= new ReferenceInvalidEventHandler(HostedControl_ReferenceInvalid);
				controlPanel = null;
			}
			controlHost.DestroyHostedControl(true);
			base.Detach();
		}
		#endregion

		protected override int GetContentWidth()
		{
			// A control made 80 wide gives 80; the base adds 4 for padding and 2, so the cell is
			// 86 wide unless the panel sets its own width.
			return (controlHost.HostedControl != null) ? controlHost.OriginalControlSize.Width : DefaultWidth;
		}

		private void HostedControl_ReferenceValid(object sender, ReferenceValidEventArgs args)
		{
			controlHost.CreateHostedControl(((HostedControlDescriptionReference)sender).Reference);
			// The new control can have another size, so the status bar places its cells again.
			if (Parent != null)
				Parent.PerformLayout();
		}

		private void HostedControl_ReferenceInvalid(object sender, ReferenceInvalidEventArgs args)
		{
			// Null disposes the current control and leaves the host empty, so the content width
			// falls back to the default 100.
			controlHost.CreateHostedControl(null);
		}
	}
}
