/*
 * Creates a WebBrowser for the description's URI and navigates it on demand. CreateControl runs
 * the base method, builds the browser, raises ControlReadyToUse and wraps any failure in
 * HostedURIControlDescriptionException. Navigate loads uri.AbsoluteUri and clears the navigate
 * flag, so Refresh navigates only until the first Navigate call that reaches a browser.
 */
using System;
using System.Windows.Forms;
using Callalor.DDP.DesktopObjects.HostedControls;
using Callalor.DDP.DesktopFoundationLayer.Exceptions;

namespace Callalor.DDP.DesktopFoundationLayer.DescriptionsImplementation
{
	public class DFLHostedURIDescription: HostedURIDescription, IControlDescriptionImpl
	{
		private Control container;
		private bool navigate = true;

		public override Control CreateControl()
		{
			try
			{
				base.CreateControl();
				container = new System.Windows.Forms.WebBrowser();
                OnControlReadyToUse(container);
				return container;
			}
			catch (Exception exception)
			{
				throw new HostedURIControlDescriptionException(exception);
			}
		}

		public void Navigate()
		{
			WebBrowser control = container as WebBrowser;
			// Before CreateControl has run the container is null, so the call does nothing and the
			// flag stays set.
			if (control == null)
				return;

			control.Navigate(uri.AbsoluteUri);
			navigate = false;
		}

		public void Refresh()
		{
			if (!navigate)
				return;
			Navigate();
		}

		private ControlReadyToUseEventHandler controlReadyToUseHandler;
		public event ControlReadyToUseEventHandler ControlReadyToUse
		{
			add	{ controlReadyToUseHandler += value; }
			remove { controlReadyToUseHandler -= value; }
		}

		private void OnControlReadyToUse(Control control)
		{
			if (controlReadyToUseHandler != null)
				controlReadyToUseHandler(this, new DFLControlReadyToUseEventArgs(control));
		}
	}
}
