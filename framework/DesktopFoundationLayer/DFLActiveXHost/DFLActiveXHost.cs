using System;
using System.Windows.Forms;

namespace Callalor.DDP.DesktopFoundationLayer.DFLActiveXHost
{
	/// <summary>
	/// Hosts an ActiveX control given by its class id. Activating a COM class needs the Windows COM
	/// runtime and its registry, which this platform does not have: the host refuses to be created,
	/// and DFLHostedCOMControlDescription wraps the failure in HostedCOMControlCreateControlException.
	/// </summary>
	public class DFLActiveXHost : Control
	{
		/// <summary>
		/// Raised once the interfaces of the ActiveX control are attached; the control is then
		/// ready to use. Never raised here, since no control can be activated.
		/// </summary>
		public event EventHandler AttachingInterfaces;

		/// <summary>
		/// Creates the host of the ActiveX control with this class id.
		/// </summary>
		/// <exception cref="PlatformNotSupportedException">always: there is no COM runtime to
		/// activate the control.</exception>
		public DFLActiveXHost(string clsid)
		{
			throw new PlatformNotSupportedException("The ActiveX control " + clsid + " cannot be hosted: COM activation is not available on this platform.");
		}
	}
}
