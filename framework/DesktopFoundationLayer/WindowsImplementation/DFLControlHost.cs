namespace Callalor.DDP.DesktopFoundationLayer.WindowsImplementation
{
using System;
using System.Drawing;
using System.Windows.Forms;

using Callalor.DDP.DesktopFoundationLayer.DescriptionsImplementation;
using Callalor.DDP.DesktopFoundationLayer.Exceptions;
using Callalor.DDP.DesktopObjects.HostedControls;
using Callalor.DDP.FoundationObjects.Exceptions;

	/// <summary>
	/// Hosts the control that a hosted-control description makes (a user control by assembly and
	/// type, a web page, an ActiveX control) and fills itself with it. Creating a control replaces
	/// the one shown so far. A description that cannot make its control is reported and leaves the
	/// host empty.
	/// </summary>
	public class DFLControlHost : Control
	{
		#region Members
		private Control hostedControl;
		private HostedControlDescription description;
		private Size originalControlSize = Size.Empty;
		/// <summary>
		/// The hosted control belongs to its window, which keeps it alive: the host does not
		/// dispose it.
		/// </summary>
		private bool keepControlAlive;
		#endregion

		#region Events
		/// <summary>Raised before the hosted control is created.</summary>
		public event EventHandler BeforeControlCreated;
		/// <summary>Raised after the hosted control was created and placed in the host.</summary>
		public event EventHandler ControlCreated;
		/// <summary>Raised before the hosted control is taken out of the host.</summary>
		public event EventHandler BeforeControlDestroyed;
		/// <summary>Raised after the hosted control was taken out of the host.</summary>
		public event EventHandler ControlDestroyed;
		#endregion

		#region Properties
		/// <summary>
		/// The control shown, or null.
		/// </summary>
		public Control HostedControl
		{
			get { return hostedControl; }
		}

		/// <summary>
		/// The size the hosted control had when it was made, before it was fitted into the host
		/// (Size.Empty when there is none).
		/// </summary>
		public Size OriginalControlSize
		{
			get { return originalControlSize; }
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Replaces the hosted control by the one the description makes (null: no control), with
		/// the events raised; the replaced control is disposed.
		/// </summary>
		public void CreateHostedControl(HostedControlDescription hostedControlDescription)
		{
			CreateHostedControl(hostedControlDescription, false, true);
		}

		/// <summary>
		/// Replaces the hosted control by the one the description makes (null: no control).
		/// </summary>
		/// <param name="hostedControlDescription">The description of the new control.</param>
		/// <param name="keepAlive">The new control belongs to its window: when it is replaced or
		/// the host is disposed, it is only taken out, not disposed.</param>
		/// <param name="fireEvents">Raise the Before*/*ed events.</param>
		public void CreateHostedControl(HostedControlDescription hostedControlDescription, bool keepAlive, bool fireEvents)
		{
			DestroyHostedControl(fireEvents);

			description = hostedControlDescription;
			keepControlAlive = keepAlive;
			if (description == null)
				return;

			if (fireEvents)
				OnBeforeControlCreated(EventArgs.Empty);
			Control control;
			try
			{
				control = description.CreateControl();
			}
			catch (Exception exception)
			{
				// The description wraps its failure in its own exception (e.g.
				// HostedCOMControlCreateControlException); the host stays empty.
				ExceptionReport.DoReport(exception);
				return;
			}
			if (control == null)
				return;

			originalControlSize = control.Size;
			control.Dock = DockStyle.Fill;
			Controls.Add(control);
			hostedControl = control;

			DFLHostedURIDescription uriDescription = description as DFLHostedURIDescription;
			if (uriDescription != null)
			{
				try
				{
					uriDescription.Refresh();
				}
				catch (Exception exception)
				{
					ExceptionReport.DoReport(new HostedURIControlDescriptionException(exception));
				}
			}
			if (fireEvents)
				OnControlCreated(EventArgs.Empty);
		}

		/// <summary>
		/// Takes the hosted control out of the host; it is disposed unless it is kept alive.
		/// </summary>
		public void DestroyHostedControl(bool fireEvents)
		{
			if (hostedControl == null)
				return;
			if (fireEvents)
				OnBeforeControlDestroyed(EventArgs.Empty);
			Control control = hostedControl;
			hostedControl = null;
			originalControlSize = Size.Empty;
			Controls.Remove(control);
			if (!keepControlAlive)
				control.Dispose();
			if (fireEvents)
				OnControlDestroyed(EventArgs.Empty);
		}
		#endregion

		#region Event raisers
		protected virtual void OnBeforeControlCreated(EventArgs args)
		{
			EventHandler handler = BeforeControlCreated;
			if (handler != null)
				handler(this, args);
		}

		protected virtual void OnControlCreated(EventArgs args)
		{
			EventHandler handler = ControlCreated;
			if (handler != null)
				handler(this, args);
		}

		protected virtual void OnBeforeControlDestroyed(EventArgs args)
		{
			EventHandler handler = BeforeControlDestroyed;
			if (handler != null)
				handler(this, args);
		}

		protected virtual void OnControlDestroyed(EventArgs args)
		{
			EventHandler handler = ControlDestroyed;
			if (handler != null)
				handler(this, args);
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && hostedControl != null && keepControlAlive)
			{
				// A control kept alive by its window survives the host.
				Controls.Remove(hostedControl);
				hostedControl = null;
			}
			base.Dispose(disposing);
		}
	}
}
