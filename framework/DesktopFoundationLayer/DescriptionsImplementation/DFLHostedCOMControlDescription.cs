/*
 * Creates an ActiveX host for the COM control named by progID and tells listeners once the host
 * starts attaching its interfaces. CreateControl resolves the ProgID to a type, hands the type's
 * GUID string to a new host, and subscribes to its AttachingInterfaces event. That handler raises
 * ControlReadyToUse with the host, then unsubscribes and clears the field. Any failure during
 * creation is wrapped in HostedCOMControlCreateControlException carrying the ProgID.
 */
using System;
using System.Windows.Forms;
using Callalor.DDP.DesktopObjects.HostedControls;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.DesktopFoundationLayer.DFLActiveXHost;
using Callalor.DDP.DesktopFoundationLayer.Exceptions;

namespace Callalor.DDP.DesktopFoundationLayer.DescriptionsImplementation
{
	public class DFLHostedCOMControlDescription: HostedCOMControlDescription, IControlDescriptionImpl
	{
		private DFLActiveXHost.DFLActiveXHost host = null;

		public override Control CreateControl()
		{
			Control retVal;
			try
			{
				// Passing true makes an unknown ProgID throw instead of returning null, so the
				// catch below handles it.
				Type type = Type.GetTypeFromProgID(progID, true);
				host = new DFLActiveXHost.DFLActiveXHost(type.GUID.ToString());
				host.AttachingInterfaces += new EventHandler(Host_AttachingInterfaces);
				retVal = host;
			}
			catch (Exception e)
			{
				// Every failure, including one from the host constructor, leaves as this exception
				// with the ProgID attached.
				throw new HostedCOMControlCreateControlException(e, progID);
			}
			return retVal;
		}

		private ControlReadyToUseEventHandler controlReadyToUseHandler;
		public event ControlReadyToUseEventHandler ControlReadyToUse
		{
			add { controlReadyToUseHandler += value; }
			remove { controlReadyToUseHandler -= value; }
		}

		private void OnControlReadyToUse(Control control)
		{
			if (controlReadyToUseHandler != null)
				controlReadyToUseHandler(this, new DFLControlReadyToUseEventArgs(control));
		}

		public void Host_AttachingInterfaces(object sender, EventArgs args)
		{
			// The host that attaches is the sender: a later CreateControl may have replaced the field.
			DFLActiveXHost.DFLActiveXHost attachedHost = sender as DFLActiveXHost.DFLActiveXHost;
			OnControlReadyToUse(attachedHost);
			if (attachedHost!=null) 
			{
				// Removing the handler means the listeners hear about each created host only once.
				attachedHost.AttachingInterfaces -= new EventHandler(Host_AttachingInterfaces);
				host = null;			
			}
		}	
	}
}
